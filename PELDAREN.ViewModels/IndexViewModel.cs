/*
 * Snapshot of an account's security settings for display: whether it has a password, its external
 * logins, its phone number, and its two-factor and remembered-browser flags.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using Microsoft.AspNet.Identity;

namespace PELDAREN.ViewModels
{
    public class IndexViewModel
    {
        public bool HasPassword { get; set; }
        public IList<UserLoginInfo> Logins { get; set; }
        public string PhoneNumber { get; set; }
        public bool TwoFactor { get; set; }
        public bool BrowserRemembered { get; set; }
    }
}
