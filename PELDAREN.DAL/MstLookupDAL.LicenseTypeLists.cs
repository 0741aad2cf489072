/*
 * Reads master lookup data (licence types, categories, exam types, SOP types and required upload
 * documents) from t_mst_lookup. Each method opens its own DbEntities context, runs one LINQ query
 * and materialises the view models before the context is disposed, so no state is shared between
 * calls. Flat lists filter lookup rows by lookup_group and the active flag. Hierarchy queries keep
 * lookup rows whose id is reached through the t_mst_hl_* mapping tables that link category,
 * licence type and SOP type, or through t_mst_job_access.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        /// <summary>
        /// Returns the documents to upload for an SOP type, taken from t_mst_mapping_sop_document
        /// rows whose id_doc_category is a lookup id; custom_filter must match exactly, so a
        /// mapping with another filter value is left out.
        /// </summary>
        public static List<MstDocUploadViewModel> GetDocListByLookupId(string id_sop_type, string custom_filter)
        {
            List<MstDocUploadViewModel> returnValue = new List<MstDocUploadViewModel>();
            // ToList runs inside the using block so the query executes while the context is open;
            // returning the unexecuted query would fail once the context is disposed.
            using (DbEntities db = new DbEntities())
            {
                // Filtering and sorting use the mapping side (b) and the label comes from the
                // lookup side (a); nullable mapping fields are defaulted, e.g. is_mandatory null
                // and doc_order 3 give is_mandatory false and order_doc 3.
                returnValue = db.t_mst_lookup.Join(db.t_mst_mapping_sop_document, a => a.id_lookup, b => b.id_doc_category, (a, b) => new { a, b })
                                       .Where(a => a.b.id_sop_type == id_sop_type
                                                && a.b.is_active == true
                                                && a.b.custom_filter == custom_filter
                                              )
                                       .OrderBy(a => a.b.doc_order)
                                       .Select(a => new MstDocUploadViewModel
                                       {
                                           id_doc_category = a.a.id_lookup,
                                           label_name = a.a.lookup_value,
                                           is_mandatory = a.b.is_mandatory ?? false,
                                           order_doc = a.b.doc_order ?? 0
                                       })
                                       .ToList();

            }

            return returnValue;
        }
        
        /// <summary>
        /// Active rows of group "license type exam", id and value only; with no OrderBy, the order
        /// is whatever the database returns.
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeExamList()
        {
            List<MstLookupViewModel> returnValue = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                returnValue = db.t_mst_lookup
                                .Where(a => a.lookup_group == "license type exam"
                                         && a.is_active == true
                                      )
                                .Select(a => new MstLookupViewModel
                                {
                                    id_lookup     = a.id_lookup,
                                    lookup_value  = a.lookup_value
                                })
                               .ToList();

            }

            return returnValue;
        }

        /// <summary>
        /// Active rows of group "license category"; as above, unordered.
        /// </summary>
        public static List<MstLookupViewModel> GetCategoryTypeList()
        {
            List<MstLookupViewModel> returnValue = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                returnValue = db.t_mst_lookup
                                .Where(a => a.lookup_group == "license category"
                                         && a.is_active == true
                                      )
                                .Select(a => new MstLookupViewModel
                                {
                                    id_lookup = a.id_lookup,
                                    lookup_value = a.lookup_value
                                })
                               .ToList();

            }

            return returnValue;
        }

        /// <summary>
        /// Active rows of group "license type"; as above, unordered.
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeList()
        {
            List<MstLookupViewModel> returnValue = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                returnValue = db.t_mst_lookup
                                .Where(a => a.lookup_group == "license type"
                                         && a.is_active == true
                                      )
                                .Select(a => new MstLookupViewModel
                                {
                                    id_lookup = a.id_lookup,
                                    lookup_value = a.lookup_value
                                })
                               .ToList();

            }

            return returnValue;
        }

        /// <summary>
        /// The "license type exam" entry of a licence type: its lookup_abbr holds the licence
        /// type id, and its id is the lookup_group of that licence's exam types.
        /// </summary>
        public static MstLookupViewModel GetLookupGroupByExamType(string id_license_type)
        {
            // FirstOrDefault gives null when no active entry has lookup_abbr equal to the id; with
            // no OrderBy, which of several matches is returned is not fixed, and lookup_abbr
            // itself is not projected.
            using (DbEntities db = new DbEntities())
            {
                return db.t_mst_lookup
                         .Where(a => a.lookup_group == "license type exam" && a.lookup_abbr == id_license_type && a.is_active == true)
                         .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                         .FirstOrDefault();
            }
        }

        /// <summary>
        /// Per the summary above, the group passed here is the id_lookup returned by
        /// GetLookupGroupByExamType for a licence type.
        /// </summary>
        public static List<MstLookupViewModel> GetExamTypeList(string lookup_group)
        {
            return GetLookupListByGroup(lookup_group);
        }

        public static List<MstLookupViewModel> GetLicenseTypeTAC(string id_applicant)
        {
            // Every TAC licence type is offered; whether the applicant holds the licence it
            // builds on is asked per type (GetLicenseTACByIdApplicantAndLicenseType).
            return GetLookupListByGroup("license type tac");
        }

        /// <summary>
        /// Licence types of a licence category, through the licence hierarchy (each type once).
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeByLicenseCategory(string id_license_category)
        {
            using (DbEntities db = new DbEntities())
            {
                // EXISTS-style Any subqueries instead of joins keep each lookup row once: a type
                // mapped by two active hl licence-type rows under category C still yields one
                // entry. The lookup row and the hl licence-type row must be active, and results
                // are sorted by id.
                return db.t_mst_lookup
                         .Where(a => a.is_active == true
                                  && db.t_mst_hl_license_type.Any(lt => lt.id_license_type == a.id_lookup && lt.is_active == true
                                        && db.t_mst_hl_license_category.Any(lc => lc.id_hl_lic_category == lt.id_hl_lic_category && lc.id_license_category == id_license_category)))
                         .OrderBy(a => a.id_lookup)
                         .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                         .ToList();
            }
        }

        /// <summary>
        /// Same result as GetLicenseTypeByLicenseCategory, to which it delegates.
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeByCategoryLicense(string id_license_category)
        {
            return GetLicenseTypeByLicenseCategory(id_license_category);
        }

        /// <summary>
        /// Licence types a job gives access to (t_mst_job_access).
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeByJobId(string id_job)
        {
            using (DbEntities db = new DbEntities())
            {
                // A licence type is kept when an active access row for the job points, by
                // id_hl_lic_type, at an hl licence-type row for that type; the Any form returns
                // each type once, ordered by id.
                return db.t_mst_lookup
                         .Where(a => a.is_active == true
                                  && db.t_mst_job_access.Any(ja => ja.id_job == id_job && ja.is_active == true
                                        && db.t_mst_hl_license_type.Any(lt => lt.id_hl_lic_type == ja.id_hl_lic_type && lt.id_license_type == a.id_lookup)))
                         .OrderBy(a => a.id_lookup)
                         .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                         .ToList();
            }
        }

        public static List<MstLookupViewModel> GetSOPTypeByLicenseType(string id_license_type)
        {
            using (DbEntities db = new DbEntities())
            {
                // SOP types are reached through active hl SOP-type rows whose id_hl_lic_type
                // belongs to an hl licence-type row of the given licence type; each SOP type
                // appears once, ordered by id.
                return db.t_mst_lookup
                         .Where(a => a.is_active == true
                                  && db.t_mst_hl_sop_type.Any(st => st.id_sop_type == a.id_lookup && st.is_active == true
                                        && db.t_mst_hl_license_type.Any(lt => lt.id_hl_lic_type == st.id_hl_lic_type && lt.id_license_type == id_license_type)))
                         .OrderBy(a => a.id_lookup)
                         .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                         .ToList();
            }
        }

        /// <summary>
        /// The licence category a licence type stands under; null when it stands under none.
        /// </summary>
        public static MstLookupViewModel GetLicenseCategoryByLicenseType(string id_license_type)
        {
            using (DbEntities db = new DbEntities())
            {
                // A plain join chain from lookup to hl category to hl licence type; when a type
                // stands under several categories, several rows match and FirstOrDefault keeps one
                // with no ordering to decide which, and no active flags are checked here.
                return (from lk in db.t_mst_lookup
                        join lc in db.t_mst_hl_license_category on lk.id_lookup equals lc.id_license_category
                        join lt in db.t_mst_hl_license_type on lc.id_hl_lic_category equals lt.id_hl_lic_category
                        where lt.id_license_type == id_license_type
                        select new MstLookupViewModel { id_lookup = lk.id_lookup, lookup_value = lk.lookup_value })
                        .FirstOrDefault();
            }
        }
    }
}
