/*
 * Carries the fields of a register form on top of TrxLicenseViewModel: applicant, aircraft,
 * ownership and license details, two pairs of aircraft counts, a document-upload list and seller,
 * buyer and signer entries. All members are plain properties with no logic. Strings and dates
 * arrive as null and counts as 0 when a form leaves them out, and nothing here rejects those
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PerpanjanganSPPURegisterFormViewModel : TrxLicenseViewModel
    {
        /// <summary>
        /// Keys to related records are kept as strings and have no Display attribute.
        /// </summary>
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        public string applicant_name { get; set; }
        public string applicant_address { get; set; }
        public string applicant_reference { get; set; }
        public DateTime? applicant_date { get; set; }
        /// <summary>
        /// The two counts are non-nullable ints, so an empty field binds as 0 rather than null.
        /// </summary>
        public int applicant_number_aircraft { get; set; }
        public int applicant_total_aircraft { get; set; }

        /// <summary>
        /// id_manufacturer and id_aircraft_model store identifiers rather than names.
        /// </summary>
        public string id_manufacturer { get; set; } //id manufacturer
        [Display(Name = "Name")]
        public string aircraft_name { get; set; }
        public string Address { get; set; }
        public string id_aircraft_model { get; set; }//id model
        public string serial_number { get; set; }
        public string condition { get; set; }
        /// <summary>
        /// Holds a full four-digit year such as 2015.
        /// </summary>
        public int? year_of_production { get; set; }
        /// <summary>
        /// Previous and requested marks are separate strings; nothing here compares or copies one
        /// into the other.
        /// </summary>
        public string previous_nationality_reg_mark { get; set; }
        public string request_nationality_reg_mark { get; set; }
        public string payment_method { get; set; }
        public string owner_name { get; set; }
        public string owner_address { get; set; }
        public string evidence_of_ownership { get; set; }
        /// <summary>
        /// Nullable DateTime here, whereas the other register form keeps date_of_ownership as a
        /// string.
        /// </summary>
        public DateTime? date_of_ownership { get; set; }

        public string registration_number { get; set; }
        public string license_number { get; set; }
        public string license_notes { get; set; }
        public string Reference { get; set; }
        public DateTime? Date { get; set; }
        [Display(Name = "Number of Aircraft")]
        public int NoAircraft { get; set; }
        [Display(Name = "of the total Aircraft")]
        public int TotalNoAircraft { get; set; }

        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        private List<MstDocUploadViewModel> mstDocUploadViewModel;
        public List<MstDocUploadViewModel> MstDocUploadViewModel
        {
            get { return mstDocUploadViewModel; }
            set { mstDocUploadViewModel = value; }
        }

        [Display(Name = "Model")]
        public bool ModelAircraft { get; set; }

        [Display(Name = "Term of Possesion")]
        public bool TermOfPossesion { get; set; }

        [Display(Name = "Reference (Agreement)")]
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

        /// <summary>
        /// Date1, Name1 and Tittle have no labels, so label helpers show the property names.
        /// </summary>
        public DateTime? Date1 { get; set; }
        public string Name1 { get; set; }
        public string Tittle { get; set; }
    }
}
