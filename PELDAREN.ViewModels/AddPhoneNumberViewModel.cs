/*
 * Form model for adding a phone number; validation requires a non-empty, phone-formatted Number.
 */
using PELDAREN.Models;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class AddPhoneNumberViewModel
    {
        [Required]
        [Phone]
        [Display(Name = "Phone Number")]
        public string Number { get; set; }
    }
}
