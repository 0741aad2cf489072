/*
 * Reads the notes kept on an aircraft application: the active rows, oldest first by created_date,
 * with their workflow serial number and draft flag. The query runs synchronously and the list is
 * wrapped in an already completed task.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxAircraftNotesDAL
    {
        /// <summary>
        /// The active notes of an aircraft application, oldest first.
        /// </summary>
        public static Task<List<TrxAircraftNotesViewModel>> GetListTrxAircraftNotesByLicenseId(string id_trx_aircraft)
        {
            List<TrxAircraftNotesViewModel> result;
            using (DbEntities db = new DbEntities())
            {
                // Only is_active rows are read; drafts are not filtered out, so is_draft tells
                // callers which notes are still drafts.
                result = db.t_trx_aircraft_notes.Where(a => a.id_trx_aircraft == id_trx_aircraft && a.is_active == true)
                    .OrderBy(a => a.created_date)
                    .Select(a => new TrxAircraftNotesViewModel
                    {
                        id_trx_aircraft_notes = a.id_trx_aircraft_notes,
                        id_trx_aircraft = a.id_trx_aircraft,
                        wf_sn = a.wf_sn,
                        notes = a.notes,
                        is_draft = a.is_draft,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).ToList();
            }
            // Returned after the context is disposed; the list is already fully read.
            return Task.FromResult(result);
        }
    }
}
