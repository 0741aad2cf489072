/*
 * Reads dispatch resource management training rows into TrxLicDispatchResourceManagementViewModel
 * lists. Each call opens and disposes its own DbEntities context and sorts by recurrent_date
 * ascending. The application query matches id_trx_license and keeps only rows with is_active true.
 * The issued-licence query matches id_mst_license, skips the active filter and puts
 * id_mst_dispatch_rsc_mgt into id_trx_dispatch_rsc_mgt. Only the id, recurrent_date and
 * expired_date are carried.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicDispatchResourceManagementDAL
    {
        /// <summary>
        /// The active dispatch resource management training entries of a licence application.
        /// </summary>
        public static List<TrxLicDispatchResourceManagementViewModel> GetListTrxLicDispatchResourceManagementByLicenseId(string id_trx_license)
        {
            List<TrxLicDispatchResourceManagementViewModel> list = new List<TrxLicDispatchResourceManagementViewModel>();
            using (var db = new DbEntities())
            {
                // ToList executes the query inside the using block, so the rows are read while the
                // context is open; a licence without active rows gives an empty list.
                list = db.t_trx_lic_dispatch_resource_management.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicDispatchResourceManagementViewModel
                    {
                        id_trx_dispatch_rsc_mgt = a.id_trx_dispatch_rsc_mgt,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The dispatch resource management training entries of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicDispatchResourceManagementViewModel> GetDataByLicenseIdToTrxDipatch(string id_mst_license)
        {
            List<TrxLicDispatchResourceManagementViewModel> list = new List<TrxLicDispatchResourceManagementViewModel>();
            using (var db = new DbEntities())
            {
                // Issued rows are copied whether or not they are active, as no is_active condition
                // is applied.
                list = db.t_mst_lic_dispatch_resource_management.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicDispatchResourceManagementViewModel
                    {
                        id_trx_dispatch_rsc_mgt = a.id_mst_dispatch_rsc_mgt,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
