/*
 * Reads the English test certificate number and score of a licence application. One query in a
 * short-lived DbEntities context takes the active row with the newest created_date, so a
 * re-entered certificate supersedes the earlier one; it returns null when none is active.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicToeflCertificateDAL
    {
        /// <summary>
        /// The latest active English test certificate of a licence application; null when it has none.
        /// </summary>
        public static TrxLicToeflCertificateViewModel GetTrxLicToeflCertificateByLicenseId(string id_trx_license)
        {
            TrxLicToeflCertificateViewModel item = null;
            using (var db = new DbEntities())
            {
                item = db.t_trx_lic_toefl_certificate.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.created_date).Select(a => new TrxLicToeflCertificateViewModel
                    {
                        id_trx_lic_toefl = a.id_trx_lic_toefl,
                        toefl_certi_no = a.toefl_certi_no,
                        toefl_test_score = a.toefl_test_score
                    }).FirstOrDefault();
            }
            return item;
        }
    }
}
