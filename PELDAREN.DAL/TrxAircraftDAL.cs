/*
 * Looks up one aircraft application by its id and copies it into a view model, adding the names of
 * its licence and SOP type from the lookup table. The query runs synchronously inside a
 * short-lived context, and its result is wrapped in a task afterwards.
 */
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Linq;
using System.Threading.Tasks;


namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads aircraft applications.
    /// </summary>
    public class TrxAircraftDAL
    {
        /// <summary>
        /// The aircraft application with the names of its licence and SOP type; null when the id
        /// is unknown. The task is already completed when it is returned.
        /// </summary>
        public static Task<TrxAircraftViewModel> GetTrxAircraftById(string id_trx_aircraft)
        {
            // Declared outside the using block so the value remains available after the context is
            // disposed.
            TrxAircraftViewModel result;
            // FirstOrDefault runs the query inside this block, so the view model is fully loaded
            // before the context is disposed.
            using (DbEntities db = new DbEntities())
            {
                // Each name is the first lookup_value whose id_lookup equals the stored id, or
                // null when none matches. FirstOrDefault gives null for an unknown id and keeps
                // only the first row if several match.
                result = db.t_trx_aircraft.Where(a => a.id_trx_aircraft == id_trx_aircraft).Select(a => new TrxAircraftViewModel
                {
                    id_trx_aircraft = a.id_trx_aircraft,
                    id_org = a.id_org,
                    id_license_type_aircraft = a.id_license_type_aircraft,
                    id_license_type_aircraft_name = db.t_mst_lookup.Where(l => l.id_lookup == a.id_license_type_aircraft).Select(l => l.lookup_value).FirstOrDefault(),
                    id_sop_type_aircraft = a.id_sop_type_aircraft,
                    id_sop_type_aircraft_name = db.t_mst_lookup.Where(l => l.id_lookup == a.id_sop_type_aircraft).Select(l => l.lookup_value).FirstOrDefault(),
                    id_manufacturer = a.id_manufacturer,
                    id_product_type = a.id_product_type,
                    id_category_type = a.id_category_type,
                    type_name = a.type_name,
                    aircraft_registration_number = a.aircraft_registration_number,
                    aircraft_deliveri_code = a.aircraft_deliveri_code,
                    aircraft_number = a.aircraft_number,
                    aircarft_notes = a.aircarft_notes,
                    date_of_applicant = a.date_of_applicant,
                    date_of_issuance = a.date_of_issuance,
                    date_of_revision = a.date_of_revision,
                    expire_date = a.expire_date,
                    id_wf_status = a.id_wf_status,
                    is_draft = a.is_draft,
                    is_active = a.is_active,
                    approved_code = a.approved_code,
                    approved_by = a.approved_by,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault();
            }
            // No asynchronous work happens: the caller waits through the query, then gets an
            // already completed task.
            return Task.FromResult(result);
        }
    }
}
