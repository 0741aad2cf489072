/*
 * Handles the posted technical approval form: it picks a workflow status and action code from
 * which button was pressed, then records an optional note and stamps that status on two technical
 * license rows. Approval also copies the applicant's radio telephone number, saves everything in
 * one call, then runs stored procedures that move the transaction into the master license data.
 * The user is sent to the Home index whether or not the model was valid.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        [HttpPost][AcceptVerbs(HttpVerbs.Post)][ValidateAntiForgeryToken]
        public ActionResult TechnicalApprovalAct01(MstApplicantTechnicalFormViewModel model)
        {
            // When the model is invalid nothing is read or changed, and the request still ends at
            // the redirect below.
            if (ModelState.IsValid)
            {
                // Only the presence of each field matters, not its value. If both are posted, the
                // first branch below wins; if neither is, the status and action code stay empty
                // strings and are written that way.
                bool submit = Request.Form["action_revise"] != null ? true : false;
                bool approve = Request.Form["action_submit"] != null ? true : false;

                string idTrxLicense = model.License.id_trx_license;

                string wfStatus = string.Empty;
                string actionName = string.Empty;

                using (var context = new DbEntities())
                {
                    if (submit)
                    {
                        wfStatus = WorkflowStatus.REVISED;
                        actionName = "R";
                    }
                    else if (approve)
                    {
                        wfStatus = WorkflowStatus.DELIVERED;
                        actionName = "Y";
                    }

                    // The note row is written only for non-empty notes and carries the same status
                    // and action code as the license update.
                    if (!String.IsNullOrEmpty(model.Notes))
                    {
                        context.t_trx_license_notes_technical.Add(
                            new t_trx_license_notes_technical
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idTrxLicense,
                                wf_sn = wfStatus,
                                action_name = actionName,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                    }

                    var license = context.t_trx_license_technical.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                    license.id_wf_status = wfStatus;
                    license.updated_by = User.Identity.Name;
                    license.updated_date = DateTime.Now;


                    // This is a second, related row whose license_no holds this transaction's id,
                    // so it gets the same status as the row matched by id.
                    var licenseNotes = context.t_trx_license_technical.Where(x => x.license_no == idTrxLicense).FirstOrDefault();
                    licenseNotes.id_wf_status = wfStatus;
                    licenseNotes.updated_by = User.Identity.Name;
                    licenseNotes.updated_date = DateTime.Now;

                    // The telephone number is copied only on approval; revision leaves the
                    // applicant row untouched.
                    if (approve)
                    {
                        var applicant = context.t_mst_applicant.Where(x => x.id_applicant == model.Applicant.id_applicant).FirstOrDefault();
                        applicant.radio_telephone_number = model.Applicant.radio_telephone_number;
                    }

                    try
                    {
                        // This single save commits the note, both status updates and the phone
                        // change together, before any stored procedure runs.
                        context.SaveChanges();

                        // "Y" is set only on the approve path, so these procedures never run for a
                        // revision.
                        if (actionName == "Y")
                        {
                            context.sp_set_trx_licensetechnical_to_trx_license(idTrxLicense);
                            context.sp_set_trx_to_mst_license(idTrxLicense);

                            // The related row is looked up again after the procedures, and its own
                            // id also goes through the master-license procedure.
                            t_trx_license_technical licenseTechnical = context.t_trx_license_technical.Where(x => x.license_no == idTrxLicense).FirstOrDefault();
                            if (licenseTechnical != null)
                            {
                                context.sp_set_trx_to_mst_license(licenseTechnical.id_trx_license);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }}
}
