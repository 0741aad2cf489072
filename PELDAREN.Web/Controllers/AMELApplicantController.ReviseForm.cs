/*
 * Loads the AMEL license detail matching p_sn and p_id_trx_license, stores it in TempData, and
 * renders the view with ViewBag.ReadOnly set to false.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Data.SqlClient;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        public async Task<ActionResult> Revise(string p_sn, string p_id_trx_license)
        {
            var model = await GetLicenseAMELDetailBySnAndId(p_sn, p_id_trx_license);
            // TempData carries the model past this response so a later request can read it; it is
            // discarded after being read unless kept.
            TempData["revise_data"] = model;
            ViewBag.ReadOnly = false;
            return View(model);
        }
    }
}
