/*
 * Form models for the ASP.NET Identity external-login and send-code screens: the email confirmed
 * after an external sign-in, a return URL, and a provider choice with its list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    //untuk identity ======================================
    public class ExternalLoginConfirmationViewModel
    {
        /// <summary>
        /// Required makes model validation fail when Email is missing or empty.
        /// </summary>
        [Display(Name = "Email")]
        [Required]
        public string Email { get; set; }
    }

	public class ExternalLoginListViewModel
    {
        public string ReturnUrl { get; set; }
    }

    public class SendCodeViewModel
    {
        public string SelectedProvider { get; set; }
        public ICollection<System.Web.Mvc.SelectListItem> Providers { get; set; }
        public string ReturnUrl { get; set; }
        public bool RememberMe { get; set; }
    }

   
}
