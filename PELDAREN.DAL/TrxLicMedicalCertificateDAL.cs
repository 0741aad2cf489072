/*
 * Reads medical certificate data for licence applications and the medical class choices that go
 * with them, returning view models. Each public method opens its own DbEntities context, runs one
 * query or stored procedure, and materialises the result inside the using block before the context
 * is disposed. The certificate queries share ByLicenseId, which resolves a certificate's
 * med_certi_no through the SOP medical class mapping to a lookup value. The class lists put a
 * mapping id in med_certi_no when filtered by SOP type, but a lookup id when unfiltered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public class TrxLicMedicalCertificateDAL
    {

        /// <summary>
        /// Maps a stored procedure row to the view model field by field; id_sop_type and med_val
        /// are left unset on this path.
        /// </summary>
        static Func<sp_get_license_medical_certificate_Result, TrxLicMedicalCertificateViewModel> vo
            = (a) => new TrxLicMedicalCertificateViewModel()
            {
                id_trx_lic_med_certi = a.id_trx_lic_med_certi,
                id_trx_license = a.id_trx_license,
                med_certi_no = a.med_certi_no,
                med_certi_name = a.med_certi_name,
                from_date = a.from_date,
                until_date = a.until_date,
                is_history = a.is_history,
                is_active = a.is_active,
                created_by = a.created_by,
                created_date = a.created_date,
                updated_by = a.updated_by,
                updated_date = a.updated_date
            };
        /// <summary>
        /// The active medical certificates of a licence application with its SOP type; med_certi_no
        /// holds the SOP type's medical class mapping, whose class names the certificate.
        /// </summary>
        public static List<TrxLicMedicalCertificateViewModel> GetListTrxLicMedicalCertificateByLicenseId(String id_trx_license)
        {
            List<TrxLicMedicalCertificateViewModel> view = new List<TrxLicMedicalCertificateViewModel>();
            using (var cln = new DbEntities())
            {
                // ByLicenseId only builds the query; ToList runs it here, before the context is
                // disposed, and sorts the earliest from_date first.
                view = ByLicenseId(cln, id_trx_license).OrderBy(a => a.from_date).ToList();
            }
            return view;
        }

        /// <summary>
        /// The certificate of the application that is valid longest; null when it has none.
        /// </summary>
        public static TrxLicMedicalCertificateViewModel GetTrxLicMedicalCertificateByLicenseId(String id_trx_license)
        {
            TrxLicMedicalCertificateViewModel item = null;
            using (var cln = new DbEntities())
            {
                // Sorting by until_date descending puts the latest expiry first; rows with equal
                // until_date have no set order among them.
                item = ByLicenseId(cln, id_trx_license).OrderByDescending(a => a.until_date).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// Returns a deferred query bound to cln, so callers must enumerate it before disposing the
        /// context. The licence join is an inner join, so a certificate whose licence row is
        /// missing is dropped. The mapping and lookup joins are left joins, so a certificate whose
        /// med_certi_no matches no mapping still appears, with no class name.
        /// </summary>
        static IQueryable<TrxLicMedicalCertificateViewModel> ByLicenseId(DbEntities cln, String id_trx_license)
        {
            return from a in cln.t_trx_lic_medical_certificate
                   join l in cln.t_trx_license on a.id_trx_license equals l.id_trx_license
                   join m in cln.t_mst_mapping_sop_medical_class on a.med_certi_no equals m.id_mst_mapping_sop_medical_class into ms
                   from m in ms.DefaultIfEmpty()
                   join c in cln.t_mst_lookup on m.id_medical_class equals c.id_lookup into cs
                   from c in cs.DefaultIfEmpty()
                   where a.id_trx_license == id_trx_license && a.is_active == true
                   select new TrxLicMedicalCertificateViewModel
                   {
                       id_trx_lic_med_certi = a.id_trx_lic_med_certi,
                       id_trx_license = a.id_trx_license,
                       id_sop_type = l.id_sop_type,
                       med_certi_no = a.med_certi_no,
                       med_certi_name = c.lookup_value,
                       med_val = c.lookup_value,
                       from_date = a.from_date,
                       until_date = a.until_date,
                       is_history = a.is_history,
                       is_active = a.is_active,
                       created_by = a.created_by,
                       created_date = a.created_date,
                       updated_by = a.updated_by,
                       updated_date = a.updated_date
                   };
        }

        public static List<TrxLicMedicalCertificateViewModel> GetListTrxLicMedicalCertificateTechnicalByLicenseId(String id_trx_license)
        {
            List<TrxLicMedicalCertificateViewModel> view = new List<TrxLicMedicalCertificateViewModel>();
            using (var cln = new DbEntities())
            {
                // Rows come from the stored procedure in its own order and are converted with vo;
                // nothing is filtered here.
                view = cln.sp_get_license_medical_certificate(id_trx_license).Select(vo).ToList();
            }
            return view;
        }
        public static List<TrxLicMedicalCertificateViewModel> GetListMedicalClassByIdSopType(String id_sop_type)
        {
            List<TrxLicMedicalCertificateViewModel> view = new List<TrxLicMedicalCertificateViewModel>();
            using (var cln = new DbEntities())
            {
                // Inner join: a mapping without a lookup row is left out. Results are ordered by
                // order_data, and an SOP type with no mappings gives an empty list.
                view = (from a in cln.t_mst_mapping_sop_medical_class
                        join b in cln.t_mst_lookup on a.id_medical_class equals b.id_lookup
                        where a.id_sop_type == id_sop_type
                        orderby a.order_data
                        select new TrxLicMedicalCertificateViewModel
                        {
                            // The mapping id, the same key that ByLicenseId joins med_certi_no
                            // against.
                            med_certi_no = a.id_mst_mapping_sop_medical_class,
                            med_val = b.lookup_value,
                            med_certi_name = b.lookup_value,
                        }).ToList();
            }
            return view;
        }

        public static List<TrxLicMedicalCertificateViewModel> GetListMedicalClass()
        {
            List<TrxLicMedicalCertificateViewModel> view = new List<TrxLicMedicalCertificateViewModel>();
            using (var cln = new DbEntities())
            {
                // Here med_certi_no carries the lookup id itself, not a mapping id, so it is a
                // different kind of key from the one ByLicenseId joins on.
                view = cln.t_mst_lookup.Where(a => a.lookup_group.Equals("medical class")).OrderBy(a => a.id_lookup).Select(a => new TrxLicMedicalCertificateViewModel
                {
                    med_certi_no = a.id_lookup,
                    med_val = a.lookup_value,
                    med_certi_name = a.lookup_value,
                }).ToList();
            }
            return view;
        }

        public static string GetMappingSopMedicalClassID(string sopType, string medicalClassName)
        {
            var id = string.Empty;
            using (var cln = new DbEntities())
            {
                // Matches on the class's lookup_value, not its id; if several mappings match, no
                // ordering fixes which id comes first.
                id = (from a in cln.t_mst_mapping_sop_medical_class
                      join b in cln.t_mst_lookup on a.id_medical_class equals b.id_lookup
                      where a.id_sop_type == sopType && b.lookup_value == medicalClassName
                      select a.id_mst_mapping_sop_medical_class).FirstOrDefault();
            }
            // When nothing matches, FirstOrDefault returns null and replaces the empty string set
            // above, so callers get null rather than empty.
            return id;
        }
    }
}
