using PELDAREN.Models;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        /// <summary>
        /// Lists the documents a procedure type requires, in doc_order, each flagged mandatory or
        /// optional. Returns an empty list when nothing matches.
        /// </summary>
        public static List<MstDocUploadViewModel> GetDocListByLookupId(string id_sop_type, string custom_filter)
        {
            List<MstDocUploadViewModel> returnValue = new List<MstDocUploadViewModel>();
            // The query runs inside the using block because ToList materialises it before the
            // context is disposed.
            using (DbEntities db = new DbEntities())
            {
                // Inner join: a mapping row whose id_doc_category has no lookup row is dropped,
                // and a lookup row appears once per matching mapping row, so duplicate mappings
                // yield duplicate documents.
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
        /// Returns the active lookups in the "license type exam" group with no ordering, so the
        /// list order is whatever the database returns.
        /// </summary>
        public static List<MstLookupViewModel> GetLicenseTypeExamList()
        {
            List<MstLookupViewModel> returnValue = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // The group name must match the stored lookup_group text exactly.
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
    }
}
