/*
 * Holds one license transaction row for a workflow selection list, with applicant, license,
 * payment, invoice and exam result fields plus a form URL. The Display attributes give the labels
 * that MVC label and display helpers show in place of the property names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SpWfSelectTrxLicenseViewModel
    {
        public string id_trx_license { get; set; }
        /// <summary>
        /// These plain bools default to false, so a row that never sets is_selected or is_exam
        /// reads as not selected and not an exam.
        /// </summary>
        public bool is_selected { get; set; }
        public bool is_exam { get; set; }
        public string RegNo { get; set; }

        [Display(Name = "Employee No.")]
        public string NIK { get; set; }

        [Display(Name = "Identity Type")]
        public string IdentityType { get; set; }
        public string IdCard { get; set; }

        [Display(Name = "Full Name")]
        public string FullName { get; set; }

        [Display(Name = "License Name")]
        public string LicenseName { get; set; }
        public string Job { get; set; }

        [Display(Name = "Organization Name")]
        public string OrgName { get; set; }
        public string Nationality { get; set; }
        [Display(Name = "Payment Status")]
        public string PaymentStatus { get; set; }
        [Display(Name = "Invoice Number")]
        public string InvoiceNumber { get; set; }
        [Display(Name = "Invoice Date")]
        public DateTime? InvoiceDate { get; set; }

        /// <summary>
        /// Kept as text rather than DateTime, so any supplied string is shown as it is and is never
        /// parsed or checked as a date here.
        /// </summary>
        [Display(Name = "Expire Date")]
        public string ExpiredDate { get; set; }
        public string WorkflowStatus { get; set; }
        public string FormUrl { get; set; }
        public string job_position { get; set; }
        public string exam_type { get; set; }
        public string sn { get; set; }
        [Display(Name = "Result")]
        public string result_passed { get; set; }

        public DateTime? CreateDate { get; set; }
    }
}
