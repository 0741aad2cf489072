using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicTacDAL
    {
        /// <summary>
        /// The active TAC of a licence application; null when it has none.
        /// </summary>
        public static TrxLicTacViewModel GetTrxLicTacByLicenseId(string id_trx_license)
        {
            TrxLicTacViewModel item = null;
            using (var db = new DbEntities())
            {
                item = db.t_trx_lic_tac.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.created_date).Select(a => new TrxLicTacViewModel
                    {
                        id_trx_lic_tac = a.id_trx_lic_tac,
                        id_trx_license = a.id_trx_license,
                        id_license_type = a.id_license_type,
                        link_tac = a.link_tac,
                        exercise_previllege = a.exercise_previllege,
                        original_issuance = a.original_issuance,
                        remarks = a.remarks,
                        valid_for = a.valid_for
                    }).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// The TAC of the applicant's most recent application of this licence type that has one, so
        /// that a renewal (its own SOP type) starts from the TAC its initial issued; null when there
        /// is none.
        /// </summary>
        public static TrxLicTacViewModel GetTrxLicenseByIdApplicanAndLicenseType(string id_applicant, string id_license_type, string id_sop_type)
        {
            TrxLicTacViewModel item = null;
            using (var db = new DbEntities())
            {
                item = (from a in db.t_trx_lic_tac
                        join b in db.t_trx_license on a.id_trx_license equals b.id_trx_license
                        where b.id_applicant == id_applicant && b.id_license_type == id_license_type && a.is_active == true
                        orderby b.created_date descending
                        select new TrxLicTacViewModel
                        {
                            id_trx_lic_tac = a.id_trx_lic_tac,
                            id_trx_license = a.id_trx_license,
                            id_license_type = a.id_license_type,
                            link_tac = a.link_tac,
                            exercise_previllege = a.exercise_previllege,
                            original_issuance = a.original_issuance,
                            remarks = a.remarks,
                            valid_for = a.valid_for
                        }).FirstOrDefault();
            }
            return item;
        }
    }
}
