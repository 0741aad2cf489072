/*
 * Builds a list of unsaved basic-certificate rows for one SOP type, ready to be filled in as
 * license exam entries. It joins active lookup rows with the certificate mappings for that type,
 * ordered by each mapping's doc_order. Every row has no transaction or license id, no dates and no
 * pass result, and starts unselected and active.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        /// <summary>
        /// Each matching mapping row yields one item, so a certificate mapped twice for the same
        /// SOP type appears twice. An unmatched type gives an empty list.
        /// </summary>
        public static List<TrxLicExamBasicCertificateViewModel> GetLookupBasicCertificateToTrxBySopType(string id_sop_type)
        {

            var result = new List<TrxLicExamBasicCertificateViewModel>();
            // The context is disposed when this block ends, so the query must be run inside it.
            using (var db = new DbEntities())
            {
                // get lookup
                // get mapping
                // dari table lookup
                // tampung ke TrxLicExamBasicCertificateViewModel
                // jika sama di mapping dan lookup adalah record yg di buat
                // nullable model property tanggal

                var query = (from a in db.t_mst_lookup
                             join b in db.t_mst_mapping_basic_sertificate on a.id_lookup equals b.id_basic_sertificate
                             where b.id_sop_type == id_sop_type && a.is_active == true
                            orderby b.doc_order

                             select new TrxLicExamBasicCertificateViewModel
                             {
                                 // nullable
                                 id_trx_lic_basic_certificate = null,

                                 // nullable
                                 id_trx_license = null,
                                 id_basic_certificate = a.id_lookup,
                                 id_basic_certificate_value = a.lookup_value,
                                 id_basic_certificate_abbr = a.lookup_abbr,
                                 is_selected = false,
                                 is_history = false,
                                 is_active = true,
                                 created_by = null,
                                 created_date = null,
                                 updated_by = null,
                                 updated_date = null,
                                 exam_date = null,
                                 is_passed = null,

                             });

                // ToList runs the query while the context is still open.
                result = query.ToList();
            }
            return result;
        }
    }
}
