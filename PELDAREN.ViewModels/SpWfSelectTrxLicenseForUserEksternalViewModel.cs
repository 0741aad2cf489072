/*
 * Carries one license application record for an external user. It holds the registration number,
 * identity data, license name, job, nationality, payment and invoice details, expiry, workflow
 * status, a form URL and the creation date.
 */
using System;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SpWfSelectTrxLicenseForUserEksternalViewModel
    {
        public string RegNo { get; set; }

        /// <summary>
        /// Views show the label EmployeeID for NIK; the other Display attributes below likewise
        /// replace the property name in labels.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EmployeeID")]
        public string NIK { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Identity Type")]
        public string IdentityType { get; set; }
        public string IdCard { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Full Name")]
        public string FullName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "License Name")]
        public string LicenseName { get; set; }
        public string Job { get; set; }
        public string Nationality { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Payment Status")]
        public string PaymentStatus { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Invoice Number")]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// ExpiredDate is a string while CreateDate is a nullable DateTime, so the expiry value is
        /// shown as given, with no date formatting applied here.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Expire Date")]
        public string ExpiredDate { get; set; }
        public string WorkflowStatus { get; set; }
        public string FormUrl { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    }
}
