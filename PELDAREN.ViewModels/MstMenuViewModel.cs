/*
 * Describes one menu entry for forms and navigation. Data annotations supply labels and input
 * rules, and ChildMenu lets entries nest into a tree linked by parent_id. Nothing in the class
 * builds that tree, so callers fill ChildMenu themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstMenuViewModel
    {
        [Display(Name = "ID")]
        [Key]
        public string id_menu { get; set; }
        
        [Display(Name = "Menu Type")]
        public string menu_type { get; set; }
        
        /// <summary>
        /// ^\S*$ accepts only strings with no whitespace, so "Home" passes and "My Home" fails; an
        /// empty or null name also passes this check.
        /// </summary>
        [Display(Name = "Menu Name")]
        [RegularExpression("^\\S*$", ErrorMessage = "No white space allowed")]
        public string menu_name { get; set; }

        [Display(Name = "Menu Title")]
        public string menu_title { get; set; }
        
        [Display(Name = "Menu Icon")]
        public string menu_icon { get; set; }
        
        [Display(Name = "Menu Action")]
        public string menu_action { get; set; }
        
        [Display(Name = "Menu Controller")]
        public string menu_controller { get; set; }
        
        [Display(Name = "Menu Params")]
        public string menu_params { get; set; }
        
        /// <summary>
        /// byte? limits ordering values to 0 through 255.
        /// </summary>
        [Display(Name = "Menu Order")]
        public byte? menu_order { get; set; }
        public int? count_notification { get; set; }

        [Display(Name = "Parent Menu")]
        public Guid? parent_id { get; set; }

        [Display(Name = "Is Super Admin?")]
        public bool is_sa { get; set; }

        [Display(Name = "Is Active")]
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
        /// <summary>
        /// Null unless a caller fills it; each child is itself a MstMenuViewModel, so nesting can
        /// go to any depth.
        /// </summary>
        public List<MstMenuViewModel> ChildMenu { get; set; }
    }
}
