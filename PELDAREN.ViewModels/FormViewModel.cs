/*
 * Plain data classes that carry LOA license forms, approval screens, aircraft utilization limits
 * and aircraft records between controllers and views. Their only logic is one default set in two
 * constructors. Data annotations on the properties supply identity, labels and date rendering, and
 * the form classes inherit from or nest TrxLicenseViewModel to reuse the license fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Gathers what an approval screen uses: license, history, applicant, notes, workflow and
    /// uploads. No property is initialized, so the lists and nested objects stay null until a
    /// caller assigns them.
    /// </summary>
    public class LOAApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string id_sop_type_value { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxLicenseHisViewModel TrxLicenseHisViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }

    /// <summary>
    /// Inherits every license field and adds the applicant, uploads and previous license, so one
    /// posted form binds all of them together.
    /// </summary>
    public class LOARegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        /// <summary>
        /// Kept as a nested object, so its values bind under their own prefix and never overwrite
        /// the inherited fields of the form.
        /// </summary>
        public TrxLicenseViewModel LastTrxLicenseViewModel { get; set; }
    }

    /// <summary>
    /// Like the register form but with no Id of its own, and with a labelled loa_license_no.
    /// </summary>
    public class LOARenewalViewModel : TrxLicenseViewModel
    {
        [Display(Name = "LOA License No.")]
        public string loa_license_no { get; set; }
        public TrxLicenseViewModel LastTrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant{ get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }

    /// <summary>
    /// Matches AircraftUtilizationViewModel field for field except for the id name, so keeping the
    /// two aligned means editing both.
    /// </summary>
    public class AircraftUtilizationCrewViewModel
    {
        public string id_aircraftUtilizationCrew { get; set; }
        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        /// <summary>
        /// The hour fields are non-nullable int, so a post that omits them binds as 0 rather than
        /// null.
        /// </summary>
        [Display(Name = "Daily (Hour)")]
        public int daily { get; set; }
        [Display(Name = "Weekly (Hour)")]
        public int weekly { get; set; }
        [Display(Name = "Monthly (Hour)")]
        public int monthly { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode makes edit inputs use the same day-first text as display, so day 7
        /// of month 2 shows as 07/02 followed by the four-digit year.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? issued_date { get; set; }
        public bool? is_history { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }

        /// <summary>
        /// Only is_history gets a default; is_active and the audit fields start as null.
        /// </summary>
        public AircraftUtilizationCrewViewModel()
        {
            is_history = false;
        }
    }

    public class AircraftUtilizationViewModel
    {
        public string id_aircraftUtilization { get; set; }
        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        [Display(Name = "Daily (Hour)")]
        public int daily { get; set; }
        [Display(Name = "Weekly (Hour)")]
        public int weekly { get; set; }
        [Display(Name = "Monthly (Hour)")]
        public int monthly { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? issued_date { get; set; }
        public bool? is_history { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }

        public AircraftUtilizationViewModel()
        {
            is_history = false;
        }
    }

    public class MstAircraftTypeViewModel
    {
        public string id_mst_aircraft_type { get; set; }
        public string aircraft_type { get; set; }
        public string icao_code { get; set; }
        public string id_manufacturer { get; set; }
        public string description { get; set; }
        /// <summary>
        /// is_active is an int? here, unlike the bool? flags above, and the timestamp is
        /// creation_date rather than created_date, so mapping code cannot treat these classes
        /// alike.
        /// </summary>
        public int? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? creation_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
        public string aircraft_category { get; set; }
        public string pilot_foo_rating { get; set; }
        public string fa_rating { get; set; }
        public string ame_rating { get; set; }
        public string group_category { get; set; }
    }

    public class MstAircraftViewModel
    {
        [Key]
        [Display(Name = "ID Aircraft")]
        public string id_aircraft { get; set; }
        [Display(Name = "Organization Name")]
        public string organization_name { get; set; }
        [Display(Name = "Address")]
        public string address { get; set; }
        [Display(Name = "Postal Code")]
        public string postal_code { get; set; }
        [Display(Name = "Province")]
        public string province { get; set; }
        [Display(Name = "Telp")]
        public string telp { get; set; }
        [Display(Name = "Fax")]
        public string fax { get; set; }
        [Display(Name = "Web")]
        public string web { get; set; }
        [Display(Name = "Email")]
        public string email { get; set; }
        /// <summary>
        /// A plain string, so no date format or parsing from these annotations applies to it.
        /// </summary>
        [Display(Name = "Registration Date")]
        public string registration_date { get; set; }
    }
}
