/*
 * Applies an applicant's revision of a license submission once a workflow action succeeds, and
 * builds and sends a notification email for a license. Revise takes the earlier approval data from
 * TempData under "revise_data" and asks the workflow service to act on its serial number. Only
 * when that call returns "1" does it load and edit the matching database rows, using the posted
 * model for the new values and the TempData copy for ids and satisfied flags. All edits are
 * written by one SaveChanges call at the end. SendEmail fills an email view model from the
 * license, lookups, app settings and a report URL, then passes it to the email data layer.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Web;
using PELDAREN.Models;
using PELDAREN.Helpers;
using Microsoft.Owin.Security;
using System.Security.Claims;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using PELDAREN.Services;
using SQL = PELDAREN.DAL;
using System.Configuration;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        #region Revise
        /// <summary>
        /// Needs a POST with a valid anti-forgery token and must pass the custom authorization
        /// filter. If TempData has no "revise_data" entry, the workflow call below throws inside
        /// its try, and the user is sent to the error page before any row is touched.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Revise(CTRFOOApprovalViewModel model)
        {
            string message = WorkflowStatus.INPROGRESS;
            // Starts as "0", so any reply other than "1" skips every database step and falls
            // through to the Home redirect.
            string isSuccess = "0";
            // Reading TempData marks the entry for removal after this request, so the stored copy
            // serves a single post.
            var result = TempData["revise_data"] as CTRFOOApprovalViewModel;
            // Sends action "Y" for the workflow item numbered sn, on behalf of the signed-in user.
            // Any exception here returns the error page before a context is opened.
            try { isSuccess = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name); }
            catch (Exception e) { return RedirectToAction("InternalError", "Error"); }
            if (isSuccess == "1")
            {
                // Edits below are only tracked in this context. Nothing reaches the database
                // unless the SaveChanges call at the end is reached.
                using (var db = new DbEntities())
                {
                    //update t_trx_license
                    t_trx_license trxLic = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    // Puts the license back to the same in-progress status held in message.
                    trxLic.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxLic.updated_by = User.Identity.Name;
                    trxLic.updated_date = DateTime.Now;

                    //update aircraft type rating
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // Each posted row is matched by id to the stored copy, and the database
                        // row is then found by that copy's id. A posted id must therefore also be
                        // present in the TempData data.
                        var oldData = result.TrxLicAircraftTypeRatingViewModel.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();

                        t_trx_lic_aircraft_type_rating trxAircraft = db.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == oldData.id_trx_type_rating).FirstOrDefault();
                        // Writes back the same id value the row was just found by.
                        trxAircraft.id_trx_type_rating = item.id_trx_type_rating;
                        trxAircraft.id_type_rating = item.id_type_rating;
                        trxAircraft.type_rating_name = item.type_rating_name;
                        trxAircraft.issued_date = item.issued_date;
                        trxAircraft.updated_by = User.Identity.Name;
                        trxAircraft.updated_date = DateTime.Now;
                    }

                    //update competency check
                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        
                            var oldData = result.TrxLicCompetencyCheckViewModel.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();

                            t_trx_lic_competency_check trxCompetency = db.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == oldData.id_trx_lic_competency_check).FirstOrDefault();
                            // The posted id_rating value is stored in the column named id_ratting.
                            trxCompetency.id_ratting = item.id_rating;
                            trxCompetency.rating = item.rating;
                            trxCompetency.checked_date = item.checked_date;
                            trxCompetency.expired_date = item.expired_date;
                            trxCompetency.updated_by = User.Identity.Name;
                            trxCompetency.updated_date = DateTime.Now;
                        
                    }

                    //update recurrent type of aircraft
                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        var oldData = result.TrxLicRecurrentTypeOfAircraftViewModel.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();

                        t_trx_lic_recurrent_type_of_aircraft trxRecurrentTypeOfAircraft = db.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == oldData.id_trx_recurrent_type).FirstOrDefault();
                        trxRecurrentTypeOfAircraft.rating = item.rating;
                        trxRecurrentTypeOfAircraft.id_rating = item.id_rating;
                        trxRecurrentTypeOfAircraft.checked_date = item.checked_date;
                        trxRecurrentTypeOfAircraft.expired_date = item.expired_date;
                        trxRecurrentTypeOfAircraft.updated_by = User.Identity.Name;
                        trxRecurrentTypeOfAircraft.updated_date = DateTime.Now;
                    }

                    //update aviation security
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        foreach (var item in model.TrxLicAviationSecurityViewModel)
                        {
                            var oldData = result.TrxLicAviationSecurityViewModel.Where(x => x.id_trx_aviation_security == item.id_trx_aviation_security).FirstOrDefault();

                            t_trx_lic_aviation_security trxAviationSecurity = db.t_trx_lic_aviation_security.Where(x => x.id_trx_aviation_security == oldData.id_trx_aviation_security).FirstOrDefault();
                            trxAviationSecurity.recurrent_date = item.recurrent_date;
                            trxAviationSecurity.expired_date = item.expired_date;
                            trxAviationSecurity.updated_by = User.Identity.Name;
                            trxAviationSecurity.updated_date = DateTime.Now;
                        }
                    }

                    //update dangerous goods
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (var item in model.TrxLicDangerousGoodsViewModel)
                        {
                            var oldData = result.TrxLicDangerousGoodsViewModel.Where(x => x.id_trx_dangerous_goods == item.id_trx_dangerous_goods).FirstOrDefault();

                            t_trx_lic_dangerous_goods trxDangerousGoods = db.t_trx_lic_dangerous_goods.Where(x => x.id_trx_dangerous_goods == oldData.id_trx_dangerous_goods).FirstOrDefault();
                            trxDangerousGoods.recurrent_date = item.recurrent_date;
                            trxDangerousGoods.expired_date = item.expired_date;
                            trxDangerousGoods.updated_by = User.Identity.Name;
                            trxDangerousGoods.updated_date = DateTime.Now;
                        }
                    }                    

                    //update document
                    int i = 0;
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        var oldData = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();                                                
                        // Only documents whose stored copy was marked not satisfied are changed.
                        // Satisfied ones keep their row untouched, audit fields included, but i
                        // still advances for them.
                        if (oldData.is_satisfied == false)
                        {
                            var file = Request.Files["[" + i + "].File"];
                            // When no file is posted for a rejected document, its stored file is
                            // kept.
                            if (file != null)
                            {
                                // Overwrites the posted file name and reads exactly ContentLength
                                // bytes from the upload stream into the model.
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                                using (var reader = new BinaryReader(file.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                }
                            }

                            // The audit fields are refreshed even when no new file replaces the
                            // stored one.
                            t_trx_uploaded_document dbData = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == oldData.id_trx_uploaded_doc).FirstOrDefault();
                            dbData.updated_by = User.Identity.Name;
                            dbData.updated_date = DateTime.Now;
                            // A posted file of zero bytes changes only the audit fields. The
                            // extension and size written come from the posted model, not from the
                            // uploaded file.
                            if (file != null && file.ContentLength > 0)
                            {
                                dbData.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                dbData.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                dbData.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                dbData.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }


                        i++;
                    }
                    

                    string errMessage = "";

                    try
                    {
                        // This single call writes the license, every edited child row and the
                        // documents together.
                        db.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        // A save failure is caught, its message is kept, and the user is sent
                        // to the error page.
                        errMessage = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }

            // Every path except a workflow or save exception ends here.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        /// <summary>
        /// Returns the same view model it hands to DeliveredEmailToUser. The recipient user is
        /// looked up by the license's created_by username. CertificateName is the lookup
        /// abbreviation for the license type id.
        /// </summary>
        private MstEmailViewModel SendEmail(CTRFOOApprovalViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstUser = SQL.MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = SQL.MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both app settings must be present, because calling ToString on a missing AppSettings
            // entry, which is null, throws.
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return an absolute URL to GetPDFReport.
            // For license id 15, the link carries id_trx_license=15 under the current request's
            // scheme and host.
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            SQL.MstEmailDAL.DeliveredEmailToUser(email);
            return email;
        }
    }
}
