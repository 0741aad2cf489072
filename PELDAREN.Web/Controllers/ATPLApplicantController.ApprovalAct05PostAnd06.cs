/*
 * Closes the ATPL approval workflow. The ACT05 POST saves an uploaded file and marks the licence
 * FINISHED, and the ACT06 GET and POST copy acceptance details and mark it DELIVERED. Both POSTs
 * read the application stored in TempData by their GET, check the posted licence id against it,
 * then pass the posted MakeDecission to the workflow service. Only when the service returns "1" do
 * they open a DbEntities context, change the licence row, add a note (plus the upload for ACT05)
 * and commit with one SaveChanges. Every path except the error redirects ends at Home/Index.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {        
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct05(ATPLApprovalViewModel model)
        {            
            // The ids for the workflow call and for every write come from this stored model. The
            // posted model supplies only MakeDecission, Notes and the upload's extension and size,
            // and it is also handed to SendEmail.
            ATPLApprovalViewModel result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {                
                // FINISHED is written whenever the service returns "1", whatever decision code was
                // posted.
                string wf_status = WorkflowStatus.FINISHED;
                string resultResponse = "0";

                try
                {
                    // Here the action code is the posted MakeDecission value, passed on as it
                    // arrived, instead of being derived from which submit button's name appears in
                    // the form.
                    resultResponse = ServiceInterface.DoActionWorkflow(model.MakeDecission, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }                
                if (resultResponse == "1")
                {                        
                    using (var db = new DbEntities())
                    {
                        #region Update Status
                        var row = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        row.id_wf_status = wf_status;
                        row.updated_by = User.Identity.Name;
                        row.updated_date = DateTime.Now;
                        #endregion

                        #region Note
                        t_trx_license_notes new_note = new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = result.TrxLicenseViewModel.id_trx_license,                                
                            wf_sn = result.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_license_notes.Add(new_note);                            
                        #endregion

                        #region Upload
                        var doc_file_name = "";
                        byte[] doc_file_data = null;
                        // Request.Files is enumerated by form field name, and each key is looked
                        // up to get the posted file.
                        foreach (string fileName in Request.Files)
                        {
                            HttpPostedFileBase file = Request.Files[fileName];
                            if (file != null)
                            {
                                doc_file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    // ContentLength bytes are read from the stream. The stored
                                    // file name comes from the posted file, but the stored
                                    // extension and size come from the posted view model, not from
                                    // this file.
                                    doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }                                    
                                t_trx_license_upload new_upload = new t_trx_license_upload()
                                {   
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = doc_file_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = doc_file_data,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                };
                                db.t_trx_license_upload.Add(new_upload);
                                // Leaving after the first non-null file means at most one
                                // t_trx_license_upload row is added per POST. If two file fields
                                // are posted, only the first in enumeration order is saved.
                                break;
                            }
                        }
                        #endregion

                        #region Start Process
                        try
                        {
                            // SendEmail runs only after SaveChanges succeeds. Because both calls
                            // share one try, an exception from SendEmail also goes to the error
                            // page, even though the status, note and upload are already committed.
                            db.SaveChanges();
                            this.SendEmail(model);
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }                            
                        #endregion
                    }
                }   
            }
            
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            return RedirectToAction("Index", "Home");
        }        

        /// <summary>
        /// The GET for ACT06 sets CheckingRegNo and the delivered button list, then stores the
        /// detail in TempData for the POST below.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {            
            ViewBag.Logs = true;            
            ViewBag.WFActions = PELDAREN.Helpers.WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var result = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT06";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct06(ATPLApprovalViewModel model)
        {
            // A missing entry or a different licence id goes to the error page before the workflow
            // service is called.
            ATPLApprovalViewModel result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {                
                string wf_status = WorkflowStatus.DELIVERED;
                string resultResponse = "0";

                try
                {
                    // The service is called before any local write, so an exception here leaves
                    // the database untouched.
                    resultResponse = ServiceInterface.DoActionWorkflow(model.MakeDecission, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                
                if (resultResponse == "1")
                {
                    using (var db = new DbEntities())
                    {
                        #region Update Status
                        var row = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        row.id_wf_status = wf_status;
                        row.updated_by = User.Identity.Name;
                        row.updated_date = DateTime.Now;
                        // Apart from Notes, accepted_by and id_card_accepted are the only posted
                        // values written to the licence row. They are copied exactly as posted, so
                        // a null from the form overwrites an earlier value.
                        row.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        row.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;                        
                        #endregion

                        #region Note
                        t_trx_license_notes new_note = new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = result.TrxLicenseViewModel.id_trx_license,                            
                            wf_sn = result.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_license_notes.Add(new_note);
                        #endregion

                        #region Start Process
                        // The status, the acceptance fields and the note are committed together. A
                        // failure leaves all of them unchanged, while the workflow step has
                        // already been taken in the service.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                }  
            }

            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // A completed step, a service reply other than "1" and an invalid model, which skips
            // the workflow call entirely, all land on this same redirect, so the user cannot tell
            // them apart.
            return RedirectToAction("Index", "Home");
        }
    }
}
