using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class ApplicantDAL
    {
        /// <summary>
        /// An applicant as the procedure sp_get_applicant_by_id shows it (names in place of ids,
        /// with the payment status, invoice number and expiry it gives); null when there is none.
        /// The task is already complete when returned.
        /// </summary>
        public static Task<MstApplicantViewModel> GetDataByIdAsync(string id_applicant)
        {
            using (var db = new DbEntities())
            {
                return Task.FromResult(db.sp_get_applicant_by_id(id_applicant).Select(a => new MstApplicantViewModel
                {
                    id_applicant = a.id_applicant,
                    registration_no = a.registration_no,
                    nik = a.nik,
                    identity_type = a.identity_type,
                    full_name = a.fullname,
                    address = a.address,
                    job_name = a.job_name,
                    nationality_name = a.country_name,
                    company_name = a.org_name,
                    hair_color = a.val_hair_color,
                    eye_color = a.val_eyes_color,
                    gender = a.val_gender,
                    weight = a.weight,
                    height = a.height,
                    date_of_birth = a.birth_date,
                    payment_status = a.payment_status,
                    invoice_no = a.invoice_no,
                    expire_date = a.expire_date
                }).FirstOrDefault());
            }
        }
    }
}
