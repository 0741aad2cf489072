/*
 * Carries the chosen two-factor provider name and the list of provider options offered for
 * selection.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.Web.Mvc;

namespace PELDAREN.ViewModels
{
    public class ConfigureTwoFactorViewModel
    {
        public string SelectedProvider { get; set; }

        public ICollection<SelectListItem> Providers { get; set; }
    }
}
