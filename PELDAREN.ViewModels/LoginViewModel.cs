using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Only UserName and Password are validated. Id, AppGroupCode, Email and EmailConfirmed carry
    /// no attributes.
    /// </summary>
    public class LoginViewModel
    {
        public Guid Id { get; set; }

        [Required]
        [Display(Name = "Username")]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        [Display(Name = "Remember me?")]
        public bool RememberMe { get; set; }

        public string AppGroupCode { get; set; }

        public string Email { get; set; }

        public bool EmailConfirmed { get; set; }
    }
}
