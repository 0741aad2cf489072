/*
 * Reads dangerous goods training rows into TrxLicDangerousGoodsViewModel lists, each call with its
 * own DbEntities context and sorted by recurrent_date ascending. The application query matches
 * id_trx_license and keeps only rows whose is_active is true. The issued-licence query matches
 * id_mst_license, has no active filter and places id_mst_dangerous_goods in
 * id_trx_dangerous_goods. Only the id and the two dates are mapped.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicDangerousGoodsDAL
    {
        /// <summary>
        /// The active dangerous goods training entries of a licence application.
        /// </summary>
        public static List<TrxLicDangerousGoodsViewModel> GetListTrxLicDangerousGoodsByLicenseId(string id_trx_license)
        {
            List<TrxLicDangerousGoodsViewModel> list = new List<TrxLicDangerousGoodsViewModel>();
            using (var db = new DbEntities())
            {
                // Filtering and sorting run in the database, and ToList reads the rows before the
                // context is disposed; no active rows gives an empty list.
                list = db.t_trx_lic_dangerous_goods.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicDangerousGoodsViewModel
                    {
                        id_trx_dangerous_goods = a.id_trx_dangerous_goods,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The dangerous goods training entries of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicDangerousGoodsViewModel> GetDataByLicenseIdToTrxDangerousGoods(string id_mst_license)
        {
            List<TrxLicDangerousGoodsViewModel> list = new List<TrxLicDangerousGoodsViewModel>();
            using (var db = new DbEntities())
            {
                // Nothing checks is_active here, so inactive issued rows come back as well.
                list = db.t_mst_lic_dangerous_goods.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicDangerousGoodsViewModel
                    {
                        id_trx_dangerous_goods = a.id_mst_dangerous_goods,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
