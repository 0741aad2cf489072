/*
 * Two form models for aircraft applications share one block of aircraft, operator and
 * representative fields, each labelled through Display attributes. They extend different bases:
 * the first derives from TrxAircraftViewModel and the second from TrxLicenseViewModel. Both also
 * carry an organization and a list of uploaded documents. Nothing here sets a default or runs any
 * logic, so collections and nested models are null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class PPRVSMsaAircraftViewModel : TrxAircraftViewModel
    {
        /// <summary>
        /// Besides inheriting from TrxAircraftViewModel, the class holds a separate
        /// TrxAircraftViewModel instance, so the inherited members and this property can carry
        /// different values independently.
        /// </summary>
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        public MstOrganizationViewModel Organization { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        [Display(Name = "Registration Mark")]
        public string registration_marks { get; set; }
        [Display(Name = "Operator")]
        public string operator_aircraft { get; set; }
        [Display(Name = "Operator Address")]
        public string operator_address { get; set; }
        [Display(Name = "Vertical Separation Minumin")]
        public string vartical_separation_min_ft { get; set; }
        [Display(Name = "Vertical Separation Minumum")]
        public string vartical_separation_min_m { get; set; }
        [Display(Name = "Represenative Name")]
        public string represenative_name { get; set; }
        [Display(Name = "Represenative Hp")]
        public string represenative_hp { get; set; }
        [Display(Name = "Email")]
        [DataType(DataType.EmailAddress, ErrorMessage = "E-Mail is not valid")]
        public string email { get; set; }
        [Display(Name = "Identity Card")]
        public string identity_card { get; set; }

        /// <summary>
        /// These are plain identifier strings with no Display label.
        /// </summary>
        public string id_aircraft_org { get; set; }
        public string id_sop_type { get; set; }
    }
    //PPRVSMAircarftViewModel
    public class PPRVSMAircarftViewModel : TrxLicenseViewModel
    {
        public MstOrganizationViewModel Organization { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        /// <summary>
        /// Unlike the class above, this one carries identifier strings for the aircraft record, its
        /// certificate and its model alongside the shared fields.
        /// </summary>
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        [Display(Name = "Registration Name")]
        public string registration_number { get; set; }
        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        [Display(Name = "Registration Mark")]
        public string registration_marks { get; set; }
        public string id_aircraft_model { get; set; }
        [Display(Name = "Serial Number")]
        public string serial_number { get; set; }
        [Display(Name = "Operator")]
        public string operator_aircraft { get; set; }
        [Display(Name = "Operator Address")]
        public string operator_address { get; set; }
        [Display(Name = "Vertical Separation Minumin")]
        public string vartical_separation_min_ft { get; set; }
        [Display(Name = "Vertical Separation Minumum")]        
        public string vartical_separation_min_m { get; set; }
        [Display(Name = "Represenative Name")]
        public string represenative_name { get; set; }
        [Display(Name = "Represenative Hp")]
        public string represenative_hp { get; set; }
        [Display(Name = "Email")]
        [DataType(DataType.EmailAddress, ErrorMessage = "E-Mail is not valid")]
        public string email { get; set; }
        [Display(Name = "Identity Card")]
        public string identity_card { get; set; }
    }
}
