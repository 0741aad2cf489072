/*
 * Describes a role for forms, with Id, role_name and Name required and labelled; role_name appears
 * as Code.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstRoleViewModel
    {
        [Display(Name = "ID")]
        [Required]
        public Guid Id { get; set; }

        [Required]
        [Display(Name = "Code")]
        public string role_name { get; set; }

        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; }

        [Display(Name = "Description")]
        public string description { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// These dates are non-nullable, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime updated_date { get; set; }
    }
}
