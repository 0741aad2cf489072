/*
 * Lists approvers' remarks for every document of one licence application in a single query,
 * joining each remark to its document to reach the licence id.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxUploadedDocumentRemarksDAL
    {
        /// <summary>
        /// The remarks approvers left on the documents of an application, oldest first.
        /// </summary>
        public static List<TrxUploadedDocumentRemarksViewModel> GetListTrxUploadedDocumentRemarks(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                // Only the remark's is_active is tested, so remarks on inactive documents are
                // still listed. Remarks whose document row is missing drop out of the inner join.
                // The model leaves the update fields unset.
                return (from r in db.t_trx_uploaded_document_remarks
                        join d in db.t_trx_uploaded_document on r.id_trx_uploaded_doc equals d.id_trx_uploaded_doc
                        where d.id_trx_license == id_trx_license && r.is_active == true
                        orderby r.created_date
                        select new TrxUploadedDocumentRemarksViewModel
                        {
                            id_trx_uploaded_doc_remarks = r.id_trx_uploaded_doc_remarks,
                            id_trx_uploaded_doc = r.id_trx_uploaded_doc,
                            doc_remark = r.doc_remark,
                            is_active = r.is_active,
                            created_by = r.created_by,
                            created_date = r.created_date
                        }).ToList();
            }
        }
    }
}
