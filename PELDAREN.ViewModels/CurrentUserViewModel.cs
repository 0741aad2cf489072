/*
 * Holds the signed-in user's identity, organisation, role, approval group and agency as plain
 * settable properties with no logic; the only flags are is_sa and is_active.
 */
namespace PELDAREN.ViewModels
{
    using System;

    using System.ComponentModel.DataAnnotations; 

    /// <summary>
    /// Summary of the signed-in user's organisation, role and approval group; ids are strings here.
    /// </summary>
    public class CurrentUserViewModel
    { 
        [Display(Name = "ID")]
        public string Id { get; set; }

        public string FullName { get; set; }

        [Display(Name = "Org Type")]
        public string id_org_type { get; set; }

        [Display(Name = "Organization")]
        public string id_org { get; set; }

        [Display(Name = "Role")]
        public string id_role { get; set; }

        [Display(Name = "Group Approval")]
        public string id_group_approval { get; set; }

        public string group_code { get; set; }

        [Display(Name = "Is Sa")]
        public bool is_sa { get; set; }
        /// <summary>
        /// The properties from here down have no Display attribute, so MVC labels them with the
        /// property name itself, for example "agencyCode".
        /// </summary>
        public string id_user { get; set; }
        public string id_user_group { get; set; }
        public string id_org_desc { get; set; }
        public string agency { get; set; }
        public string agencyCode { get; set; }
        public bool is_active { get; set; }
    }   
}
