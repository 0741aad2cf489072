/*
 * Registers a new organization transaction. The GET action prepares the form with the requested
 * SOP type, and the POST action turns the submitted values into a t_trx_organization row. A
 * successful save redirects to the home page, while a failed save or invalid input redisplays the
 * form with the posted model. Authorization is applied to each action rather than to the class.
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
    public class PSOPPOrganizationController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_sop_type)
        {
            PSORBOrganizationViewModel model = new PSORBOrganizationViewModel();
            model.AuthorizedPerson = new List<AuthorizedPerson>();
            model.AuthorizedPerson.Add(new AuthorizedPerson { is_history = false });
            model.FollowingEmployees = new List<FollowingEmployees>();
            model.FollowingEmployees.Add(new FollowingEmployees { is_history = false });
            model.TrxOrganizationViewModel = new TrxOrganizationViewModel();
            // The id_sop_type from the request is placed in the form's model so that the POST
            // receives it back through model binding.
            model.TrxOrganizationViewModel.id_sop_type = id_sop_type;
            ViewBag.Logs = true;
            return View(model);
        }

        [HttpPost]
        [CustomAuthorize]
        public ActionResult Register(PSORBOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A fresh GUID in its 36-character hyphenated text form, uppercased, becomes the
                // primary key, so the id is fixed before the save.
                var id_trx_org = Guid.NewGuid().ToString().ToUpper();
                using (var db = new DbEntities())
                {
                    var transOrg = new t_trx_organization()
                    {
                        id_trx_org = id_trx_org,
                        id_org_parent = model.TrxOrganizationViewModel.id_org_parent,
                        id_org_certificate = model.TrxOrganizationViewModel.id_org_certificate,
                        id_org_type = model.TrxOrganizationViewModel.id_org_type,
                        id_sop_type = model.TrxOrganizationViewModel.id_sop_type,
                        id_country = model.TrxOrganizationViewModel.id_country,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    db.t_trx_organization.Add(transOrg);
                    string responseMsg = "";
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        responseMsg = e.Message;
                        // The empty key attaches the exception message to the model as a whole
                        // rather than to one field. ViewBag.Logs is set again because ViewBag
                        // values do not carry over from the GET request.
                        ModelState.AddModelError("", responseMsg);
                        ViewBag.Logs = true;
                        return View(model);
                    }
                }

                // Redirecting after a successful save means a browser refresh does not post the
                // form again.
                return RedirectToAction("Index", "Home");
            }

            return View(model);
        }
    }
}
