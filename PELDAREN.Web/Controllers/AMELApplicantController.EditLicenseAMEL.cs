/*
 * Loads an AMEL license renewal record by the two keys and shows it in an editable view, keeping a
 * copy in TempData for the next request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using Newtonsoft.Json;
using PELDAREN.Services;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        public async Task<ActionResult> EditLicenseAMEL(string p_sn, string p_id_trx_license)
        {
            var model = await GetLicenseAMELRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // TempData holds the model only until it is read in a later request.
            TempData["revise_data"] = model;
            // False lets the view render the record for editing.
            ViewBag.ReadOnly = false;
      
            return View(model);
        }
    }
}
