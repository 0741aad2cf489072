using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicTechnicalNoteDAL
    {
        /// <summary>
        /// The latest active technical note of a licence application. An application without one
        /// gets an empty note for it (no id), which the approval steps save as a new note.
        /// </summary>
        public static TrxLicTechnicalNoteViewModel GetTrxLicTechnicalNoteByLicenseId(string id_trx_license)
        {
            TrxLicTechnicalNoteViewModel item = null;
            using (var db = new DbEntities())
            {
                item = db.t_trx_lic_technical_note.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.created_date).Select(a => new TrxLicTechnicalNoteViewModel
                    {
                        id_trx_technical_note = a.id_trx_technical_note,
                        id_trx_license = a.id_trx_license,
                        technical_notes = a.technical_notes,
                        is_satisfied = a.is_satisfied,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).FirstOrDefault();
            }
            return item ?? new TrxLicTechnicalNoteViewModel { id_trx_license = id_trx_license };
        }
    }
}
