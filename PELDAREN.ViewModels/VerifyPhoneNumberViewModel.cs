/*
 * Form model for confirming a phone number; both the code and a phone-formatted number must be
 * present.
 */
using PELDAREN.Models;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class VerifyPhoneNumberViewModel
    {
        [Required]
        [Display(Name = "Code")]
        public string Code { get; set; }

        [Required]
        [Phone]
        [Display(Name = "Phone Number")]
        public string PhoneNumber { get; set; }
    }
}
