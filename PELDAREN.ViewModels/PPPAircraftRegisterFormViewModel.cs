/*
 * Plain data classes for an aircraft registration form, with no logic beyond constructors that
 * default is_history to false. PPPAircraftRegisterFormViewModel extends TrxLicenseViewModel and
 * gathers nested view models, lists of personnel and document rows, and applicant and aircraft
 * fields, so one object can carry the whole form. Display and DisplayFormat attributes from
 * DataAnnotations supply field labels and date formatting. TotalCrewsRegisterFormViewModel pairs
 * TotalCrews head counts with a UtilizationCrew breakdown of flying hours.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class ListOfFlight
    {
        public ListOfFlight()
        {
            // Setting is_history here makes a newly built row start as non-history (false) instead
            // of null, while is_active stays null until something assigns it.
            is_history=false;
        }
        public string id_listofflight { get; set; }
        [Display(Name="Name")]
        public string name { get; set; }
        [Display(Name = "Certificate of appointmen No")]
        public string certificate_appointment { get; set; }
        [Display(Name = "Aircraft Rating")]
        public string aircraft_rating { get; set; }
        [Display(Name = "FA License No")]
        public string fa_license { get; set; }
        [Display(Name = "Attachment")]
        public string attachment { get; set; }
        [Display(Name = "Validity")]
        public string validity { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode makes edit inputs render this date day-first as well, so 5 March
        /// 2020 shows as 05/03/2020. The attribute only shapes output; reading posted text back
        /// into the date depends on the model binder's culture.
        /// </summary>
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }
        /// <summary>
        /// Nullable bools have three states: true, false and null. Code that reads these flags must
        /// treat null as its own case.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
    /// <summary>
    /// Same shape as ListOfFlight, but with foo_license in place of fa_license. attachment has no
    /// Display attribute, so its label falls back to the property name.
    /// </summary>
    public class ListOfFOO
    {
        public ListOfFOO()
        {
            is_history = false;
        }
        /// <summary>
        /// The key keeps the name id_listofflight, the same name used in ListOfFlight.
        /// </summary>
        public string id_listofflight { get; set; }
        [Display(Name = "Name")]
        public string name { get; set; }
        [Display(Name = "Certificate of appointmen No")]
        public string certificate_appointment { get; set; }
        [Display(Name = "FOO license No")]
        public string foo_license { get; set; }
        [Display(Name = "Aircraft Rating")]
        public string aircraft_rating { get; set; }
        public string attachment { get; set; }
        [Display(Name="Validity")]
        public string validity { get; set; }
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
    /// <summary>
    /// Members inherited from TrxLicenseViewModel travel with this object alongside the
    /// aircraft-specific fields below.
    /// </summary>
    public class PPPAircraftRegisterFormViewModel : TrxLicenseViewModel
    {
        /// <summary>
        /// None of these nested objects or lists is created in this class. Each stays null until a
        /// caller assigns it, so code that loops over the lists must check for null first.
        /// </summary>
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        public FasiliesRegisterFormViewModel fasilitiesregister { get; set; }
        public PurposeProcurementViewModel PurposeProcurementViewModel { get; set; }
        public TotalCrewsRegisterFormViewModel TotalCrewViewModel { get; set; }
        public List<ListOfPilotPersonnel> ListOfPilotPersonnel { get; set; }
        public MstOrganizationViewModel MstOrganizationViewModel { get; set; }
        public MstSafetyAspectForm MstSafetyAspectForm { get; set; }
        public BasicAircraft BasicAircraft { get; set; }
        public List<ListOfEnginering> ListOfEngineering { get; set; }
        public List<ListOfFlight> ListOfFlight { get; set; }
        public List<ListOfFOO> ListOfFoo { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<AircraftUtilizationViewModel> AircraftUtilizationViewModel { get; set; }
        public List<AircraftUtilizationCrewViewModel> AircraftUtilizationCrewViewModel { get; set; }
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        public string applicant_name { get; set; }
        public string applicant_address { get; set; }
        public string applicant_reference { get; set; }
        public Nullable<System.DateTime> applicant_date { get; set; }
        /// <summary>
        /// These counts are non-nullable ints, so an unset value reads as 0 and cannot be told
        /// apart from an entered zero.
        /// </summary>
        public int applicant_number_aircraft { get; set; }
        public int applicant_total_aircraft { get; set; }
        [Display(Name="Name")]
        public string aircraft_name { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// The form label comes from this attribute, so id_aircraft_model is shown to users as
        /// "Aircraft Serial Number".
        /// </summary>
        [Display(Name="Aircraft Serial Number")]
        public string id_aircraft_model { get; set; }
        public RegisterApplicantData RegisterApplicantData { get; set; }
        public aircraft_type Aircraft_type { get; set; }
        public aircraft_data Aircraft_data { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
    /// <summary>
    /// This class holds references only and creates neither member, so both start as null.
    /// </summary>
    public class TotalCrewsRegisterFormViewModel
    {
        public TotalCrews TotalCrews { get; set; }
        public UtilizationCrew UtilizationCrew { get; set; }

    }
    public class TotalCrews
    {
        /// <summary>
        /// As in the row classes above, is_history starts as false.
        /// </summary>
        public TotalCrews()
        {
            is_history=false;
        }

        /// <summary>
        /// Each total_* count is a non-nullable int that defaults to 0. Its matching desc_* string
        /// holds free text for that crew role.
        /// </summary>
        [Display(Name="Pilot")]
        public int total_pilot { get; set; }
        public string desc_pilot { get; set; }
        [Display(Name="Foo")]
        public int total_foo { get; set; }
        public string desc_foo { get; set; }
        [Display(Name="Technician")]
        public int total_technician { get; set; }
        public string desc_technician { get; set; }
        [Display(Name = "Flight Attendant")]
        public int total_flight_attendant { get; set; }
        public string desc_flight_attendant { get; set; }
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        [Display(Name = "Description")]
        public string description { get; set; }
    }
    /// <summary>
    /// The daily, weekly, monthly and yearly hour figures are separate floats. Nothing here
    /// computes one from another or checks that they agree, so each must be filled in on its own.
    /// </summary>
    public class UtilizationCrew
    {
        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        [Display(Name = "Dayly (Hour)")]
        public float daily { get; set; }
        [Display(Name = "weekly (Hour)")]
        public float weekly { get; set; }
        [Display(Name = "Monthly (Hour)")]
        public float monthly { get; set; }
        [Display(Name = "Yearly (Hour)")]
        public float yearly { get; set; }
    }
}
