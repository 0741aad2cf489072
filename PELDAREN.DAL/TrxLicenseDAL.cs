using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads licence applications (t_trx_license) and, in the "MstLicenseToTrx" methods, issued
    /// licences (t_mst_license) shown as licence view models. In those, id_trx_license carries the
    /// issued licence's id_mst_license, as the register forms store it in
    /// t_trx_license_his.id_trx_license_old and read its master rows by it.
    /// </summary>
    public class TrxLicenseDAL
    {
        /// <summary>
        /// Licence applications with the names of their category, licence type and SOP type.
        /// </summary>
        internal static IQueryable<TrxLicenseViewModel> Licenses(DbEntities db)
        {
            return from a in db.t_trx_license
                   join c in db.t_mst_lookup on a.id_license_category equals c.id_lookup into cj
                   from c in cj.DefaultIfEmpty()
                   join t in db.t_mst_lookup on a.id_license_type equals t.id_lookup into tj
                   from t in tj.DefaultIfEmpty()
                   join s in db.t_mst_lookup on a.id_sop_type equals s.id_lookup into sj
                   from s in sj.DefaultIfEmpty()
                   select new TrxLicenseViewModel
                   {
                       id_trx_license = a.id_trx_license,
                       id_license_category = a.id_license_category,
                       id_license_type = a.id_license_type,
                       id_sop_type = a.id_sop_type,
                       id_applicant = a.id_applicant,
                       radio_phone_no = a.radio_phone_no,
                       total_flying_hours = a.total_flying_hours,
                       aircraft_category_rating = a.aircraft_category_rating,
                       aircraft_type_rating = a.aircraft_type_rating,
                       license_no = a.license_no,
                       remarks_references = a.remarks_references,
                       endorsement_limitation = a.endorsement_limitation,
                       notes = a.notes,
                       delivery_code = a.delivery_code,
                       id_card_accepted = a.id_card_accepted,
                       accepted_by = a.accepted_by,
                       id_wf_status = a.id_wf_status,
                       is_draft = a.is_draft,
                       reg_no = a.reg_no,
                       lic_issued_date = a.lic_issued_date,
                       lic_expired_date = a.lic_expired_date,
                       is_active = a.is_active,
                       created_by = a.created_by,
                       created_date = a.created_date,
                       updated_by = a.updated_by,
                       updated_date = a.updated_date,
                       id_license_category_name = c.lookup_value,
                       id_license_type_name = t.lookup_value,
                       sop_type_name = s.lookup_value,
                       id_sop_type_value = s.lookup_value
                   };
        }

        /// <summary>
        /// The applicant's active issued licences as licence view models.
        /// </summary>
        static IQueryable<TrxLicenseViewModel> MstLicenses(DbEntities db, string id_applicant)
        {
            return db.t_mst_license.Where(m => m.id_applicant == id_applicant && m.is_active == true)
                .Select(m => new TrxLicenseViewModel
                {
                    id_trx_license = m.id_mst_license,
                    id_mst_license = m.id_mst_license,
                    id_license_category = m.id_license_category,
                    id_license_type = m.id_license_type,
                    id_sop_type = m.id_sop_type,
                    id_applicant = m.id_applicant,
                    radio_phone_no = m.radio_phone_no,
                    total_flying_hours = m.total_flying_hours,
                    aircraft_category_rating = m.aircraft_category_rating,
                    aircraft_type_rating = m.aircraft_type_rating,
                    license_no = m.license_no,
                    remarks_references = m.remarks_references,
                    endorsement_limitation = m.endorsement_limitation,
                    notes = m.notes,
                    reg_no = m.reg_no,
                    lic_issued_date = m.lic_issued_date,
                    lic_expired_date = m.lic_expired_date,
                    is_active = m.is_active,
                    created_by = m.created_by,
                    created_date = m.created_date,
                    updated_by = m.updated_by,
                    updated_date = m.updated_date
                });
        }

        public static TrxLicenseViewModel GetTrxLicenseById(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return Licenses(db).FirstOrDefault(a => a.id_trx_license == id_trx_license);
            }
        }

        public static TrxLicenseViewModel GetTrxLicenseByIdandForAir(string id_trx_license)
        {
            return GetTrxLicenseById(id_trx_license);
        }

        public static Task<TrxLicenseViewModel> GetDataByIdAsync(string id_trx_license)
        {
            return Task.FromResult(GetTrxLicenseById(id_trx_license));
        }

        /// <summary>
        /// The latest licence scan uploaded for an application, with the application's licence
        /// number; null when none is uploaded.
        /// </summary>
        public static TrxLicenseUploadViewModel GetTrxLicenseUploadById(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return (from a in db.t_trx_license_upload
                        join l in db.t_trx_license on a.id_trx_license equals l.id_trx_license
                        where a.id_trx_license == id_trx_license
                        orderby a.created_date descending
                        select new TrxLicenseUploadViewModel
                        {
                            id_trx_license_upload = a.id_trx_license_upload,
                            id_trx_license = a.id_trx_license,
                            license_no = l.license_no,
                            doc_file_name = a.doc_file_name,
                            doc_file_extension = a.doc_file_extension,
                            doc_file_data = a.doc_file_data,
                            doc_file_size = a.doc_file_size,
                            is_active = a.is_active,
                            created_by = a.created_by,
                            created_date = a.created_date,
                            updated_by = a.updated_by,
                            updated_date = a.updated_date
                        }).FirstOrDefault();
            }
        }

        static IQueryable<TrxLicenseViewModel> TechnicalLicenses(IQueryable<t_trx_license_technical> licenses)
        {
            return licenses.Select(a => new TrxLicenseViewModel
            {
                id_trx_license = a.id_trx_license,
                id_wf_status = a.id_wf_status,
                id_applicant = a.id_applicant,
                id_sop_type = a.id_sop_type,
                id_license_type = a.id_license_type,
                id_license_category = a.id_license_category,
                license_no = a.license_no,
                radio_phone_no = a.radio_phone_no,
                total_flying_hours = a.total_flying_hours,
                is_draft = a.is_draft,
                notes = a.notes,
                aircraft_category_rating = a.aircraft_category_rating,
                is_active = a.is_active,
                created_by = a.created_by,
                created_date = a.created_date,
                updated_by = a.updated_by,
                updated_date = a.updated_date
            });
        }

        /// <summary>
        /// A licence entered by technical staff (t_trx_license_technical).
        /// </summary>
        public static TrxLicenseViewModel GetLicenseTechnicalByLicenseID(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return TechnicalLicenses(db.t_trx_license_technical.Where(a => a.id_trx_license == id_trx_license)).FirstOrDefault();
            }
        }

        /// <summary>
        /// The written-exam (WTI) licence that goes with a technical licence: the same applicant's
        /// technical licence whose SOP type is a WTI SOP type mapped to that licence's type
        /// (t_mst_mapping_licensetype_wti). Null when there is none.
        /// </summary>
        public static TrxLicenseViewModel GetWTILicenseTechnicalByLicenseID(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                var wti = from main in db.t_trx_license_technical
                          join map in db.t_mst_mapping_licensetype_wti on main.id_license_type equals map.id_license_type
                          join w in db.t_trx_license_technical on map.id_sop_type equals w.id_sop_type
                          where main.id_trx_license == id_trx_license && w.id_applicant == main.id_applicant && map.is_active == true
                          select w;
                return TechnicalLicenses(wti).FirstOrDefault();
            }
        }

        /// <summary>
        /// The applicant's last licence of the licence type, whichever SOP type issued it: an exam
        /// form (BCI, RLE, AMEL) reads the exams that other SOP types of its licence type issued.
        /// </summary>
        public static TrxLicenseViewModel GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(string id_sop_type, string id_license_type, string id_applicant)
        {
            using (var db = new DbEntities())
            {
                return MstLicenses(db, id_applicant).Where(a => a.id_license_type == id_license_type)
                    .OrderByDescending(a => a.created_date).FirstOrDefault();
            }
        }

        public static List<TrxLicenseViewModel> GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(string id_sop_type, string id_license_type, string id_applicant)
        {
            using (var db = new DbEntities())
            {
                return MstLicenses(db, id_applicant).Where(a => a.id_license_type == id_license_type)
                    .OrderByDescending(a => a.created_date).ToList();
            }
        }

        /// <summary>
        /// The latest issue of each licence number the applicant holds of the licence type, so a
        /// licence issued again shows once; null when there is none.
        /// </summary>
        public static List<TrxLicenseViewModel> GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicantList(string id_sop_type, string id_license_type, string id_applicant)
        {
            var list = GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(id_sop_type, id_license_type, id_applicant)
                .GroupBy(a => a.license_no).Select(g => g.First()).ToList();
            return list.Count == 0 ? null : list;
        }

        public static TrxLicenseViewModel GetTheLastMstLicenseToTrxByIdApplicant(string id_applicant)
        {
            using (var db = new DbEntities())
            {
                return MstLicenses(db, id_applicant).OrderByDescending(a => a.created_date).FirstOrDefault();
            }
        }

        /// <summary>
        /// The applicant's latest licence of a licence type or of a type the SOP type the caller
        /// applies for requires (t_mst_mapping_req_license_type), whatever SOP type issued it.
        /// </summary>
        public static TrxLicenseViewModel GetTheLastMstLicenseToTrxByIdLicenseTypeAndIdApplicant(string id_sop_type, string id_license_type, string id_applicant)
        {
            using (var db = new DbEntities())
            {
                var required = db.t_mst_mapping_req_license_type.Where(m => m.id_sop_type == id_sop_type && m.is_active == true).Select(m => m.id_req_license_type);
                return MstLicenses(db, id_applicant).Where(a => a.id_license_type == id_license_type || required.Contains(a.id_license_type))
                    .OrderByDescending(a => a.created_date).FirstOrDefault();
            }
        }

        /// <summary>
        /// The applicant's last licence of a licence type as the last exam of an application;
        /// with a licence number, that licence. Null when there is none. The task is already
        /// complete when returned.
        /// </summary>
        public static Task<RLEFormViewModel> GetLastExamByIdApplicantAndLicenseTypeAsync(string id_applicant, string id_license_type, string license_no)
        {
            using (var db = new DbEntities())
            {
                var license = MstLicenses(db, id_applicant)
                    .Where(a => a.id_license_type == id_license_type && (license_no == null || license_no == "" || a.license_no == license_no))
                    .OrderByDescending(a => a.created_date).FirstOrDefault();
                return Task.FromResult(license == null ? null : new RLEFormViewModel { TrxLicenseViewModel = license });
            }
        }

        /// <summary>
        /// The date of the last selected exam certificate on the applicant's issued licences of a
        /// licence type; null when there is none. The task is already complete when returned.
        /// </summary>
        public static Task<LicenseExamCertificateViewModel> GetDataByIdApplicantAndLicenseTypeToTrxLicenseExamCertificate(string id_license_type, string id_applicant)
        {
            using (var db = new DbEntities())
            {
                return Task.FromResult((from e in db.t_mst_lic_exam_basic_certificate
                                        join m in db.t_mst_license on e.id_mst_license equals m.id_mst_license
                                        where m.id_applicant == id_applicant && m.id_license_type == id_license_type && e.is_selected
                                        orderby e.exam_date descending
                                        select new LicenseExamCertificateViewModel { license_date = e.exam_date }).FirstOrDefault());
            }
        }

        /// <summary>
        /// The document slots of the SOP types under a licence category (through the licence
        /// hierarchy), each document once, in document order. The task is already complete when
        /// returned.
        /// </summary>
        public static Task<List<MstDocUploadViewModel>> GetDataByLicenseCategoryToMstDocUploadAsync(string id_license_category, string custom_filter)
        {
            using (var db = new DbEntities())
            {
                var slots = (from d in db.t_mst_mapping_sop_document
                             join s in db.t_mst_hl_sop_type on d.id_sop_type equals s.id_sop_type
                             join t in db.t_mst_hl_license_type on s.id_hl_lic_type equals t.id_hl_lic_type
                             join c in db.t_mst_hl_license_category on t.id_hl_lic_category equals c.id_hl_lic_category
                             join l in db.t_mst_lookup on d.id_doc_category equals l.id_lookup
                             where c.id_license_category == id_license_category && d.is_active == true && d.custom_filter == custom_filter
                             orderby d.doc_order
                             select new MstDocUploadViewModel
                             {
                                 id_doc_category = l.id_lookup,
                                 label_name = l.lookup_value,
                                 is_mandatory = d.is_mandatory ?? false,
                                 order_doc = d.doc_order ?? 0
                             }).ToList();
                return Task.FromResult(slots.GroupBy(a => a.id_doc_category).Select(g => g.First()).ToList());
            }
        }

        /// <summary>
        /// A licence as the procedure sp_get_license finds it by applicant, number and type; null
        /// when there is none.
        /// </summary>
        public static TrxLicenseViewModel GetLicenseByLicenseNo(string id_applicant, string license_no, string id_license_type)
        {
            using (var db = new DbEntities())
            {
                return db.sp_get_license(id_applicant, license_no, id_license_type).Select(a => new TrxLicenseViewModel
                {
                    id_trx_license = a.id_trx_license,
                    id_license_category = a.id_license_category,
                    id_license_type = a.id_license_type,
                    id_sop_type = a.id_sop_type,
                    id_applicant = a.id_applicant,
                    radio_phone_no = a.radio_phone_no,
                    total_flying_hours = a.total_flying_hours,
                    aircraft_category_rating = a.aircraft_category_rating,
                    license_no = a.license_no,
                    created_date = a.created_date
                }).FirstOrDefault();
            }
        }

        /// <summary>
        /// The numbers of the applicant's licences of a licence type (procedure
        /// sp_select_license_no_by_license_type), for the licence number dropdown.
        /// </summary>
        public static List<TrxLicenseViewModel> GetLicenseNoByLicenseType(string id_applicant, string license_type)
        {
            using (var db = new DbEntities())
            {
                return db.sp_select_license_no_by_license_type(id_applicant, license_type)
                    .Select(a => new TrxLicenseViewModel { license_no = a.license_no }).ToList();
            }
        }
    }
}
