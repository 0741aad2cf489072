/*
 * Holds the data for an MVC form about one aircraft record. String fields carry validity text,
 * model, category, inspector and inspection-file values, and a nested TrxAircraftViewModel carries
 * the transaction record. Several lists supply dropdown options. Only the selected values come
 * back from the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class ERSAircraftViewModel
    {
        [Display(Name = "Validity of C of R")]
        public string validity_c_r { get; set; }
        [Display(Name = "Validity of C of A")]
        public string validity_c_a { get; set; }
        [Display(Name = "Manufacturer Model")]
        public string manufacturer_model { get; set; }
        [Display(Name = "")]
        public string aircraft_category { get; set; }
        public string wf_activity_name { get; set; }
        public string inspector_id { get; set; }
        [Display(Name = "Inspection Report")]
        public string inspection_file { get; set; }
        [Display(Name = "")]
        public string inspection_file_type { get; set; }
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        /// <summary>
        /// The SelectListItem sequences can go straight to dropdown helpers, while the
        /// MstLookupViewModel lists need mapping in the view. A browser posts only the chosen
        /// value, so these collections are not refilled by a postback.
        /// </summary>
        public IEnumerable<SelectListItem> ListOfRegistrationNumber { get; set; }
        public List<MstLookupViewModel> ListOfInspectionFileType { get; set; }
        public List<MstLookupViewModel> ListOfAircraftCategory { get; set; }
        public List<MstLookupViewModel> ListOfReasonForCancellation { get; set; }
        public IEnumerable<SelectListItem> ListOfInspector { get; set; }
        [Display(Name = "Reason For Cancellation")]
        public List<TrxOrganizationAirlineTypeViewModel> ReasonForCancellationViewModel { get; set; }
        /// <summary>
        /// Being nullable, this date binds to null when the field is left blank, and no Required
        /// attribute forces a value.
        /// </summary>
        [Display(Name = "Propose Cancellation Date")]
        public DateTime? propose_cancellation_date { get; set; }
    }
}
