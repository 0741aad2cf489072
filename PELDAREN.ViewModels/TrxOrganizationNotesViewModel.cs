/*
 * Carries one note against an organization transaction, with draft, active and history flags, a
 * log type, an issued date and audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationNotesViewModel
    {
        public string id_trx_org_notes { get; set; }
        public string id_trx_org { get; set; }
        public string wf_sn { get; set; }
        public string notes { get; set; }
        public Nullable<bool> is_draft { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// This value is shown with date and time to the second, while updated_date below shows the
        /// date only, though both are labelled From.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy HH:mm:ss}")]
        [Display(Name = "From")]
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        [Display(Name = "From")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> updated_date { get; set; }
        public string log_type { get; set; }
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }

        /// <summary>
        /// Sets is_history to false so that a new note starts as not historical instead of null,
        /// while is_draft and is_active stay null.
        /// </summary>
        public TrxOrganizationNotesViewModel()
        {
            is_history = false;
        }
    }
}
