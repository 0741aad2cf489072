/*
 * Holds technical-license transaction values as settable auto-properties with no behavior. Its
 * members repeat the external technical by-status class and add is_exam and invoice_date. Strings
 * and the nullable dates stay null until assigned.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class sp_wf_select_trx_licensetechnical_by_status_for_user_internal_Result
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
        /// <summary>
        /// Unlike the date fields, is_exam cannot be null, so an unassigned value reads as 0 and
        /// looks the same as an explicit 0.
        /// </summary>
        public int is_exam { get; set; }
        public Nullable<System.DateTime> invoice_date { get; set; }
    }
}
