/*
 * Fetches the current application letter of an organisation application. It projects only the
 * newest active, non-history row in SQL and falls back to an empty model.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Stateless; each call opens and disposes its own DbEntities.
    /// </summary>
    public class TrxOrganizationAppLetterDAL
    {
        /// <summary>
        /// The current (active, not history) application letter of an organisation application,
        /// the latest if there are several; an empty model when there is none.
        /// </summary>
        public static TrxOrganizationAppLetterViewModel GetTrxOrganizationAppLetterByOrgId(string id_trx_org)
        {
            using (DbEntities db = new DbEntities())
            {
                // Only a history flag of true is excluded, so rows with a null flag count as
                // current. Sorting by created_date descending before FirstOrDefault picks the
                // latest. When nothing matches, ?? returns a model whose fields are all null, so
                // callers test id_trx_org_app_letter rather than null.
                return db.t_trx_organization_app_letter.Where(a => a.id_trx_org == id_trx_org && a.is_active == true && a.is_history != true)
                    .OrderByDescending(a => a.created_date)
                    .Select(a => new TrxOrganizationAppLetterViewModel
                    {
                        id_trx_org_app_letter = a.id_trx_org_app_letter,
                        id_trx_org = a.id_trx_org,
                        id_phase = a.id_phase,
                        file_AOC = a.file_AOC,
                        file_name_AOC = a.file_name_AOC,
                        file_extension_AOC = a.file_extension_AOC,
                        file_size_AOC = a.file_size_AOC,
                        official_name = a.official_name,
                        email_address = a.email_address,
                        primary_operating_base = a.primary_operating_base,
                        nature_porposed_operation = a.nature_porposed_operation,
                        desire_date_for_operation = a.desire_date_for_operation,
                        is_history = a.is_history,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).FirstOrDefault() ?? new TrxOrganizationAppLetterViewModel();
            }
        }
    }
}
