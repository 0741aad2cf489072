/*
 * Reads the documents attached to licence applications and maps them into view models; each call
 * opens its own context and reads the rows before leaving it. Documents holds the projection
 * shared by the plain lookups and is composed onto their filtered queries, so filtering and
 * ordering run in SQL. Uploaded joins each document to its application, its category label and its
 * SOP type's active document mapping, and its two callers take the mapped and the unmapped halves.
 * Licence scans from t_trx_license_upload and the rows of a stored procedure are mapped separately
 * into the same shapes.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the documents uploaded with a licence application (t_trx_uploaded_document).
    /// </summary>
    public class TrxUploadedDocumentDAL
    {
        /// <summary>
        /// Stays an IQueryable, so a caller's Where and OrderBy are translated to SQL. It runs only
        /// when the caller reads it, which must happen while the context is open. Each row carries
        /// its file data.
        /// </summary>
        static IQueryable<TrxUploadedDocumentViewModel> Documents(IQueryable<t_trx_uploaded_document> documents)
        {
            return documents.Select(a => new TrxUploadedDocumentViewModel
            {
                id_trx_uploaded_doc = a.id_trx_uploaded_doc,
                id_trx_license = a.id_trx_license,
                id_doc_category = a.id_doc_category,
                doc_file_name = a.doc_file_name,
                doc_file_extension = a.doc_file_extension,
                doc_file_data = a.doc_file_data,
                doc_file_size = a.doc_file_size,
                is_satisfied = a.is_satisfied,
                is_active = a.is_active,
                created_by = a.created_by,
                created_date = a.created_date,
                updated_by = a.updated_by,
                updated_date = a.updated_date
            });
        }

        public static List<TrxUploadedDocumentViewModel> GetListTrxUploadedDocumentByLicenseId(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                // Inactive rows and rows with a null is_active are left out; the oldest upload
                // comes first.
                return Documents(db.t_trx_uploaded_document.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.created_date)).ToList();
            }
        }

        public static TrxUploadedDocumentViewModel GetTrxUploadedDocumentById(string id_trx_uploaded_doc)
        {
            using (var db = new DbEntities())
            {
                // There is no is_active filter here, so an inactive document is still found by its
                // id; the result is null when no row matches.
                return Documents(db.t_trx_uploaded_document.Where(a => a.id_trx_uploaded_doc == id_trx_uploaded_doc)).FirstOrDefault();
            }
        }

        /// <summary>
        /// A licence scan (t_trx_license_upload) by its id, shown as an uploaded document.
        /// </summary>
        public static TrxUploadedDocumentViewModel GetTrxUploadedLicenseById(string id_trx_license_upload)
        {
            // Guid.Parse throws FormatException on text that is not a Guid, before any query is
            // sent.
            Guid id = Guid.Parse(id_trx_license_upload);
            using (var db = new DbEntities())
            {
                // The id, category and is_satisfied fields of the model stay at their defaults;
                // only file and audit fields are copied from the scan row.
                return db.t_trx_license_upload.Where(a => a.id_trx_license_upload == id).Select(a => new TrxUploadedDocumentViewModel
                {
                    id_trx_license = a.id_trx_license,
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

        /// <summary>
        /// The application's active uploaded documents with their label and, for those in its SOP
        /// type's document list (inSopList), their slot there (mandatory, order); with inSopList
        /// false, the documents outside that list (one an approver attaches).
        /// </summary>
        static IQueryable<MstDocUploadViewModel> Uploaded(DbEntities db, string id_trx_license, bool inSopList)
        {
            // The inner join on t_trx_license drops documents whose application row is missing.
            // The label is a left join, so an unknown category gives a null label_name. The
            // mapping join matches both SOP type and category: take an application of SOP type S1
            // with documents of categories C7 and C9, where only (S1, C7) is an active mapping; C7
            // comes back for inSopList true and C9 for false. Each active mapping that matches a
            // document yields its own row.
            return from a in db.t_trx_uploaded_document
                   join l in db.t_trx_license on a.id_trx_license equals l.id_trx_license
                   join c in db.t_mst_lookup on a.id_doc_category equals c.id_lookup into cj
                   from c in cj.DefaultIfEmpty()
                   join m in db.t_mst_mapping_sop_document.Where(x => x.is_active == true)
                       on new { l.id_sop_type, a.id_doc_category } equals new { m.id_sop_type, m.id_doc_category } into mj
                   from m in mj.DefaultIfEmpty()
                   where a.id_trx_license == id_trx_license && a.is_active == true
                      && ((inSopList && m != null) || (!inSopList && m == null))
                   select new MstDocUploadViewModel
                   {
                       // With no mapping, m is null and the two slot fields fall back to false and
                       // 0, so rows for inSopList false always carry those values.
                       id_doc_category = a.id_doc_category,
                       label_name = c.lookup_value,
                       is_mandatory = m.is_mandatory ?? false,
                       order_doc = m.doc_order ?? 0,
                       id_trx_uploaded_doc = a.id_trx_uploaded_doc,
                       id_trx_license = a.id_trx_license,
                       doc_file_name = a.doc_file_name,
                       doc_file_extension = a.doc_file_extension,
                       doc_file_data = a.doc_file_data,
                       doc_file_size = a.doc_file_size,
                       is_satisfied = a.is_satisfied,
                       is_active = a.is_active,
                       created_by = a.created_by,
                       created_date = a.created_date,
                       updated_by = a.updated_by,
                       updated_date = a.updated_date
                   };
        }

        /// <summary>
        /// The application's documents in its SOP type's document list, in document order.
        /// </summary>
        public static List<MstDocUploadViewModel> GetListTrxUploadedDocumentByLicenseIdWithJoin(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                // Sorted in the database by the mapping's doc_order; rows with equal order come
                // back in no set order.
                return Uploaded(db, id_trx_license, true).OrderBy(a => a.order_doc).ToList();
            }
        }

        /// <summary>
        /// The latest document of the application outside its SOP type's document list (such as
        /// the official memo an approver attaches); null when there is none.
        /// </summary>
        public static MstDocUploadViewModel GetTrxUploadedDocumentByLicenseIdWithJoin(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                // Newest created_date first, so the most recent document outside the list is the
                // one returned.
                return Uploaded(db, id_trx_license, false).OrderByDescending(a => a.created_date).FirstOrDefault();
            }
        }

        /// <summary>
        /// The application's documents with their label and last remark (procedure
        /// sp_get_document_revise_email), for the mail that asks the applicant to revise those
        /// not satisfied.
        /// </summary>
        public static List<MstDocUploadViewModel> GetDocUploadForEmailRevaise(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                // The rows, their order and the remark each carries come from the procedure as it
                // returns them. is_active is not mapped, and doc_remark is filled only by this
                // method.
                return db.sp_get_document_revise_email(id_trx_license).Select(a => new MstDocUploadViewModel
                {
                    id_trx_uploaded_doc = a.id_trx_uploaded_doc,
                    id_trx_license = a.id_trx_license,
                    id_doc_category = a.id_doc_category,
                    label_name = a.lookup_value,
                    doc_file_name = a.doc_file_name,
                    doc_file_extension = a.doc_file_extension,
                    doc_remark = a.doc_remark,
                    doc_file_data = a.doc_file_data,
                    doc_file_size = a.doc_file_size,
                    is_satisfied = a.is_satisfied,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).ToList();
            }
        }
    }
}
