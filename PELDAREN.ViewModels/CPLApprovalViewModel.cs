/*
 * Flat data carrier for approving one CPL application, with no logic of its own. Every property is
 * a plain string except the DateTime application date. Most carry a Display label, which views and
 * validation messages show in place of the raw property name. Whatever fills it must copy the
 * license, applicant and workflow values into these properties one by one.
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PELDAREN.ViewModels
{
    public class CPLApprovalViewModel
    {

        /// <summary>
        /// Id has no Display label, so a generated label falls back to the property name.
        /// </summary>
        public string Id { get; set; }
        [Display(Name = "ID Application")]
        public string IdApplication { get; set; }
        [Display(Name = "License No")]
        public string license_no { get; set; }
        [Display(Name = "DGAC Facility No")]
        public string dgac_facility_no { get; set; }
        /// <summary>
        /// Being a non-nullable DateTime, app_date holds DateTime.MinValue when never set rather
        /// than null.
        /// </summary>
        [Display(Name = "Application Date")]
        public DateTime app_date { get; set; }
        [Display(Name = "Application No")]
        public string application_id { get; set; }
        [Display(Name = "National ID")]
        public string national_id { get; set; }
        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }
        /// <summary>
        /// Flying hours are stored as text, so any sum or comparison needs parsing first.
        /// </summary>
        [Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }
        [Display(Name = "Medical Class")]
        public string med_class { get; set; }
        
        [Display(Name = "Aricraft Cat Ratting")]
        public string aircraft_category_rating { get; set; }
        [Display(Name = "Type of Aircraft (Type Rating)")]
        public string type_of_aircraft_type_rating { get; set; }
        [Display(Name = "Instrument Rating")]
        public string instrument_rating { get; set; }
        /// <summary>
        /// The workflow activity name and notes are free text carried through the approval form
        /// unchanged.
        /// </summary>
        [Display(Name = "Wf Activity Name")]
        public string wf_activity_name { get; set; }
        [Display(Name = "PPC Ratting")]
        public string ppc_type_ratting { get; set; }
        [Display(Name = "Notes")]
        public string Notes { get; set; }


    }
}
