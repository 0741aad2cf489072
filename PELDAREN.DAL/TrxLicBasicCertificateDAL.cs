using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Basic certificate exams of licence applications (t_trx_lic_exam_basic_certificate) and of
    /// issued licences (t_mst_lic_exam_basic_certificate), with the certificate's lookup value and
    /// abbreviation.
    /// </summary>
    public class TrxLicBasicCertificateDAL
    {
        public static List<TrxLicExamBasicCertificateViewModel> GetListTrxLicExamBasicCertificateByJoinLookupLicenseId(string id_trx_license)
        {
            List<TrxLicExamBasicCertificateViewModel> list = new List<TrxLicExamBasicCertificateViewModel>();
            using (var db = new DbEntities())
            {
                list = ByLicenseId(db, id_trx_license).ToList();
            }
            return list;
        }

        /// <summary>
        /// The certificate exam the applicant selected on this application (null when none is).
        /// </summary>
        public static TrxLicExamBasicCertificateViewModel GetTrxLicExamBasicCertificateByJoinLookupLicenseId(string id_trx_license)
        {
            TrxLicExamBasicCertificateViewModel item = null;
            using (var db = new DbEntities())
            {
                item = ByLicenseId(db, id_trx_license).Where(a => a.is_selected).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// The certificate exams of an issued licence, as history rows. Callers pass the id_trx_license
        /// of TrxLicenseDAL's "MstLicenseToTrx" licences, which is the issued licence's id_mst_license.
        /// The attendance number, which only the application keeps, comes from the row for the same
        /// certificate on the application the licence was issued from.
        /// </summary>
        public static List<TrxLicExamBasicCertificateViewModel> GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(string id_mst_license)
        {
            List<TrxLicExamBasicCertificateViewModel> list = new List<TrxLicExamBasicCertificateViewModel>();
            using (var db = new DbEntities())
            {
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// The certificate exams of all the applicant's issued licences of this SOP type and licence
        /// type, each with the aircraft type rating of its licence.
        /// </summary>
        public static Task<List<TrxLicExamBasicCertificateViewModel>> GetListMstLicExamBasicCertificateToTrxJoinLookupAndTypeRatingByIdApplicant(string id_sop_type, string id_license_type, string id_applicant)
        {
            return Task.Run(() =>
            {
                using (var db = new DbEntities())
                {
                    return ToTrx(db, db.t_mst_license.Where(l => l.id_sop_type == id_sop_type && l.id_license_type == id_license_type && l.id_applicant == id_applicant)).ToList();
                }
            });
        }

        /// <summary>
        /// One row per basic certificate of the SOP type with the applicant's standing in it, from
        /// sp_get_basic_certificate_exam (id_lookup is the certificate).
        /// </summary>
        public static List<TrxLicExamBasicCertificateViewModel> GetListMstLicExamBasicCertificateToTrxUsingSp(string id_applicant, string id_sop_type)
        {
            List<TrxLicExamBasicCertificateViewModel> list = new List<TrxLicExamBasicCertificateViewModel>();
            using (var db = new DbEntities())
            {
                list = db.sp_get_basic_certificate_exam(id_applicant, id_sop_type).Select(a => new TrxLicExamBasicCertificateViewModel
                {
                    id_basic_certificate = a.id_lookup,
                    id_basic_certificate_value = a.lookup_value,
                    is_selected = a.is_selected == true,
                    is_passed = a.is_passed,
                    is_history = false,
                    is_active = true
                }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The certificate rows a new initial application starts with: the SOP type's certificates with
        /// the applicant's standing, as GetListMstLicExamBasicCertificateToTrxUsingSp shows them.
        /// </summary>
        public static List<TrxLicExamBasicCertificateViewModel> GetListTrxLicExamBasicCertificateInitial(string id_applicant, string id_sop_type)
        {
            return GetListMstLicExamBasicCertificateToTrxUsingSp(id_applicant, id_sop_type);
        }

        static IQueryable<TrxLicExamBasicCertificateViewModel> ByLicenseId(DbEntities db, string id_trx_license)
        {
            return from a in db.t_trx_lic_exam_basic_certificate
                   join b in db.t_mst_lookup on a.id_basic_certificate equals b.id_lookup into bs
                   from b in bs.DefaultIfEmpty()
                   where a.id_trx_license == id_trx_license && a.is_active == true
                   orderby a.exam_date
                   select new TrxLicExamBasicCertificateViewModel
                   {
                       id_trx_lic_basic_certificate = a.id_trx_lic_basic_certificate,
                       id_trx_license = a.id_trx_license,
                       id_basic_certificate = a.id_basic_certificate,
                       id_basic_certificate_value = b.lookup_value,
                       id_basic_certificate_abbr = b.lookup_abbr,
                       exam_number = a.exam_number,
                       exam_attandance_number = a.exam_attandance_number,
                       exam_date = a.exam_date,
                       exam_place = a.exam_place,
                       is_selected = a.is_selected == true,
                       is_passed = a.is_passed,
                       total_score = a.total_score,
                       is_history = a.is_history == true,
                       is_active = a.is_active,
                       created_by = a.created_by,
                       created_date = a.created_date,
                       updated_by = a.updated_by,
                       updated_date = a.updated_date
                   };
        }

        static IQueryable<TrxLicExamBasicCertificateViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            return from l in licenses
                   join a in db.t_mst_lic_exam_basic_certificate on l.id_mst_license equals a.id_mst_license
                   join b in db.t_mst_lookup on a.id_basic_certificate equals b.id_lookup into bs
                   from b in bs.DefaultIfEmpty()
                   orderby a.exam_date
                   select new TrxLicExamBasicCertificateViewModel
                   {
                       id_trx_lic_basic_certificate = a.id_mst_lic_basic_certificate,
                       id_trx_license = l.id_trx_license,
                       id_basic_certificate = a.id_basic_certificate,
                       id_basic_certificate_value = b.lookup_value,
                       id_basic_certificate_abbr = b.lookup_abbr,
                       aircraft_type_rating = l.aircraft_type_rating,
                       exam_number = a.exam_number,
                       exam_attandance_number = db.t_trx_lic_exam_basic_certificate
                           .Where(t => t.id_trx_license == l.id_trx_license && t.id_basic_certificate == a.id_basic_certificate)
                           .Select(t => t.exam_attandance_number).FirstOrDefault(),
                       exam_date = a.exam_date,
                       exam_place = a.exam_place,
                       is_selected = a.is_selected,
                       is_passed = a.is_passed,
                       total_score = a.total_score,
                       is_history = true,
                       is_active = a.is_active
                   };
        }
    }
}
