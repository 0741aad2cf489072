/*
 * Aircraft details move between controller and view as plain settable properties. Text fields get
 * their labels from Display attributes, dropdown options come as SelectListItem sequences, and
 * inspector types and inspection reports sit in nested lists. Each inspector type holds its own
 * list of inspectors. Inspector types and report entries both carry an id_inspector string, so a
 * view can pair them by that value. No property has a default, so every list stays null until the
 * code filling the model assigns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class PSNAAircraftViewModel
    {
        [Display(Name = "Aircraft Type Model")]
        public string aircraft_type_model { get; set; }
        [Display(Name = "Aircraft Registration")]
        public string aircraft_registration { get; set; }
        [Display(Name = "Aircraft Serial Number")]
        public string aircraft_serial_number { get; set; }
        [Display(Name = "Manufacture")]
        public string manufacture { get; set; }
        [Display(Name = "Powerplants Manufacture")]
        public string powerplant_manufacture { get; set; }
        [Display(Name = "Model Series")]
        public string model_series { get; set; }
        [Display(Name = "Certificate No")]
        public string certificate_no { get; set; }
        [Display(Name = "Certification Note")]
        public string certification_note { get; set; }
        [Display(Name = "Noise Certificate")]
        public string noise_certificate { get; set; }
        [Display(Name = "Delivery Code")]
        public string delivery_code { get; set; }
        [Display(Name = "Id Card")]
        public string id_card { get; set; }
        [Display(Name = "Name")]
        public string name { get; set; }
        /// <summary>
        /// Unlike the fields above, wf_activity_name has no Display attribute, so label helpers
        /// show the raw property name.
        /// </summary>
        public string wf_activity_name { get; set; }

        /// <summary>
        /// These hold the options for the type model, registration and noise certificate dropdowns;
        /// nothing here fills them, so they stay null until assigned before the view renders.
        /// </summary>
        public IEnumerable<System.Web.Mvc.SelectListItem> ListOfAircraftTypeModel { get; set; }
        public IEnumerable<System.Web.Mvc.SelectListItem> ListOfAircraftRegistration { get; set; }
        public IEnumerable<System.Web.Mvc.SelectListItem> ListOfNoiseCertificate { get; set; }

        public List<PSNAAircraftInspectorTypeViewModel> ListOfAircraftInspectorTypeViewModel { get; set; }
        public List<PSNAAircraftInspectionReportViewModel> ListOfAircraftInspectionReportViewModel { get; set; }
    }
    public class PSNAAircraftInspectorTypeViewModel
    {
        public string id_inspector_type { get; set; }
        public string name_inspector_type { get; set; }
        public string id_inspector { get; set; }
        /// <summary>
        /// Inspectors that belong to this inspector type; the property has the same name as its
        /// element class.
        /// </summary>
        public List<PSNAAircraftInspectorViewModel> PSNAAircraftInspectorViewModel { get; set; }
    }
    public class PSNAAircraftInspectorViewModel
    {
        public string id { get; set; }
        public string name { get; set; }
    }
    public class PSNAAircraftInspectionReportViewModel
    {
        public string id_inspector { get; set; }
        public string file_name { get; set; }
    }
}
