/*
 * Holds the fields of an aircraft registration form as one flat object, adding applicant,
 * aircraft, ownership, seller and buyer values to those inherited from TrxLicenseViewModel. The
 * Display names give the label text that MVC label helpers show for each property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PSPPURegisterFormViewModel : TrxLicenseViewModel
    {
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        public string applicant_name { get; set; }
        public string applicant_address { get; set; }
        public string applicant_reference { get; set; }
        public DateTime? applicant_date { get; set; }
        /// <summary>
        /// Non-nullable, so an unset count reads as 0 rather than null; the same holds for
        /// applicant_total_aircraft, NoAircraft and TotalNoAircraft.
        /// </summary>
        public int applicant_number_aircraft { get; set; }
        public int applicant_total_aircraft { get; set; }
        public string id_manufacturer { get; set; }
        /// <summary>
        /// Several properties here share the label Name (aircraft_name, owner_name, NameSeller,
        /// NameBuyer), so a view must give its own context to tell them apart.
        /// </summary>
        [Display(Name = "Name")]
        public string aircraft_name { get; set; }
        public string Address { get; set; }
        public string id_aircraft_model { get; set; }
        [Display(Name = "Serial Number")]
        public string serial_number { get; set; }
        public string condition { get; set; }
        /// <summary>
        /// Holds a full four-digit year such as 1998.
        /// </summary>
        public int? year_of_production { get; set; }
        [Display(Name = "Nationality and Registration Mark")]
        public string NnRM { get; set; }
        /// <summary>
        /// Kept as free text, so any string binds and no date check applies; the renewal model
        /// holds the same validity values as DateTime?.
        /// </summary>
        [Display(Name = "Validity C of R (date)")]
        public string VCR { get; set; }
        [Display(Name = "Validity C of A (date)")]
        public string VCA { get; set; }
        [Display(Name = "Manufacturer and Model")]
        public string MaM { get; set; }
        /// <summary>
        /// The label text is used exactly as written, including the trailing space; a second
        /// boolean, ModelAircraft, carries the label Model without it.
        /// </summary>
        [Display(Name = "Model ")]
        public bool Model { get; set; }
        [Display(Name = "Term of Ownership")]
        public string TermOfOwnership { get; set; }
        [Display(Name = "Reason for Renewal")]
        public string reason { get; set; }
        [Display(Name = "Custom Clearance")]
        public string customClearance { get; set; }
        public string previous_nationality_reg_mark { get; set; }
        public string request_nationality_reg_mark { get; set; }
        public string payment_method { get; set; }
        [Display(Name = "Name")]
        public string owner_name { get; set; }
        [Display(Name = "Address ")]
        public string owner_address { get; set; }
        [Display(Name = "Evidence of Ownership ")]
        public string evidence_of_ownership { get; set; }
        [Display(Name = "Date ")]
        public DateTime? date_of_ownership { get; set; }
        [Display(Name = "Registration Number")]
        public string registration_number { get; set; }
        public string license_number { get; set; }
        public string license_notes { get; set; }
        public string Reference { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// Separate from applicant_number_aircraft and applicant_total_aircraft; nothing in this
        /// class copies values between the two pairs.
        /// </summary>
        [Display(Name = "Number of Aircraft")]
        public int NoAircraft { get; set; }
        [Display(Name = "of the total Aircraft")]
        public int TotalNoAircraft { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned and must be checked or set before it is
        /// enumerated.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        [Display(Name = "Model")]
        public bool ModelAircraft { get; set; }

        /// <summary>
        /// A yes/no flag here, whereas TermOfOwnership above is free text.
        /// </summary>
        [Display(Name = "Term of Possesion")]
        public bool TermOfPossesion { get; set; }

        [Display(Name = "Evidence of Agreement")]
        public string Reference1 { get; set; }

        [Display(Name = "Name")]
        public string NameSeller { get; set; }
        [Display(Name = "Address")]
        public string AddressSeller { get; set; }

        [Display(Name = "Name")]
        public string NameBuyer { get; set; }
        [Display(Name = "Address")]
        public string AddressBuyer { get; set; }

        [Display(Name = "Made In")]
        public string MadeIn { get; set; }
        public DateTime? Date1 { get; set; }
        public string Name1 { get; set; }
        public string Tittle { get; set; }
    }
}
