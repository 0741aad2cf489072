/*
 * Holds a code-verification form's values; Provider and Code are required, while ReturnUrl and
 * RememberMe carry no validation.
 */
namespace PELDAREN.ViewModels
{
    using System.ComponentModel.DataAnnotations;

    public class VerifyCodeViewModel
    {
        [Required]
        public string Provider { get; set; }

        [Required]
        [Display(Name = "Code")]
        public string Code { get; set; }

        public string ReturnUrl { get; set; }

        [Display(Name = "Remember this browser?")]
        public bool RememberBrowser { get; set; }

        /// <summary>
        /// RememberMe has no Display label, unlike RememberBrowser.
        /// </summary>
        public bool RememberMe { get; set; }
    }
}
