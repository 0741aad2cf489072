/*
 * Extends TrxLicenseViewModel for an ATPL renewal form. It adds the ATPL number, a registration
 * date, PPC and acceptance fields, and lists of PPC, instrument rating, type rating, medical and
 * document entries. It carries data only, and its lists have no initializers, so they stay null
 * until set.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Renders registration_date as two-digit day, two-digit month, then a four-digit year.
    /// ApplyFormatInEditMode makes input fields use the same pattern, and the nullable type lets
    /// the field stay empty. Because the class inherits, the base license fields bind under their
    /// own names next to these members.
    /// </summary>
    public class ATPLRenewalViewModel : TrxLicenseViewModel
    {
        #region ATPL Register Form View Model

        /// <summary>
        /// Form ATPL
        /// Table: tLicAtpl
        /// </summary>

        [Display(Name = "ATPL No.")]
        public string atpl_license_no { get; set; }

        // APTLInformation
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? registration_date { get; set; }        
        // PPC
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        // Aircraft Category Rating
        [Display(Name = "Aricraft Cat Ratting")]
        public bool id_accept { get; set; }

        //1.Applicant
        public MstApplicantViewModel Applicant { get; set; }
        //2.TrxLicPPC
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        //3.TrxLicInstrumentRating
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        //4.TrxLicenseAircraftTypeRating
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        //5.TrxLicenseMedicalCertificate
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        //6.Certifying Staff DNF, DNT
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        #endregion ATPL Register Form View Model

    }


}
