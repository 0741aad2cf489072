/*
 * Handles the POST of a revised license application. It first advances the workflow item saved
 * from the earlier revise page. Only if the workflow service reports success does it reopen the
 * license and copy the edited child rows onto their database records. The earlier view model comes
 * from TempData under "revise_data" and supplies the workflow serial number, the license id and
 * the ids used to find each child row. All edits go through one DbEntities context and are
 * committed by a single SaveChanges call.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using PELDAREN.Services;
using System.IO;
using System.Data.OleDb;
using System.Security.Claims;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Owin;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Net.Mail;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        /// <summary>
        /// Runs only after the custom authorization check and a valid anti-forgery token; the model
        /// carries the edited collections posted by the revise form.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(CTRFACApprovalViewModel model)
        {
            string ws = WorkflowStatus.INPROGRESS;
            // Starts as "0" so that only an explicit "1" from the workflow service lets the
            // database update run.
            string result = "0";
            // Holds the data as shown on the revise page; its workflow serial number and license
            // id drive the calls below, and its child lists are searched to locate each row being
            // edited.
            CTRFACApprovalViewModel oldData = TempData["revise_data"] as CTRFACApprovalViewModel;

            try
            {
                // Sends "Y" with the workflow serial number and the signed-in user name; the
                // returned string is compared with "1" below.
                result = ServiceInterface.DoActionWorkflow("Y", oldData.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                // An exception from the workflow call ends the request before any database work
                // starts.
                return RedirectToAction("InternalError", "Error");
            }

            // Only a "1" result reopens the license and saves the posted edits.
            if (result == "1")
            {
                using (DbEntities dbContext = new DbEntities())
                {
                    // The license is looked up by the id from the earlier data, not from the
                    // posted form, then set back to in-progress and stamped with the current user
                    // and time.
                    t_trx_license trx_license = dbContext.t_trx_license.Where(x => x.id_trx_license == oldData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                    trx_license.updated_by = User.Identity.Name;
                    trx_license.updated_date = DateTime.Now;

                    // Each posted type rating is matched to the earlier row with the same id, and
                    // that earlier id selects the entity to overwrite; rows are only changed here,
                    // never added or removed.
                    foreach (TrxLicAircraftTypeRatingViewModel item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                       var oldData1 = oldData.TrxLicAircraftTypeRatingViewModel.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();

                       t_trx_lic_aircraft_type_rating trx_new = dbContext.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == oldData1.id_trx_type_rating).FirstOrDefault();
                       trx_new.id_trx_type_rating = item.id_trx_type_rating;
                       trx_new.id_type_rating = item.id_type_rating;
                       trx_new.type_rating_name = item.type_rating_name;
                       trx_new.issued_date = item.issued_date;
                       trx_new.updated_by = User.Identity.Name;
                       trx_new.updated_date = DateTime.Now;

                    }

                    // Same match-and-overwrite pattern; the entity column is spelled id_ratting
                    // and receives the model's id_rating.
                    foreach (TrxLicCompetencyCheckViewModel item in model.TrxLicCompetencyCheckViewModel)
                    {
                        var oldData2 = oldData.TrxLicCompetencyCheckViewModel.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                        t_trx_lic_competency_check trx_new = dbContext.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == oldData2.id_trx_lic_competency_check).FirstOrDefault();
                        trx_new.id_ratting = item.id_rating;
                        trx_new.rating = item.rating;
                        trx_new.checked_date = item.checked_date;
                        trx_new.expired_date = item.expired_date;
                        trx_new.updated_by = User.Identity.Name;
                        trx_new.updated_date = DateTime.Now;
                    }

                    // These first three collections are iterated directly, while the next three
                    // are skipped when the form posted none of them.
                    foreach (TrxLicRecurrentTypeOfAircraftViewModel item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        var oldData3 = oldData.TrxLicRecurrentTypeOfAircraftViewModel.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                        t_trx_lic_recurrent_type_of_aircraft trx_new = dbContext.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == oldData3.id_trx_recurrent_type).FirstOrDefault();
                        trx_new.rating = item.rating;
                        trx_new.id_rating = item.id_rating;
                        trx_new.checked_date = item.checked_date;
                        trx_new.expired_date = item.expired_date;
                        trx_new.updated_by = User.Identity.Name;
                        trx_new.updated_date = DateTime.Now;
                    }
                    // Aviation security, dangerous goods and crew resource management rows only
                    // take new recurrent and expiry dates plus the audit stamp.
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        foreach (TrxLicAviationSecurityViewModel item in model.TrxLicAviationSecurityViewModel)
                        {
                            var oldData4 = oldData.TrxLicAviationSecurityViewModel.Where(x => x.id_trx_aviation_security == item.id_trx_aviation_security).FirstOrDefault();
                            t_trx_lic_aviation_security trx_new = dbContext.t_trx_lic_aviation_security.Where(x => x.id_trx_aviation_security == oldData4.id_trx_aviation_security).FirstOrDefault();
                            trx_new.recurrent_date = item.recurrent_date;
                            trx_new.expired_date = item.expired_date;
                            trx_new.updated_by = User.Identity.Name;
                            trx_new.updated_date = DateTime.Now;
                        }
                    }
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (TrxLicDangerousGoodsViewModel item in model.TrxLicDangerousGoodsViewModel)
                        {
                            var oldData5 = oldData.TrxLicDangerousGoodsViewModel.Where(x => x.id_trx_dangerous_goods == item.id_trx_dangerous_goods).FirstOrDefault();
                            t_trx_lic_dangerous_goods trx_new = dbContext.t_trx_lic_dangerous_goods.Where(x => x.id_trx_dangerous_goods == oldData5.id_trx_dangerous_goods).FirstOrDefault();
                            trx_new.recurrent_date = item.recurrent_date;
                            trx_new.expired_date = item.expired_date;
                            trx_new.updated_by = User.Identity.Name;
                            trx_new.updated_date = DateTime.Now;
                        }
                    }
                    if (model.TrxLicCrewResourceManagementViewModel != null)
                    {
                        foreach (TrxLicCrewResourceManagementViewModel item in model.TrxLicCrewResourceManagementViewModel)
                        {
                            var oldData6 = oldData.TrxLicCrewResourceManagementViewModel.Where(x => x.id_trx_crew_rsc_mgt == item.id_trx_crew_rsc_mgt).FirstOrDefault();
                            t_trx_lic_crew_resource_management trx_new = dbContext.t_trx_lic_crew_resource_management.Where(x => x.id_trx_crew_rsc_mgt == oldData6.id_trx_crew_rsc_mgt).FirstOrDefault();

                            trx_new.recurrent_date = item.recurrent_date;
                            trx_new.expired_date = item.expired_date;
                            trx_new.updated_by = User.Identity.Name;
                            trx_new.updated_date = DateTime.Now;
                        }
                    }
                    // i is the position in the posted document list and indexes both Request.Files
                    // and model.MstDocUploadViewModel, so the file inputs must follow the list
                    // order; for example the third document uses i = 2 and the key "[2].File".
                    int i = 0;
                    foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = oldData.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();

                        // Continues only when the earlier is_satisfied value is false, so
                        // documents already marked satisfied keep their stored file and audit
                        // fields.
                        if (!OldUploadedDocument.is_satisfied == true)
                        {
                            var file = Request.Files["[" + i + "].File"];

                            // When no file is posted for this slot, the stored file fields are left
                            // as they are.
                            if (file != null)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                // ReadBytes with ContentLength reads the whole upload into memory
                                // and stores it on the posted model entry at the same index.
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }
                            }

                            t_trx_uploaded_document trx_new = dbContext.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();

                            // The audit stamp is written for every unsatisfied document, even when
                            // no new file was sent.
                            trx_new.updated_by = User.Identity.Name;
                            trx_new.updated_date = DateTime.Now;

                            // A file input posted with zero length leaves the stored file
                            // untouched; only a non-empty upload replaces name and data, while
                            // extension and size are taken from the posted model rather than
                            // measured from the file.
                            if (file != null && file.ContentLength > 0)
                            {
                                trx_new.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                trx_new.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                trx_new.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                trx_new.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }

                        // Incremented for every document, including skipped ones, so the index
                        // stays aligned with the form's file keys.
                        i++;
                    }


                    string message = "";
                    try
                    {
                        // One SaveChanges call commits the status change and all row edits
                        // together. If it throws, nothing from this context is saved and the user
                        // is sent to the error page.
                        dbContext.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        message = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }

            }
            // Reached both after a successful save and when the workflow result was not "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
