using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the notes written at each workflow step of a licence application
    /// (t_trx_license_notes); a note names its step by the step's serial number (wf_sn).
    /// </summary>
    public class TrxLicenseNotesDAL
    {
        /// <summary>
        /// Active notes with the activity of their step and, as log_type, the action taken there
        /// (the workflow's Y/N/R code), oldest first.
        /// </summary>
        static IQueryable<TrxLicenseNotesViewModel> Notes(DbEntities db, IQueryable<t_trx_license_notes> notes)
        {
            return from n in notes
                   join w in db.t_trx_wf on n.wf_sn equals w.sn into wj
                   from w in wj.DefaultIfEmpty()
                   where n.is_active == true
                   orderby n.created_date
                   select new TrxLicenseNotesViewModel
                   {
                       id_trx_lic_notes = n.id_trx_lic_notes,
                       id_trx_license = n.id_trx_license,
                       activity_name = w.activity_name,
                       wf_sn = n.wf_sn,
                       notes = n.notes,
                       is_draft = n.is_draft,
                       is_active = n.is_active,
                       created_by = n.created_by,
                       created_date = n.created_date,
                       updated_by = n.updated_by,
                       updated_date = n.updated_date,
                       log_type = w.action_name
                   };
        }

        public static List<TrxLicenseNotesViewModel> GetListTrxLicenseNotesByLicenseId(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return Notes(db, db.t_trx_license_notes.Where(a => a.id_trx_license == id_trx_license)).ToList();
            }
        }

        /// <summary>
        /// The notes of one step when a serial number is given, else all the application's notes.
        /// The task is already complete when returned.
        /// </summary>
        public static Task<List<TrxLicenseNotesViewModel>> GetTrxLicenseNotesById(string id_trx_license, string wf_sn)
        {
            using (var db = new DbEntities())
            {
                return Task.FromResult(Notes(db, db.t_trx_license_notes.Where(a => a.id_trx_license == id_trx_license && (wf_sn == null || a.wf_sn == wf_sn))).ToList());
            }
        }

        /// <summary>
        /// The notes of the application with this registration number, for its tracking list.
        /// </summary>
        public static List<TrxLicenseNotesViewModel> GetListTrxLicenseNotesByRegNo(string reg_no)
        {
            using (var db = new DbEntities())
            {
                var notes = from n in db.t_trx_license_notes
                            join l in db.t_trx_license on n.id_trx_license equals l.id_trx_license
                            where l.reg_no == reg_no
                            select n;
                return Notes(db, notes).ToList();
            }
        }

        /// <summary>
        /// Notes of a licence entered by technical staff (t_trx_license_notes_technical), which
        /// keep their step's action themselves.
        /// </summary>
        public static List<TrxLicenseNotesViewModel> GetListTrxLicenseNotesTechnicalByLicenseId(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return db.t_trx_license_notes_technical.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.created_date)
                    .Select(a => new TrxLicenseNotesViewModel
                    {
                        id_trx_lic_notes = a.id_trx_lic_notes,
                        id_trx_license = a.id_trx_license,
                        wf_sn = a.wf_sn,
                        notes = a.notes,
                        is_draft = a.is_draft,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date,
                        log_type = a.action_name
                    }).ToList();
            }
        }
    }
}
