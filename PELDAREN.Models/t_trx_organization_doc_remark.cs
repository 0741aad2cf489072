/*
 * Remark text attached to an organisation document by id_trx_org_doc. Its rows carry creation
 * fields only, with no updated_by or updated_date.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_organization_doc_remark
    {
        public string id_trx_org_doc_remaks { get; set; }
        public string id_trx_org_doc { get; set; }
        public string doc_remark { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    }
}
