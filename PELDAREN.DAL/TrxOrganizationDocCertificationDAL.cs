using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the certification documents of an organisation application. The categories an SOP
    /// type expects in a group (custom_filter, e.g. "JOBAID01", "APPLET02") come from
    /// t_mst_mapping_sop_document; id_lookup and id_doc_category both hold the category.
    /// </summary>
    public class TrxOrganizationDocCertificationDAL
    {
        /// <summary>
        /// The application's stored certification files (without content) whose category the
        /// application's SOP type maps into one of the groups, in doc_order.
        /// </summary>
        public static List<TrxOrganizationDocCertificationViewModel> GetListTrxOrganizationDocCertificationByOrgIdWithJoinDynamic(string id_trx_org, string[] custom_filter)
        {
            using (DbEntities db = new DbEntities())
            {
                return (from d in db.t_trx_organization_doc_certification
                        join o in db.t_trx_organization on d.id_trx_org equals o.id_trx_org
                        join lk in db.t_mst_lookup on d.id_doc_category equals lk.id_lookup
                        join m in db.t_mst_mapping_sop_document on new { sop = o.id_sop_type, cat = d.id_doc_category } equals new { sop = m.id_sop_type, cat = m.id_doc_category }
                        where d.id_trx_org == id_trx_org && d.is_active == true
                        && custom_filter.Contains(m.custom_filter) && m.is_active == true
                        orderby m.doc_order
                        select new TrxOrganizationDocCertificationViewModel
                        {
                            id_trx_org_doc_certification = d.id_trx_org_doc_certification,
                            id_trx_org = d.id_trx_org,
                            id_phase = d.id_phase,
                            id_doc_category = d.id_doc_category,
                            id_lookup = lk.id_lookup,
                            doc_file_name = d.doc_file_name,
                            doc_file_extension = d.doc_file_extension,
                            doc_file_size = d.doc_file_size,
                            label_name = lk.lookup_value,
                            custom_filter = m.custom_filter,
                            order_doc = m.doc_order ?? 0
                        }).ToList();
            }
        }

        public static List<TrxOrganizationDocCertificationViewModel> GetListTrxOrganizationDocCertificationByOrgIdWithJoin(string id_trx_org, string custom_filter)
        {
            return GetListTrxOrganizationDocCertificationByOrgIdWithJoinDynamic(id_trx_org, new[] { custom_filter });
        }

        /// <summary>
        /// One entry per category the SOP type expects in the groups, not yet tied to a stored
        /// file (callers copy the stored ids in). The application id is not needed for that.
        /// </summary>
        public static List<TrxOrganizationDocCertificationViewModel> GetListTrxOrganizationDocCertificationByLookupIdDynamic(string id_trx_org, string id_sop_type, string[] custom_filter)
        {
            using (DbEntities db = new DbEntities())
            {
                return (from lk in db.t_mst_lookup
                        join m in db.t_mst_mapping_sop_document on lk.id_lookup equals m.id_doc_category
                        where m.id_sop_type == id_sop_type && custom_filter.Contains(m.custom_filter) && m.is_active == true
                        orderby m.doc_order
                        select new TrxOrganizationDocCertificationViewModel
                        {
                            id_doc_category = lk.id_lookup,
                            id_lookup = lk.id_lookup,
                            label_name = lk.lookup_value,
                            custom_filter = m.custom_filter,
                            order_doc = m.doc_order ?? 0
                        }).ToList();
            }
        }

        public static List<TrxOrganizationDocCertificationViewModel> GetListTrxOrganizationDocCertificationByLookupId(string id_sop_type, string custom_filter)
        {
            return GetListTrxOrganizationDocCertificationByLookupIdDynamic(null, id_sop_type, new[] { custom_filter });
        }

        /// <summary>
        /// One stored certification file with its content; null when the id is unknown.
        /// </summary>
        public static TrxOrganizationDocCertificationViewModel GetTrxOrganizationDocCertificationById(string id_trx_org_doc_certification)
        {
            using (DbEntities db = new DbEntities())
            {
                return db.t_trx_organization_doc_certification.Where(a => a.id_trx_org_doc_certification == id_trx_org_doc_certification)
                    .Select(a => new TrxOrganizationDocCertificationViewModel
                    {
                        id_trx_org_doc_certification = a.id_trx_org_doc_certification,
                        id_trx_org = a.id_trx_org,
                        id_phase = a.id_phase,
                        id_doc_category = a.id_doc_category,
                        id_lookup = a.id_doc_category,
                        doc_file_name = a.doc_file_name,
                        doc_file_extension = a.doc_file_extension,
                        doc_file_data = a.doc_file_data,
                        doc_file_size = a.doc_file_size
                    }).FirstOrDefault();
            }
        }
    }
}
