/*
 * Carries one employee's move from an old organization to a new one between controller and views,
 * along with the last license and recruitment letter as raw bytes and a workflow status. Most
 * references come in pairs: an id field for binding and a matching name field for display. Data
 * annotations supply the labels, date formatting and validation used during MVC model binding.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MutationApplicant
    {
        public System.Guid id_trx_mutation { get; set; }
        /// <summary>
        /// Model validation fails when this is null or empty, so a post without an employee name
        /// leaves ModelState invalid.
        /// </summary>
        [Required()]
        [Display(Name = "Employee Name")]
        public string applicant_name { get; set; }
        public string id_applicant { get; set; }
        /// <summary>
        /// The old and new organization fields share the same labels, so a view showing both must
        /// tell them apart by layout.
        /// </summary>
        [Display(Name = "Organization Type")]
        public string old_id_org_type { get; set; }
        public string old_id_org_type_name { get; set; }
        [Display(Name = "Organization Name")]
        public string old_id_org { get; set; }
        public string old_id_org_name { get; set; }
        [Display(Name = "Organization Type")]
        public string new_id_org_type_name { get; set; }
        public string new_id_org_type { get; set; }
        [Display(Name = "Organization Name")]
        public string new_id_org_name { get; set; }
        public string new_id_org { get; set; }
        [Display(Name = "Last License Number")]
        public string last_license_number { get; set; }
        public string id_last_mst_license { get; set; }
        /// <summary>
        /// Not nullable, so an unbound value stays DateTime.MinValue; edit fields show it day
        /// first, then month, then a four-digit year.
        /// </summary>
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public System.DateTime actived_date { get; set; }
        [Display(Name = "Last License Document")]
        public byte[] last_license_doc { get; set; }
        [Display(Name = "Letter Of Recruitment")]
        public byte[] letter_recruitment { get; set; }
        public string id_wf_status { get; set; }
        [Display(Name = "Status")]
        public string id_wf_status_value { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Display(Name = "Created Date")]
        public System.DateTime? created_date { get; set; }
        /// <summary>
        /// Independent of created_date, so whoever fills the model must set both.
        /// </summary>
        public string created_date_string { get; set; }
        public string updated_by { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public System.DateTime? updated_date { get; set; }
    }
}
