/*
 * Carries one application letter for an organization transaction and phase. It holds an uploaded
 * file as raw bytes with its name, extension and size, the applicant's text answers and audit
 * fields. It also carries the list of management personnel rows shown with the letter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationAppLetterViewModel
    {
        public string id_trx_org_app_letter { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        /// <summary>
        /// Holds the file contents themselves, while file_name_AOC, file_extension_AOC and
        /// file_size_AOC describe the same upload as separate properties.
        /// </summary>
        public byte[] file_AOC { get; set; }
        [Display(Name = "Statement that the application as a formal application for an AOC")]
        public string file_name_AOC { get; set; }
        public string file_extension_AOC { get; set; }
        public Nullable<long> file_size_AOC { get; set; }
        [Display(Name = "Full and official name (legal/akte)")]
        public string official_name { get; set; }
        [Display(Name = "Mailing Address")]
        public string email_address { get; set; }
        [Display(Name = "Primary operating location (base)")]
        public string primary_operating_base { get; set; }
        [Display(Name = "The nature of the proposed operations")]
        public string nature_porposed_operation { get; set; }
        /// <summary>
        /// Kept as free text rather than a DateTime, so no date type or display format is attached
        /// to it.
        /// </summary>
        [Display(Name = "Desire date for operation to commence")]
        public string desire_date_for_operation { get; set; }
        /// <summary>
        /// These flags are nullable, so a view may find them unset as well as true or false.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }

        //Table Association
        //Table Management Person
        [Display(Name = "Management personnel names and titles")]
        public List<TrxOrganizationManagementViewModel> ListOfTrxOrganizationManagement { get; set; }
    }
}
