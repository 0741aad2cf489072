/*
 * Looks up the current initial-certificate record of one organisation application and copies it
 * into a view model, opening a context for the single query and closing it once the row is read.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationInitialCerDAL
    {
        /// <summary>
        /// The active initial-certificate data of an organisation application; an empty model when
        /// there is none, so callers can fill its lists.
        /// </summary>
        public static TrxOrganizationInitialCerViewModel GetTrxOrganizationInitialCerByOrgId(string id_trx_org)
        {
            using (DbEntities db = new DbEntities())
            {
                // With several active rows the newest created_date wins, so rows from two days
                // give the later one. The ?? fallback means callers never receive null; a fresh
                // model keeps default ids. A null is_active in the row reads as false.
                return db.t_trx_organization_initial_cer.Where(a => a.id_trx_org == id_trx_org && a.is_active == true)
                    .OrderByDescending(a => a.created_date)
                    .Select(a => new TrxOrganizationInitialCerViewModel
                    {
                        id_trx_org_initial_cer = a.id_trx_org_initial_cer,
                        id_trx_org = a.id_trx_org,
                        porpose_startup_date = a.porpose_startup_date,
                        porpose_type_operation = a.porpose_type_operation,
                        id_airline_type = a.id_airline_type,
                        main_base = a.main_base,
                        is_active = a.is_active ?? false,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).FirstOrDefault() ?? new TrxOrganizationInitialCerViewModel();
            }
        }
    }
}
