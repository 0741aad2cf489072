/*
 * Reads aviation security training entries, with only their recurrent and expiry dates, either of
 * a licence application or of an issued licence, in recurrent_date order. Each call opens and
 * disposes its own context.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicAviationSecurityDAL
    {
        /// <summary>
        /// The active aviation security training entries of a licence application.
        /// </summary>
        public static List<TrxLicAviationSecurityViewModel> GetListTrxLicAviationSecurityByLicenseId(string id_trx_license)
        {
            List<TrxLicAviationSecurityViewModel> list = new List<TrxLicAviationSecurityViewModel>();
            using (var db = new DbEntities())
            {
                // Only is_active rows of the application are read, and only the id and the two
                // dates are filled; the view model's other fields keep their defaults.
                list = db.t_trx_lic_aviation_security.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicAviationSecurityViewModel
                    {
                        id_trx_aviation_security = a.id_trx_aviation_security,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The aviation security training entries of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicAviationSecurityViewModel> GetDataByLicenseIdToTrxAviationSecurity(string id_mst_license)
        {
            List<TrxLicAviationSecurityViewModel> list = new List<TrxLicAviationSecurityViewModel>();
            using (var db = new DbEntities())
            {
                // There is no is_active filter here, so every row of the issued licence comes
                // back. The issued row's id_mst_aviation_security goes into
                // id_trx_aviation_security, so the row id names the issued entry, not an
                // application row.
                list = db.t_mst_lic_aviation_security.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicAviationSecurityViewModel
                    {
                        id_trx_aviation_security = a.id_mst_aviation_security,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
