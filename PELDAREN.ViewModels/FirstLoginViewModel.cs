using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Sign-in form keyed by email. Period and SelectedRoleId carry no validation attributes, so
    /// they are optional.
    /// </summary>
    public class FirstLoginViewModel
    {
        [Required]
        [EmailAddress]
        [Display(Name = "Email")]
        public string Email { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        [Display(Name = "Remember me?")]
        public bool RememberMe { get; set; }

        public string Period { get; set; }

        public string SelectedRoleId { get; set; }
    }
}
