/*
 * Serves an organization registration form. The GET action builds a view model seeded with one
 * blank authorized person and one blank following employee. The POST action, when the posted model
 * validates, adds a t_trx_organization row and saves it, and reports any save exception as a
 * form-level error. Both actions fall under the class-level CustomAuthorize attribute and both
 * redisplay the form.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;


namespace PELDAREN.Web.Controllers.Organization
{
    [CustomAuthorize]
    public class PSODPAOrganizationController : Controller
    {
        // GET: PSODPAOrganization
        public ActionResult Register()
        {
            PSODPAOrganizationViewModel model = new PSODPAOrganizationViewModel();
            // Each list starts with one entry flagged is_history false, so the form renders one
            // input row per section.
            model.AuthorizedPerson = new List<AuthorizedPerson>();
            model.AuthorizedPerson.Add(new AuthorizedPerson { is_history = false });
            model.FollowingEmployees = new List<FollowingEmployees>();
            model.FollowingEmployees.Add(new FollowingEmployees { is_history = false });
            return View(model);
        }

        [HttpPost]
        public ActionResult Register(PSODPAOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    var transOrg = new t_trx_organization() { };
                    db.t_trx_organization.Add(transOrg);
                    string responseMsg = null;
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        responseMsg = e.Message;
                        ModelState.AddModelError(string.Empty, responseMsg);
                    }
                }

            }
            return View(model);
        }
    }
}
