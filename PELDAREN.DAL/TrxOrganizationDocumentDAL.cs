/*
 * Reads an organisation application's uploaded documents and the list of documents its SOP type
 * calls for. The required list joins lookup categories to t_mst_mapping_sop_document. The
 * per-application queries start from t_trx_organization_doc, and the joined variant reaches the
 * mapping through the application's own SOP type. File content (doc_file_data) is read only by the
 * single-document lookup, so the list queries stay light.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the documents of an organisation application. Which documents an SOP type asks for,
    /// and in which group (custom_filter, e.g. "UPDOC01"), is set in t_mst_mapping_sop_document.
    /// </summary>
    public class TrxOrganizationDocumentDAL
    {
        /// <summary>
        /// The documents to upload for an SOP type in one group, in doc_order.
        /// </summary>
        public static List<MstOrganizationDocumentViewModel> GetListTrxOrganizationDocumentByLookupId(string id_sop_type, string custom_filter)
        {
            // Every method materialises its result with ToList or FirstOrDefault inside the using
            // block, because a deferred query returned past the context's disposal would fail when
            // enumerated.
            using (DbEntities db = new DbEntities())
            {
                // Inner join, so a mapped category with no lookup row is dropped, and a category
                // with two active mapping rows in the same group is listed twice.
                return (from lk in db.t_mst_lookup
                        join m in db.t_mst_mapping_sop_document on lk.id_lookup equals m.id_doc_category
                        where m.id_sop_type == id_sop_type && m.custom_filter == custom_filter && m.is_active == true
                        orderby m.doc_order
                        select new MstOrganizationDocumentViewModel
                        {
                            // Null is_mandatory or doc_order become false or 0 only in the result;
                            // the orderby above sorts on the stored value.
                            id_doc_category = lk.id_lookup,
                            label_name = lk.lookup_value,
                            is_mandatory = m.is_mandatory ?? false,
                            order_doc = m.doc_order ?? 0
                        }).ToList();
            }
        }

        /// <summary>
        /// The application's active documents of one phase, without files.
        /// </summary>
        public static List<TrxOrganizationDocViewModel> GetListTrxOrganizationDocumentByOrgId(string id_trx_org, string id_phase)
        {
            using (DbEntities db = new DbEntities())
            {
                // No join to the mapping, so documents of every category come back, including ones
                // the SOP type no longer maps, and with no OrderBy their order is whatever the
                // database returns.
                return db.t_trx_organization_doc.Where(a => a.id_trx_org == id_trx_org && a.id_phase == id_phase && a.is_active == true)
                    .Select(a => new TrxOrganizationDocViewModel
                    {
                        id_trx_org_doc = a.id_trx_org_doc,
                        id_trx_org = a.id_trx_org,
                        id_phase = a.id_phase,
                        id_doc_category = a.id_doc_category,
                        is_satisfied = a.is_satisfied
                    }).ToList();
            }
        }

        /// <summary>
        /// The application's active documents of one phase and one document group, named and
        /// ordered by the mapping of the application's SOP type; doc_remark_log holds the latest
        /// remark.
        /// </summary>
        public static List<TrxOrganizationDocViewModel> GetListTrxOrganizationDocumentByOrgIdWithJoin(string id_trx_org, string id_phase, string custom_filter)
        {
            using (DbEntities db = new DbEntities())
            {
                // Every join is inner: a document is kept only if its application exists, its
                // category has a lookup row, and an active mapping row matches the application's
                // SOP type, the category and this group. A category mapped twice in one group
                // yields the document twice.
                return (from d in db.t_trx_organization_doc
                        join o in db.t_trx_organization on d.id_trx_org equals o.id_trx_org
                        join lk in db.t_mst_lookup on d.id_doc_category equals lk.id_lookup
                        join m in db.t_mst_mapping_sop_document on new { sop = o.id_sop_type, cat = d.id_doc_category } equals new { sop = m.id_sop_type, cat = m.id_doc_category }
                        where d.id_trx_org == id_trx_org && d.id_phase == id_phase && d.is_active == true
                        && m.custom_filter == custom_filter && m.is_active == true
                        orderby m.doc_order
                        select new TrxOrganizationDocViewModel
                        {
                            // doc_remark_log comes from a subquery run in the same SQL statement:
                            // the remark with the newest created_date for this document, or null
                            // when it has none.
                            id_trx_org_doc = d.id_trx_org_doc,
                            id_trx_org = d.id_trx_org,
                            id_phase = d.id_phase,
                            id_doc_category = d.id_doc_category,
                            is_satisfied = d.is_satisfied,
                            label_name = lk.lookup_value,
                            custom_filter = m.custom_filter,
                            order_doc = m.doc_order ?? 0,
                            is_mandatory = m.is_mandatory ?? false,
                            doc_remark_log = db.t_trx_organization_doc_remark.Where(r => r.id_trx_org_doc == d.id_trx_org_doc)
                                               .OrderByDescending(r => r.created_date).Select(r => r.doc_remark).FirstOrDefault()
                        }).ToList();
            }
        }

        /// <summary>
        /// One document with its file, in the shape the document preview takes; null when the id
        /// is unknown.
        /// </summary>
        public static TrxUploadedDocumentViewModel GetTrxOrganizationDocumentById(string id_trx_org_doc)
        {
            using (DbEntities db = new DbEntities())
            {
                // Keyed on the id alone, so an inactive document is still returned; its id goes
                // into id_trx_uploaded_doc because the preview shape is shared with uploaded
                // documents.
                return db.t_trx_organization_doc.Where(a => a.id_trx_org_doc == id_trx_org_doc).Select(a => new TrxUploadedDocumentViewModel
                {
                    id_trx_uploaded_doc = a.id_trx_org_doc,
                    id_doc_category = a.id_doc_category,
                    doc_file_name = a.doc_file_name,
                    doc_file_extension = a.doc_file_extension,
                    doc_file_data = a.doc_file_data,
                    doc_file_size = (int?)a.doc_file_size,
                    is_satisfied = a.is_satisfied,
                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault();
            }
        }
    }
}
