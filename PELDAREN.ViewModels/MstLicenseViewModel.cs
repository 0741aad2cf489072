/*
 * Carries one license record together with its category, type and applicant names. Display
 * attributes supply the labels that views show, and DisplayFormat fixes how the two license dates
 * render. The class has no logic. Fields without a Display attribute fall back to their property
 * names as labels.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstLicenseViewModel
    {
        public string id_mst_license { get; set; }
        public string id_trx_license { get; set; }
        public string id_license_category { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_applicant { get; set; }
        /// <summary>
        /// Views show the Name string exactly as written, not the property name.
        /// </summary>
        [Display(Name = "Aircraft Category Ratting")]
        public string aircraft_category_rating { get; set; }
        [Display(Name = "License No.")]
        public string license_no { get; set; }
        [Display(Name = "Radio Telephone No.")]
        public string radio_phone_no { get; set; }
        [Display(Name = "Total Flying Hours")]
        public Nullable<int> total_flying_hours { get; set; }
        /// <summary>
        /// Bound under the label "Remarks", although the property is named remarks_references.
        /// </summary>
        [Display(Name = "Remarks")]
        public string remarks_references { get; set; }
        /// <summary>
        /// With no Display attribute, label helpers use the property name endorsement_limitation as
        /// the label.
        /// </summary>
        public string endorsement_limitation { get; set; }
        [Display(Name = "Notes")]
        public string notes { get; set; }
        [Display(Name = "Issued SOP Type")]
        public string id_issued_sop_type { get; set; }
        [Display(Name = "License Issued No.")]
        public string lic_issued_license_no { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode applies the day/month/four-digit-year pattern to edit inputs as
        /// well as to read-only display.
        /// </summary>
        [Display(Name = "Issued Date")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> lic_issued_date { get; set; }
        [Display(Name = "Expired Date")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> lic_expired_date { get; set; }
        /// <summary>
        /// A nullable decimal, so an unset payment is null rather than 0.
        /// </summary>
        [Display(Name = "Total Payment")]
        public Nullable<decimal> lic_total_payment { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// These display strings sit beside the matching id fields above. Nothing here keeps the
        /// two in step.
        /// </summary>
        public string license_category_name { get; set; }
        public string license_type_name { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string sop_amendment_no { get; set; }
    }
}
