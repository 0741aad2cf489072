/*
 * Lists the active airline types assigned to one organization, joining each link row to the lookup
 * table for its display name. The static method opens and disposes its own DbEntities context per
 * call, so calls share no state.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL.TRX
{
    public class TrxOrganizationAirlineTypeDAL
    {
        public static List<TrxOrganizationAirlineTypeViewModel> GetTrxOrganizationAirlineTypeByOrgId(string id_trx_org)
        {
            List<TrxOrganizationAirlineTypeViewModel> oList = new List<TrxOrganizationAirlineTypeViewModel>();
            using (var entity = new DbEntities())
            {
                // The inner join drops links with no matching lookup row, and ToList runs the
                // query before the context is disposed.
                oList = (from a in entity.t_trx_organization_airline_type
                         join b in entity.t_mst_lookup on a.id_airline_type equals b.id_lookup
                         where a.id_trx_org == id_trx_org && a.is_active == true
                         select new TrxOrganizationAirlineTypeViewModel
                         {
                             id_trx_org_airline_type = a.id_trx_org_airline_type,
                             id_trx_org = a.id_trx_org,
                             id_airline_type = a.id_airline_type,
                             name_airline_type = b.lookup_value
                         }).ToList();
            }

            return oList;
        }
    }
}
