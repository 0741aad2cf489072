/*
 * Carries license transaction data as public, settable auto-properties, with no logic or
 * validation. Strings start as null, and both dates use Nullable<DateTime>, so an unset date reads
 * as null rather than DateTime.MinValue. Because the class is partial, other declarations with the
 * same name may add members to it.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class sp_wf_select_trx_license_by_status_for_user_external_Result
    {
        public string id_trx_license { get; set; }
        public string reg_no { get; set; }
        public string emp_no { get; set; }
        public string applicant_nik { get; set; }
        public string id_sop_type { get; set; }
        public string org_name { get; set; }
        public string lookup_value { get; set; }
        public string val_identity_type { get; set; }
        public string identity_number { get; set; }
        public string fullname { get; set; }
        public string job_name { get; set; }
        public string country_name { get; set; }
        public string payment_status { get; set; }
        public string invoice_number { get; set; }
        public Nullable<System.DateTime> lic_expired_date { get; set; }
        public string id_wf_status { get; set; }
        public string form_link { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    }
}
