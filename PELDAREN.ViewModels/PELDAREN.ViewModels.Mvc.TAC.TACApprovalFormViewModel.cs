/*
 * Gathers what one TAC approval form shows and posts back. It holds the record key and notes, the
 * SOP type and workflow activity, the applicant's identity fields, and nested license, history,
 * TAC, workflow, upload and document view models. ListOfValidFor carries ready-made SelectListItem
 * entries for a drop-down. The DisplayName attributes give the labels that MVC label helpers
 * render.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TACApprovalFormViewModel
    {
        /// <summary>
        /// Key marks Id as the entity key for DataAnnotations-aware tooling; it adds no validation
        /// of its own.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string id_sop_type_value { get; set; }
        public string wf_activity_name { get; set; }
        /// <summary>
        /// preview is a plain bool, so it stays false unless the request or the controller sets it.
        /// </summary>
        public bool preview { get; set; }

        [DisplayName("Staff Name")]
        public string staff_name { get; set; }

        [DisplayName("Position")]
        public string position { get; set; }

        [DisplayName("Nama")]
        public string nama { get; set; }

        [DisplayName("No.KTP/Password")]
        public string no_ktp_or_passsword { get; set; }

        [DisplayName("Address")]
        public string address { get; set; }

        [DisplayName("Company Name")]
        public string company_name { get; set; }

        [DisplayName("SEX")]
        public string sex { get; set; }

        [DisplayName("Lisence Type")]
        public string lisence_type { get; set; }

        [DisplayName("Reissuance Sequal")]
        public string reissuance_sequal { get; set; }

        public TrxLicenseHisViewModel TrxLicenseHisViewModel { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicTacViewModel TrxLicTacViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public IEnumerable<SelectListItem> ListOfValidFor { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
