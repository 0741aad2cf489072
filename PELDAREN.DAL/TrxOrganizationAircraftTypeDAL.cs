/*
 * Lists the active aircraft types assigned to one organization, joining each link row to the
 * aircraft-type master table for its name. Each call opens and disposes its own DbEntities
 * context, so no state carries between calls.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationAircraftTypeDAL
    {
        public static List<TrxOrganizationAircraftTypeViewModel> GetTrxOrganizationAircraftTypeByOrgId(string id_trx_org)
        {
            List<TrxOrganizationAircraftTypeViewModel> oList = new List<TrxOrganizationAircraftTypeViewModel>();
            using (var entity = new DbEntities())
            {
                // With an inner join, a link whose aircraft type is missing from the master table
                // is left out.
                oList = (from a in entity.t_trx_organization_aircraft_type
                        join b in entity.t_mst_aircraft_type on a.id_aircraft_type equals b.id_mst_aircraft_type
                        where a.id_trx_org == id_trx_org && a.is_active == true
                        select new TrxOrganizationAircraftTypeViewModel
                        {
                            id_trx_org_aircraft_type = a.id_trx_org_aircraft_type,
                            id_trx_org = a.id_trx_org,
                            id_aircraft_type = a.id_aircraft_type,
                            name_aircraft_type = b.aircraft_type
                        }).ToList();
            }

            // An organization with no active links yields an empty list.
            return oList;
        }
    }
}
