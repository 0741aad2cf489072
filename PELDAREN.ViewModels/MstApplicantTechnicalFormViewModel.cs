/*
 * Gathers a license's technical details for one form: flat fields for the license numbers, flying
 * hours, radio number, aircraft category rating and WTI choice, plus the applicant, the license
 * records and lists of rating, check, certificate and note view models. Only Display attributes
 * are declared, so no field here is required or pattern-checked.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstApplicantTechnicalFormViewModel
    {
        [Display(Name = "License No")]
        public string LicenseNo { get; set; }

        [Display(Name = "New License No")]
        public string LicenseNoNew { get; set; }

        [Display(Name = "License Name")]
        public string LicenseId { get; set; }

        [Display(Name = "Total Flying Hours")]
        public Nullable<int> TotalFlyingHours { get; set; }

        public string WTILicenseTypeId { get; set; }
        public string WTIDocCategoryId { get; set; }

        [Display(Name = "Radio Telephone No.")]
        public string RadioPhoneNo { get; set; }

        /// <summary>
        /// AircraftCategoryRatingId and AircraftCategoryRating are separate properties, and only
        /// the second carries a display label.
        /// </summary>
        public string AircraftCategoryRatingId { get; set; }
        [Display(Name = "Aircraft Category Rating")]
        public string AircraftCategoryRating { get; set; }

        /// <summary>
        /// As a plain bool, IsWTI is false whenever no value is bound.
        /// </summary>
        [Display(Name = "Already WTI")]
        public bool IsWTI { get; set; }

        [Display(Name = "WTI Name")]
        public string WTISopTypeId { get; set; }

        [Display(Name="Upload Doc. Result")]
        public byte[] WTISopTypeDocFile { get; set; }
        public string Notes { get; set; }

        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicenseViewModel License { get; set; }
        public TrxLicenseViewModel WTILicense { get; set; }
        /// <summary>
        /// The lists have no initializers, so they stay null until assigned and callers must check
        /// them before iterating.
        /// </summary>
        public List<TrxLicAircraftCategoryRatingViewModel> LicAircraftCategoryRatings { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> LicAircraftTypeRatings { get; set; }
        public List<TrxLicEpcViewModel> LicEPCs { get; set; }
        public List<TrxLicInstrumentRatingViewModel> LicInstrumentRatings { get; set; }
        public List<TrxLicMedicalCertificateViewModel> LicMedicalCertificates { get; set; }
        public List<TrxLicPpcViewModel> PPCTypeRatings { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> LicRecurrentTypeOfAircrafts { get; set; }
        public List<TrxLicCompetencyCheckViewModel> LicCompetencyChecks { get; set; }
        public List<TrxLicenseNotesViewModel> LicNotes { get; set; }
        
    }

}
