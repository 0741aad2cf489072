/*
 * Holds one aircraft record as passed between views and code: ids with their display names,
 * registration and numbers, notes, key dates, status, draft and approval fields, audit fields and
 * the owning organization.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxAircraftViewModel
    {

        public string id_trx_aircraft { get; set; }

        public string id_org { get; set; }

        public string id_license_type_aircraft { get; set; }

        /// <summary>
        /// A separate name string for the id above, so nothing here keeps the two in step.
        /// </summary>
        public string id_license_type_aircraft_name { get; set; }

        public string id_sop_type_aircraft { get; set; }

        public string id_sop_type_aircraft_name { get; set; }

        /// <summary>
        /// Only these four properties are Required, and model validation fails when any of them is
        /// null or empty by default, with the Display name used in the error message.
        /// </summary>
        [Required]
        [Display(Name = "Manufacture Name")]
        public string id_manufacturer { get; set; }

        [Required]
        [Display(Name = "Product")]
        public string id_product_type { get; set; }

        [Required]
        [Display(Name = "Category Type")]
        public string id_category_type { get; set; }

        [Required]
        [Display(Name = "Type Name")]
        public string type_name { get; set; }

        //Registration Nomor
        public string aircraft_registration_number { get; set; }

        //delivery code aircraft
        public string aircraft_deliveri_code { get; set; }

        public string aircraft_number { get; set; }

        /// <summary>
        /// Spelled aircarft, so binding and mapping code must use this exact name.
        /// </summary>
        public string aircarft_notes { get; set; }

        /// <summary>
        /// All dates are nullable, so a missing date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? date_of_applicant { get; set; }

        public DateTime? date_of_issuance { get; set; }

        public DateTime? date_of_revision { get; set; }

        public DateTime? expire_date { get; set; }

        public string id_wf_status { get; set; }

        /// <summary>
        /// Both flags are nullable, so null, true and false are three distinct states for callers
        /// to handle.
        /// </summary>
        public bool? is_draft { get; set; }

        public bool? is_active { get; set; }

        public string approved_code { get; set; }

        public string approved_by { get; set; }

        public string created_by { get; set; }

        public DateTime? created_date { get; set; }

        public string updated_by { get; set; }

        public DateTime? updated_date { get; set; }

        /// <summary>
        /// The organization is a nested object alongside the plain id_org string, and the two are
        /// not linked here.
        /// </summary>
        public MstOrganizationViewModel MstOrganizationViewModel { get; set; }
    }
}
