/*
 * Reads English proficiency check rows of a licence into TrxLicEpcViewModel lists, each call with
 * its own DbEntities context. The first method queries t_trx_lic_epc directly, keeps rows with
 * is_active true and sorts them by date_of_exam. The second calls the sp_get_license_epc stored
 * procedure and only maps its result columns.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicEpcDAL
    {
        /// <summary>
        /// The active English proficiency checks of a licence application.
        /// </summary>
        public static List<TrxLicEpcViewModel> GetListTrxLicEpcByLicenseId(string id_trx_license)
        {
            List<TrxLicEpcViewModel> list = new List<TrxLicEpcViewModel>();
            using (var db = new DbEntities())
            {
                // Filtering and sorting happen in the database; ToList reads the rows before the
                // context is disposed.
                list = db.t_trx_lic_epc.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.date_of_exam).Select(a => new TrxLicEpcViewModel
                    {
                        id_trx_lic_epc = a.id_trx_lic_epc,
                        level = a.level,
                        date_of_exam = a.date_of_exam,
                        expiry_date = a.expiry_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The English proficiency checks of the technical licence data, read through sp_get_license_epc.
        /// </summary>
        public static List<TrxLicEpcViewModel> GetListTrxLicEpcTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicEpcViewModel> list = new List<TrxLicEpcViewModel>();
            using (var db = new DbEntities())
            {
                // No filter or sort is added here: the procedure decides which rows come back and
                // in what order, and ToList reads them all before the context closes.
                list = db.sp_get_license_epc(id_trx_license).Select(a => new TrxLicEpcViewModel
                {
                    id_trx_lic_epc = a.id_trx_lic_epc,
                    level = a.level,
                    date_of_exam = a.date_of_exam,
                    expiry_date = a.expiry_date
                }).ToList();
            }
            return list;
        }
    }
}
