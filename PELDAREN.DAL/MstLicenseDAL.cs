using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the issued licences (t_mst_license). In the licence lists id_lookup carries the
    /// licence's own id (id_mst_license) and lookup_value its number, as the register forms'
    /// "old licence" dropdowns expect.
    /// </summary>
    public class MstLicenseDAL
    {
        /// <summary>
        /// The applicant's active licences of a licence type: the one given, else that of the SOP
        /// type in the licence hierarchy (both null: any type). A renewal names its own SOP type, while
        /// the licence it renews was issued under another SOP type of the same licence type, so the
        /// SOP type only stands for its licence type. The latest issued first.
        /// </summary>
        public static List<MstLookupViewModel> GetOldLicenseByIdApplicanAndLicenseType(string id_applicant, string id_license_type, string id_sop_type)
        {
            if (id_license_type == null && id_sop_type != null)
                id_license_type = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type)?.id_license_type;
            using (var db = new DbEntities())
            {
                return db.t_mst_license
                    .Where(a => a.id_applicant == id_applicant && a.is_active == true
                             && (id_license_type == null || a.id_license_type == id_license_type))
                    .OrderByDescending(a => a.created_date)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_mst_license, lookup_value = a.license_no })
                    .ToList();
            }
        }

        public static List<MstLookupViewModel> GetOldLicenseRenewalByIdApplicanAndLicenseType(string id_applicant, string id_license_type)
        {
            return GetOldLicenseByIdApplicanAndLicenseType(id_applicant, id_license_type, null);
        }

        public static List<MstLookupViewModel> GetOldLicenseRenewalByIdApplicanAndSopType(string id_applicant, string id_sop_type)
        {
            return GetOldLicenseByIdApplicanAndLicenseType(id_applicant, null, id_sop_type);
        }

        public static List<MstLookupViewModel> GetOldLicenseByIdApplicanAndSopTypeForRenewal(string id_applicant, string id_sop_type)
        {
            return GetOldLicenseByIdApplicanAndLicenseType(id_applicant, null, id_sop_type);
        }

        /// <summary>
        /// The number of the licence an application refers to: its history row keeps the chosen
        /// licence's id_mst_license in id_trx_license_old. Empty when there is none.
        /// </summary>
        public static string GetLicenseNoByTrxLicenseId(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return (from his in db.t_trx_license_his
                        join mst in db.t_mst_license on his.id_trx_license_old equals mst.id_mst_license
                        where his.id_trx_license == id_trx_license
                        select mst.license_no).FirstOrDefault() ?? "";
            }
        }

        public static MstLicenseViewModel GetDataByLicenseId(string id_mst_license)
        {
            using (var db = new DbEntities())
            {
                return db.t_mst_license.Where(a => a.id_mst_license == id_mst_license).Select(a => new MstLicenseViewModel
                {
                    id_mst_license = a.id_mst_license,
                    id_trx_license = a.id_trx_license,
                    id_license_category = a.id_license_category,
                    id_license_type = a.id_license_type,
                    id_sop_type = a.id_sop_type,
                    id_applicant = a.id_applicant,
                    aircraft_category_rating = a.aircraft_category_rating,
                    license_no = a.license_no,
                    radio_phone_no = a.radio_phone_no,
                    total_flying_hours = a.total_flying_hours,
                    remarks_references = a.remarks_references,
                    endorsement_limitation = a.endorsement_limitation,
                    notes = a.notes,
                    id_issued_sop_type = a.id_issued_sop_type,
                    lic_issued_license_no = a.lic_issued_license_no,
                    lic_issued_date = a.lic_issued_date,
                    lic_expired_date = a.lic_expired_date,
                    lic_total_payment = a.lic_total_payment,
                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault();
            }
        }

        /// <summary>
        /// The licence types a licence type requires (t_mst_mapping_req_license_type).
        /// </summary>
        public static List<MstLookupViewModel> GetReqLicenseTypeByLicenseType(string id_license_type)
        {
            using (var db = new DbEntities())
            {
                return (from m in db.t_mst_mapping_req_license_type
                        join l in db.t_mst_lookup on m.id_req_license_type equals l.id_lookup
                        where m.id_license_type == id_license_type && m.is_active == true
                        orderby l.lookup_value
                        select new MstLookupViewModel { id_lookup = l.id_lookup, lookup_abbr = l.lookup_abbr, lookup_value = l.lookup_value }).ToList();
            }
        }

        /// <summary>
        /// The licence type an SOP type requires (for a written exam, the licence the exam is
        /// for); null when the SOP type has no requirement.
        /// </summary>
        public static MstLookupViewModel GetLicenseTypeByIdReqSopType(string id_sop_type)
        {
            using (var db = new DbEntities())
            {
                return (from m in db.t_mst_mapping_req_license_type
                        join l in db.t_mst_lookup on m.id_req_license_type equals l.id_lookup
                        where m.id_sop_type == id_sop_type && m.is_active == true
                        select new MstLookupViewModel { id_lookup = l.id_lookup, lookup_abbr = l.lookup_abbr, lookup_value = l.lookup_value }).FirstOrDefault();
            }
        }

        /// <summary>
        /// What a new licence of an SOP type is: its category and licence type from the licence
        /// hierarchy, with their names and the SOP type's name. Null when the SOP type is not in
        /// the hierarchy. The task is already complete when returned.
        /// </summary>
        public static Task<MstLicenseViewModel> GetDataBySopTypeAsync(string id_sop_type)
        {
            MstHierarchyLicenseViewModel hierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            if (hierarchy == null)
            {
                return Task.FromResult<MstLicenseViewModel>(null);
            }
            using (var db = new DbEntities())
            {
                return Task.FromResult(new MstLicenseViewModel
                {
                    id_license_category = hierarchy.id_license_category,
                    license_category_name = db.t_mst_lookup.Where(a => a.id_lookup == hierarchy.id_license_category).Select(a => a.lookup_value).FirstOrDefault(),
                    id_license_type = hierarchy.id_license_type,
                    license_type_name = hierarchy.id_license_type_value,
                    id_sop_type = hierarchy.id_sop_type,
                    name = hierarchy.id_sop_type_value
                });
            }
        }
    }
}
