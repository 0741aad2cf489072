/*
 * Turns the medical certificates of issued licences into history rows for a new application. Rows
 * can be selected by one licence id, or by the applicant's latest licence that has certificates.
 * Both paths build a licence filter and pass it to ToTrx, which joins the certificates to their
 * medical class names. ToList runs inside the using because ToTrx only composes a deferred query.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Medical certificates of issued licences, as history rows for a new application. As on the
    /// application, med_certi_no holds the SOP type's medical class mapping, whose class names the
    /// certificate.
    /// </summary>
    public class MstLicMedicalCertificateDAL
    {
        public static List<TrxLicMedicalCertificateViewModel> GetDataByLicenseIdToTrxMedic(string id_mst_license)
        {
            List<TrxLicMedicalCertificateViewModel> list = new List<TrxLicMedicalCertificateViewModel>();
            using (var db = new DbEntities())
            {
                // Materialised here, while db is still open.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// The medical certificates of the applicant's most recent issued licence that has any.
        /// </summary>
        public static List<TrxLicMedicalCertificateViewModel> GetDataByApplicantIdToTrxMedic(string id_applicant)
        {
            List<TrxLicMedicalCertificateViewModel> list = new List<TrxLicMedicalCertificateViewModel>();
            using (var db = new DbEntities())
            {
                // Any() skips licences with no certificates, so a newer licence without any does
                // not hide an older one that has them. created_date picks the latest of the rest.
                // When the applicant has no such licence, last is null.
                var last = db.t_mst_license.Where(l => l.id_applicant == id_applicant && l.t_mst_lic_medical_certificate.Any())
                    .OrderByDescending(l => l.created_date).Select(l => l.id_mst_license).FirstOrDefault();
                // A second query rather than one join, so ToTrx is reused unchanged with a plain
                // id filter.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == last)).ToList();
            }
            return list;
        }

        static IQueryable<TrxLicMedicalCertificateViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            // There are two chained left joins: med_certi_no leads to the SOP medical class
            // mapping, and that mapping's id_medical_class leads to the lookup. If either link is
            // missing, the certificate still appears, with null names. Rows come in from_date
            // order.
            return from l in licenses
                   join a in db.t_mst_lic_medical_certificate on l.id_mst_license equals a.id_mst_license
                   join m in db.t_mst_mapping_sop_medical_class on a.med_certi_no equals m.id_mst_mapping_sop_medical_class into ms
                   from m in ms.DefaultIfEmpty()
                   join c in db.t_mst_lookup on m.id_medical_class equals c.id_lookup into cs
                   from c in cs.DefaultIfEmpty()
                   orderby a.from_date
                   select new TrxLicMedicalCertificateViewModel
                   {
                       // Unlike the other history rows, the id here comes from the certificate's
                       // own id_trx_lic_med_certi column. The class name is written to both
                       // med_certi_name and med_val.
                       id_trx_lic_med_certi = a.id_trx_lic_med_certi,
                       id_trx_license = l.id_trx_license,
                       id_sop_type = l.id_sop_type,
                       med_certi_no = a.med_certi_no,
                       med_certi_name = c.lookup_value,
                       med_val = c.lookup_value,
                       from_date = a.from_date,
                       until_date = a.until_date,
                       is_history = true,
                       is_active = a.is_active
                   };
        }
    }
}
