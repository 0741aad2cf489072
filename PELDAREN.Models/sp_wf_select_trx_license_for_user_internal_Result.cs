/*
 * Holds license record values as plain settable properties with no logic. Its members match the
 * external for-user class, plus OrgName.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class sp_wf_select_trx_license_for_user_internal_Result
    {
        public string id_trx_license { get; set; }
        public string RegNo { get; set; }
        public string NIK { get; set; }
        public string IdentityType { get; set; }
        public string IdCard { get; set; }
        public string FullName { get; set; }
        public string id_sop_type { get; set; }
        public string OrgName { get; set; }
        public string Job { get; set; }
        public string Nationality { get; set; }
        public string PaymentStatus { get; set; }
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// ExpiredDate is text, not a date, so the caller must do any formatting, sorting or
        /// comparison, while Created_Date is a real nullable DateTime.
        /// </summary>
        public string ExpiredDate { get; set; }
        public string WorkflowStatus { get; set; }
        public string FormUrl { get; set; }
        public Nullable<System.DateTime> Created_Date { get; set; }
        public string LicenseName { get; set; }
    }
}
