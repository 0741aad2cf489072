/*
 * Splits a renewal form into five section classes for applicant, aircraft, ownership, possession
 * and certification data, which PSPPURenewalViewModel composes. A field is reached through its
 * section, such as AircraftInf.NaRM, so each section object must exist before its fields can be
 * read or set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PSPPURenewalViewModel
    {

        //Untuk viewModel
        public RenewalApplicationInformation AppInf { get; set; }
        /// <summary>
        /// Like AppInf, each section reference has no initializer and is null until created, so
        /// reading AircraftInf.NaRM on a fresh instance throws NullReferenceException.
        /// </summary>
        public RenewalAircraftInformation AircraftInf { get; set; }
        public RenewalAOI AOI { get; set; }
        public RenewalToP ToP { get; set; }
        public RenewalCertification Certification { get; set; }

    }

    public class RenewalApplicationInformation
    {      
        //Application Information

        public string Name { get; set; }
        public string Address { get; set; }
    }

    public class RenewalAircraftInformation
    {
        //Aircraft Information
        [Display(Name = "Nationality and Registration Mark")]
        
        public string NaRM { get; set; }
        [Display(Name = "Registration Number")]
       
        public string RegisNumb { get; set; }
        /// <summary>
        /// The validity dates are DateTime? here, so they stay null when absent and only parseable
        /// dates bind, unlike the string fields VCR and VCA of the register form.
        /// </summary>
        [Display(Name = "Validity C of R (date)")]
      

        public DateTime? ValCaR { get; set; }
        [Display(Name = "Validity C of A (date)")]
        

        public DateTime? ValCaA { get; set; }
        [Display(Name = "Manufacture and Model")]
        
        public string ManuAndModel { get; set; }
        [Display(Name = "Serial Number")]
        

        public string SerialNumber { get; set; }

        /// <summary>
        /// Has no Display attribute, so label helpers fall back to the property name Model.
        /// </summary>
        public string Model { get; set; }
        [Display(Name = "Number and Validity of Insurance")]
        

        public string NaVofInsurance { get; set; }
    }

    public class RenewalAOI
    {
        //Aircraft Ownership Information

        [Display(Name = "Term of Ownership")]
        

        public string TermOfOwnership { get; set; }
        [Display(Name = "Name of Owner")]
        

        public string NameOfOwnership { get; set; }

        public string Address { get; set; }
        [Display(Name = "Evidence of ownership)")]
        

        public string EviOfOwnership { get; set; }
        /// <summary>
        /// Nullable date of the ownership record; null when not supplied.
        /// </summary>
        [Display(Name = "Manufacture and Model")]
        
        public DateTime? Date { get; set; }
    }

    public class RenewalToP
    {
        //TERM OF POSSESION

        [Display(Name = "Term of Possesion")]
       
        public bool TermOfPossesion { get; set; }
        [Display(Name = "Evidence of Agreement")]
        

        public string EviOfAgreement { get; set; }

        /// <summary>
        /// Seller and buyer both carry the labels Name and Address, so the surrounding view must
        /// distinguish them.
        /// </summary>
        [Display(Name = "Name")]
        
        public string NameSeller { get; set; }
        [Display(Name = "Address")]
        

        public string AddressSeller { get; set; }

        [Display(Name = "Name")]
        
        public string NameBuyer { get; set; }
        [Display(Name = "Address")]
        

        public string AddressBuyer { get; set; }

    }

    public class RenewalCertification
    {
        //Certification
        [Display(Name = "Reason for Renewal")]
       
        public string ReasonForRenewal { get; set; }

        /// <summary>
        /// UploadReference and UploadDatanOwnership are plain strings; this class holds text only,
        /// no file content.
        /// </summary>
        public string UploadReference { get; set; }

        public string UploadDatanOwnership { get; set; }
        [Display(Name = "Custom Clearence")]
        

        public string CustomClearence { get; set; }
    }
}
