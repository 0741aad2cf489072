/*
 * Holds one note or log entry on a license, with activity name, wf_sn, note text, draft flag,
 * log_type and audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxLicenseNotesViewModel
    {
        public string id_trx_lic_notes { get; set; }
        public string id_trx_license { get; set; }
        public string activity_name { get; set; }
        public string wf_sn { get; set; }
        public string notes { get; set; }
        public bool? is_draft { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// created_date shows to the second on a 24-hour clock, so 14:05:09 on 3 March 2024 appears
        /// as 03/03/2024 14:05:09. The label "From" is also used on updated_date, which shows only
        /// the date. created_date_text is a separate field that this class does not fill.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "From")]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy HH:mm:ss}", ApplyFormatInEditMode = true)]
        public DateTime? created_date { get; set; }
        public string created_date_text { get; set; }
        public string updated_by { get; set; }
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [Display(Name = "From")]
        [DataType(DataType.DateTime)]
        public DateTime? updated_date { get; set; }
        public string log_type { get; set; }
    }
}
