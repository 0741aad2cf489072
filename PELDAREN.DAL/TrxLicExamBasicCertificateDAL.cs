using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxLicExamBasicCertificateDAL
    {
        /// <summary>
        /// The basic certificate exams on the applicant's most recent application of this licence
        /// category that has any. Callers split the result by certificate kind themselves, so the
        /// kind they pass does not narrow it.
        /// </summary>
        public static Task<List<TrxLicExamBasicCertificateViewModel>> GetDataByIdLicenseAndLicenseCategoryAsync(string id_applicant, string id_license_category, string id_basic_certificate)
        {
            return Task.Run(() =>
            {
                using (var db = new DbEntities())
                {
                    var last = (from a in db.t_trx_lic_exam_basic_certificate
                                join l in db.t_trx_license on a.id_trx_license equals l.id_trx_license
                                where l.id_applicant == id_applicant && l.id_license_category == id_license_category && a.is_active == true
                                orderby l.created_date descending
                                select l.id_trx_license).FirstOrDefault();
                    return TrxLicBasicCertificateDAL.GetListTrxLicExamBasicCertificateByJoinLookupLicenseId(last);
                }
            });
        }
    }
}
