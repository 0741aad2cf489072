/*
 * Holds one named parameter and its value with form validation; name and value are required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstParameterViewModel
    {
        [Display(Name = "Parameter Name")]
        [RegularExpression("^[^\\s\\,]*$", ErrorMessage = "Parameter Name Not Allowed Spaces")]
        [Required]
        public string id_parameter { get; set; }

        [Display(Name = "Parameter Value")]
        [Required]
        public string param_value { get; set; }
        
        [Display(Name = "Description")]
        public string param_description { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
