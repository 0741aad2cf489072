/*
 * Holds the form data for registering a major alteration to an aircraft. It adds applicant,
 * aircraft, ownership, modification, foreign approval and signatory fields to the inherited
 * license transaction fields. There is no logic: every member is an auto-property that model
 * binding or mapping code fills. The Display attributes set the labels that views show. The
 * constructor's body is empty, but base-class initializers still run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class AlterationMajorRegisterViewModel : TrxLicenseViewModel
    {
        /// <summary>
        /// The ids are plain strings, and the model does not check their format or whether they
        /// exist.
        /// </summary>
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        public string applicant_name { get; set; }
        public string applicant_address { get; set; }
        public string applicant_reference { get; set; }
        /// <summary>
        /// Null means no date was supplied.
        /// </summary>
        public DateTime? applicant_date { get; set; }
        /// <summary>
        /// This and the next count are non-nullable ints, so a missing value stays 0 rather than
        /// null.
        /// </summary>
        public int applicant_number_aircraft { get; set; }
        public int applicant_total_aircraft { get; set; }

        public string id_manufacturer { get; set; }

        /// <summary>
        /// The label "Name" is also used for accepted_by in the base class, so both fields render
        /// with the same label.
        /// </summary>
        [Display(Name = "Name")]
        public string aircraft_name { get; set; }
        public string Address { get; set; }

        public string id_aircraft_model { get; set; }
        public string condition { get; set; }
        /// <summary>
        /// Holds the full four-digit year.
        /// </summary>
        public int? year_of_production { get; set; }
        public string previous_nationality_reg_mark { get; set; }
        public string request_nationality_reg_mark { get; set; }

        public string payment_method { get; set; }
        public string owner_name { get; set; }
        public string owner_address { get; set; }
        public string evidence_of_ownership { get; set; }
        public DateTime? date_of_ownership { get; set; }
        public string license_number { get; set; }
        public string license_notes { get; set; }

        public string Reference { get; set; }

        public DateTime? reference_date { get; set; }

        /// <summary>
        /// The two labels are written to read as one phrase, for example "Number of Aircraft 2 of
        /// the total Aircraft 5".
        /// </summary>
        [Display(Name = "Number of Aircraft")]
        public int NoAircraft { get; set; }

        [Display(Name = "of the total Aircraft")]
        public int TotalNoAircraft { get; set; }

        /// <summary>
        /// This and the next two references are never assigned here, so they are null until a
        /// caller sets them.
        /// </summary>
        public AircraftData AircraftData { get; set; }
        public MstOrganizationViewModel Organization { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        /// <summary>
        /// The label says "Name" even though the property holds a number.
        /// </summary>
        [Display(Name = "Registration Name")]
        public string registration_number { get; set; }

        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }

        [Display(Name = "Registration Mark")]
        public string registration_marks { get; set; }

        [Display(Name = "Serial Number")]
        public string serial_number { get; set; }

        [Display(Name = "Applicnat's Mod. No.")]
        public string applicant_mod_no { get; set; }

        [Display(Name = "Title of Modification")]
        public string title_of_modification { get; set; }

        [Display(Name = "Design Responsibility")]
        public string design_responsibility { get; set; }

        [Display(Name = "Brief Description of Modification")]
        public string brief_description_of_modification { get; set; }

        [Display(Name = "Country Authority")]
        public string country_authority { get; set; }

        [Display(Name = "Approval Number")]
        public string approval_number { get; set; }

        /// <summary>
        /// This date goes with country_authority and approval_number above.
        /// </summary>
        [Display(Name = "Date")]
        public DateTime? date_foreign { get; set; }

        [Display(Name = "Classification")]
        public string classification { get; set; }

        //place,date,position,phone_number
        public string place { get; set; }
        /// <summary>
        /// Unlike the other dates, this is a string, so binding applies no date parsing or format.
        /// </summary>
        public string date { get; set; }
        public string position { get; set; }
        public string phone_number { get; set; }

        public AlterationMajorRegisterViewModel()
        {

        }
    }
}
