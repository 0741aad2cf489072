/*
 * Carries form data between a view and its handler with no logic of its own. It inherits
 * TrxAircraftViewModel and also holds a second TrxAircraftViewModel reference. It adds labelled
 * form fields, a document-upload list, seller and buyer details and a dated signer entry. Every
 * member is a plain settable property, so nothing is validated, converted or computed here, and
 * reference members stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PenggantianSPPURegisterFormViewModel: TrxAircraftViewModel
    {
        /// <summary>
        /// A second TrxAircraftViewModel kept apart from the inherited members: assigning it
        /// changes none of this object's inherited properties, and it is null until set.
        /// </summary>
        private TrxAircraftViewModel trxAircraftViewModel;
        public TrxAircraftViewModel TrxAircraftViewModel
        {
            get { return trxAircraftViewModel; }
            set { trxAircraftViewModel = value; }
        }
        [Display(Name = "Nationality and Registration Mark")]
        public string NnRM { get; set; }

        [Display(Name = "Validity C of R (date)")]
        public string VCR { get; set; }

        [Display(Name = "Validity C of A (date)")]
        public string VCA { get; set; }

        [Display(Name = "Manufacturer and Model")]
        public string MaM { get; set; }

        /// <summary>
        /// Unlike MaM, which holds text, Model is a bool flag and defaults to false when the form
        /// does not post it.
        /// </summary>
        [Display(Name = "Model ")]
        public bool Model { get; set; }

        [Display(Name = "Term of Ownership")]
        public string TermOfOwnership { get; set; }

        [Display(Name = "Reason for Renewal")]
        public string reason { get; set; }

        [Display(Name = "Custom Clearance")]
        public string customClearance { get; set; }

        /// <summary>
        /// Null until assigned, so a caller must set it before iterating or adding uploads.
        /// </summary>
        private List<MstDocUploadViewModel> mstDocUploadViewModel;
        public List<MstDocUploadViewModel> MstDocUploadViewModel
        {
            get { return mstDocUploadViewModel; }
            set { mstDocUploadViewModel = value; }
        }

        public string Address { get; set; }

        [Display(Name = "Term of Possesion")]
        public bool TermOfPossesion { get; set; }

        [Display(Name = "Evidence of Agreement")]
        public string Reference1 { get; set; }

        /// <summary>
        /// NameSeller and NameBuyer share the label "Name", and AddressSeller and AddressBuyer
        /// share "Address", so only the property names tell seller from buyer.
        /// </summary>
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
        /// Nullable so the form can be posted without a date; Name1 and Tittle have no Display
        /// attribute, so label helpers fall back to the property name.
        /// </summary>
        public DateTime? Date1 { get; set; }
        public string Name1 { get; set; }
        public string Tittle { get; set; }

        /// <summary>
        /// Identifier values are kept as strings with no labels, for passing keys through the form
        /// rather than for display.
        /// </summary>
        public string id_aircraft_org { get; set; }
        public string id_sop_type { get; set; }
        [Display(Name = "Serial Number")]
        public string serial_number { get; set; }
        [Display(Name = "Registration Number")]
        public string registration_number { get; set; }
        [Display(Name = "Aircraft Name")]
        public string aircraft_name { get; set; }
        [Display(Name = "Owner Name")]
        public string owner_name { get; set; }
        [Display(Name = "Owner Address")]
        public string owner_address { get; set; }
        [Display(Name = "Evidence of Ownership")]
        public string evidence_of_ownership { get; set; }
        /// <summary>
        /// Held as a string here, while the other register form keeps date_of_ownership as
        /// DateTime?, so copying between them needs a parse or format step.
        /// </summary>
        [Display(Name = "Date of Ownership")]
        public string date_of_ownership { get; set; }
    }
}
