/*
 * Handles a pilot license applicant's revision step in a workflow. Revise first calls the workflow
 * service on the posted item. Only when that call returns "1" does it open one database context,
 * update the license status, category ratings, PPC records and unsatisfied uploaded documents, and
 * add a note, all written by a single SaveChanges. Edit fills two dropdown lists and loads the
 * license detail for the form. It also keeps that model in TempData for a later request.
 */
#region using

using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.IO;
using PELDAREN.Services;
using System.Drawing.Imaging;

#endregion using


namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class PPLApplicantController : Controller
    
    {

        /// <summary>
        /// The workflow call comes before any database work. If the service returns anything other
        /// than "1", nothing is written and the user is simply redirected to Home.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(PPLApprovalFormViewModel model)
        {
            // This status is written onto the license only after the workflow call has succeeded.
            string vDoAction = WorkflowStatus.INPROGRESS;


            // The value stays "0" if the service is never reached. Only the exact string "1" leads
            // to database updates.
            string vResult = "0";
            try
            {
                vResult = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, HttpContext.User.Identity.Name);
            }
            catch (Exception)
            {
                // A service exception sends the user to the error page before any entity has been
                // loaded or changed.
                return RedirectToAction("InternalError", "Error");
            }



            if (vResult == "1")
            {
                using (var db = new DbEntities())
                {

                    // The loaded entity is tracked by the context, so the field assignments below
                    // are persisted by the SaveChanges further down.
                    var dataLicense = db.t_trx_license.FirstOrDefault(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license);
                    dataLicense.id_wf_status = vDoAction;
                    dataLicense.updated_by = HttpContext.User.Identity.Name;
                    dataLicense.updated_date = DateTime.Now;
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        // The posted list is searched again by the item's own id, and the database
                        // row with that id receives the posted issued_date.
                        var oldData = model.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        var dataRating = db.t_trx_lic_aircraft_category_rating.FirstOrDefault(x => x.id_trx_category_rating == oldData.id_trx_category_rating);
                        dataRating.issued_date = item.issued_date;
                        dataRating.updated_by = HttpContext.User.Identity.Name;
                        dataRating.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicPpcViewModel != null)
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        // Each posted PPC entry overwrites type rating, checked and expiry dates
                        // and PIC on the stored row with the same id.
                        var oldPPC = model.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        var dataPPC = db.t_trx_lic_ppc.FirstOrDefault(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc);
                        dataPPC.ppc_type_rating = item.ppc_type_rating;
                        dataPPC.checked_date = item.checked_date;
                        dataPPC.expired_date = item.expired_date;
                        dataPPC.ppc_pic = item.ppc_pic;
                        dataPPC.updated_by = HttpContext.User.Identity.Name;
                        dataPPC.updated_date = DateTime.Now;
                    }

                    // idx is the item's position in MstDocUploadViewModel. It picks the request
                    // file key, so the third item reads "[2].File". It is incremented for every
                    // item, satisfied or not, so keys stay aligned with list positions.
                    int idx = 0;
                    if (model.MstDocUploadViewModel != null)
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        var oldUploadedDocument = db.t_trx_uploaded_document.FirstOrDefault(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc);
                        // Only documents not yet marked satisfied are updated. Satisfied ones keep
                        // their stored file and audit fields.
                        if (oldUploadedDocument.is_satisfied == false)
                        {
                            HttpPostedFileBase uploadedfile = Request.Files["[" + idx + "].File"];
                            if (uploadedfile != null)
                            {
                                model.MstDocUploadViewModel[idx].doc_file_name = uploadedfile.FileName;
                                using (var br = new BinaryReader(uploadedfile.InputStream))
                                    model.MstDocUploadViewModel[idx].doc_file_data = br.ReadBytes(uploadedfile.ContentLength);
                            }

                            var dataUploadedDoc = db.t_trx_uploaded_document.FirstOrDefault(x => x.id_trx_uploaded_doc == oldUploadedDocument.id_trx_uploaded_doc);
                            dataUploadedDoc.updated_by = HttpContext.User.Identity.Name;
                            dataUploadedDoc.updated_date = DateTime.Now;
                            // Stored file content is replaced only when a non-empty file was
                            // posted. Extension and size are taken from the posted model values
                            // rather than from the uploaded file.
                            if (uploadedfile != null && uploadedfile.ContentLength > 0)
                            {
                                dataUploadedDoc.doc_file_name = model.MstDocUploadViewModel[idx].doc_file_name;
                                dataUploadedDoc.doc_file_extension = model.MstDocUploadViewModel[idx].doc_file_extension;
                                dataUploadedDoc.doc_file_data = model.MstDocUploadViewModel[idx].doc_file_data;
                                dataUploadedDoc.doc_file_size = model.MstDocUploadViewModel[idx].doc_file_size;
                            }
                        }
                        idx++;
                    }

                    // Each revision adds a new note row tied to the license and the workflow item.
                    // Its id is an upper-case GUID string.
                    db.t_trx_license_notes.Add(new t_trx_license_notes()
                    {
                        id_trx_lic_notes = (Guid.NewGuid().ToString()).ToUpper(),
                        id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                        wf_sn = model.TrxWfViewModel.sn,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = HttpContext.User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = HttpContext.User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    try
                    {
                        // This one call commits the license, rating, PPC, document and note
                        // changes together. On any exception it returns 404. The workflow action
                        // made above has already run by this point.
                        db.SaveChanges();

                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
            }


            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult Edit(string p_sn, string p_id_trx_license)
        {
            // The Position / PIC list uses lookup_value as both value and text. The Aircraft/SIM
            // list uses id_lookup as its value.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var mdl = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set to "ACTE" before the model goes to both the view and
            // TempData["edit_data"].
            mdl.wf_activity_name = "ACTE";
            TempData["edit_data"] = mdl;
            return View(mdl);
        }

    }
}
