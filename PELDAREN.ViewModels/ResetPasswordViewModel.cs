/*
 * Holds reset form values; only Password and ConfirmPassword carry validation rules.
 */
namespace PELDAREN.ViewModels
{
    using System.ComponentModel.DataAnnotations;

    public class ResetPasswordViewModel
    {
        public string Id { get; set; }

        /// <summary>
        /// In the message {0} becomes the display name and {2} the minimum, giving 'The Password
        /// must be at least 6 characters long.'
        /// </summary>
        [Required]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        [DataType(DataType.Password)]
        [Display(Name = "Confirm password")]
        [Compare("Password", ErrorMessage = "The password and confirmation password do not match.")]
        public string ConfirmPassword { get; set; }

        public string Code { get; set; }
    }
}
