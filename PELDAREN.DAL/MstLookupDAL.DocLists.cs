/*
 * Reads document-category lists and a single string from the database, each call opening and
 * disposing its own DbEntities context. The two list methods run the same join of lookup rows to
 * active SOP document mappings for one SOP type, projecting label, mandatory flag and order. Only
 * GetDocListByLookupId sorts its result. GetLicenseTACByIdApplicantAndLicenseType takes the first
 * row a stored procedure returns.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        public static List<MstDocUploadViewModel> GetDocListByLicenseType(string id_lookup)
        {
            List<MstDocUploadViewModel> Result = new List<MstDocUploadViewModel>();
            // ToList runs the query inside the using block, so the list is filled before the
            // context is disposed.
            using (DbEntities dbEntities = new DbEntities())
            {
                // There is no orderby here, so row order is whatever the database returns;
                // GetDocListByLookupId is the sorted variant.
                Result = (from a in dbEntities.t_mst_lookup
                          join b in dbEntities.t_mst_mapping_sop_document on a.id_lookup equals b.id_doc_category
                          where (
                              b.id_sop_type == id_lookup 
                              && b.is_active == true
                          )
                          select new MstDocUploadViewModel()
                          {
                              id_doc_category = a.id_lookup,
                              label_name = a.lookup_value,
                              is_mandatory = b.is_mandatory ?? false,
                              order_doc = b.doc_order ?? 0
                          }
                          ).ToList();
            }

            return Result;
        }
        
        public static string GetLicenseTACByIdApplicantAndLicenseType(string id_applicant, string id_license_type)
        {
            string Result = string.Empty;
            using (DbEntities dbEntities = new DbEntities())
            {
                // FirstOrDefault replaces the empty-string start value with null when the
                // procedure returns no rows.
                Result = (from a in dbEntities.sp_select_license_tac_by_id_applicant(id_applicant, id_license_type) select a).FirstOrDefault();
            }
            return Result;
        }

        public static List<MstDocUploadViewModel> GetDocListByLookupId(string id_lookup)
        {
            List<MstDocUploadViewModel> Result = new List<MstDocUploadViewModel>();
            using (DbEntities dbEntities = new DbEntities())
            {
                // The sort uses the raw nullable doc_order, so where null orders fall follows the
                // database's sort rules, not the 0 set below.
                Result = (from a in dbEntities.t_mst_lookup
                          join b in dbEntities.t_mst_mapping_sop_document on a.id_lookup equals b.id_doc_category
                          where (
                              b.id_sop_type == id_lookup
                              && b.is_active == true
                          )
                          orderby b.doc_order
                          select new MstDocUploadViewModel()
                          {
                              id_doc_category = a.id_lookup,
                              label_name = a.lookup_value,
                              is_mandatory = b.is_mandatory ?? false,
                              order_doc = b.doc_order ?? 0
                          }
                          ).ToList();
            }

            return Result;
        }
    }
}
