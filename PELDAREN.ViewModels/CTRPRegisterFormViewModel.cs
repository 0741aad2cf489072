/*
 * Registration form model that extends TrxLicenseViewModel. It adds its own Id, the license type
 * and the current license number, and nests the applicant, documents, medical certificate and
 * lists of category, type, PPC and instrument ratings. The single rating strings are separate from
 * those lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CTRPRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }

        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }        
        /// <summary>
        /// Without a Display attribute, MVC label helpers fall back to the property name.
        /// </summary>
        public string CurrentLicenseNo { get; set; }                       

        //untuk view
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        [Display(Name = "Aircraft Category Rating")]
        public string aircraft_category_rating { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }

        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }

        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel{ get; set; }

        /// <summary>
        /// On a list, the Display name labels the whole collection, not each item.
        /// </summary>
        [Display(Name = "Instrument Rating")]
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        
                
        /// <summary>
        /// A string license reference held apart from Id and from the base class members.
        /// </summary>
        public string idtrxlicense { get; set; }
    }
}
