/*
 * Reads crew resource management training rows into TrxLicCrewResourceManagementViewModel lists.
 * Each call opens and disposes its own DbEntities context and sorts by recurrent_date ascending.
 * Application rows are matched on id_trx_license and must have is_active true. Issued-licence rows
 * are matched on id_mst_license with no active filter, and their id_mst_crew_rsc_mgt is placed in
 * id_trx_crew_rsc_mgt. Only the id, recurrent_date and expired_date are mapped.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicCrewResourceManagementDAL
    {
        /// <summary>
        /// The active crew resource management training entries of a licence application.
        /// </summary>
        public static List<TrxLicCrewResourceManagementViewModel> GetListTrxLicCrewResourceManagementByLicenseId(string id_trx_license)
        {
            List<TrxLicCrewResourceManagementViewModel> list = new List<TrxLicCrewResourceManagementViewModel>();
            using (var db = new DbEntities())
            {
                // The query executes at ToList, inside the using block while the context is still
                // open; no match gives an empty list.
                list = db.t_trx_lic_crew_resource_management.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicCrewResourceManagementViewModel
                    {
                        id_trx_crew_rsc_mgt = a.id_trx_crew_rsc_mgt,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The crew resource management training entries of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicCrewResourceManagementViewModel> GetDataByLicenseIdToTrxCrewResourceManagement(string id_mst_license)
        {
            List<TrxLicCrewResourceManagementViewModel> list = new List<TrxLicCrewResourceManagementViewModel>();
            using (var db = new DbEntities())
            {
                // Issued rows are copied whatever their is_active value.
                list = db.t_mst_lic_crew_resource_management.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicCrewResourceManagementViewModel
                    {
                        id_trx_crew_rsc_mgt = a.id_mst_crew_rsc_mgt,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
