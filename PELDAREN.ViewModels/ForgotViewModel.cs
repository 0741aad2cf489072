/*
 * Holds a single required Email value, shown with the label Email.
 */
namespace PELDAREN.ViewModels
{
    using System.ComponentModel.DataAnnotations;

    public class ForgotViewModel
    {
        [Display(Name = "Email")]
        [Required]
        public string Email { get; set; }
    }
}
