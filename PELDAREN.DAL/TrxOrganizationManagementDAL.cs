/*
 * Lists the people in management posts of one organisation application and looks up each post id's
 * name within the same SQL query. It returns plain view models, read before the context closes.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationManagementDAL
    {
        /// <summary>
        /// The current (active, not history) management personnel of an organisation application,
        /// with the name of each position.
        /// </summary>
        public static List<TrxOrganizationManagementViewModel> GetTrxOrganizationManagementByOrgId(string id_trx_org)
        {
            using (DbEntities db = new DbEntities())
            {
                // is_history != true keeps rows whose flag is false or null, while is_active must
                // be exactly true; rows come oldest first. The position name is a correlated
                // subquery on t_mst_lookup: null when no lookup row has that id, and the first
                // match when several do.
                return db.t_trx_organization_management.Where(a => a.id_trx_org == id_trx_org && a.is_active == true && a.is_history != true)
                    .OrderBy(a => a.created_date)
                    .Select(a => new TrxOrganizationManagementViewModel
                    {
                        id_trx_organization_man_personal = a.id_trx_organization_man_personal,
                        id_trx_org = a.id_trx_org,
                        id_phase = a.id_phase,
                        id_personal_position = a.id_personal_position,
                        name_personal_position = db.t_mst_lookup.Where(l => l.id_lookup == a.id_personal_position).Select(l => l.lookup_value).FirstOrDefault(),
                        personal_name = a.personal_name,
                        personal_description = a.personal_description,
                        is_history = a.is_history ?? false,
                        is_active = a.is_active ?? false,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).ToList();
            }
        }
    }
}
