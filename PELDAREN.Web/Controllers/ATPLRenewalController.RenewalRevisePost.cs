/*
 * Revises a license renewal. It reads the earlier approval snapshot from TempData and moves the
 * workflow item forward through the service interface. Only when that call returns "1" does it
 * apply the posted changes to the license and its child rows, all in one database context.
 * Category rating dates and PPC fields are copied from the form, instrument and type rating rows
 * get only audit stamps, and documents not yet marked satisfied can be replaced by a posted file.
 * A note row tied to the workflow serial number is added, and everything is written in a single
 * SaveChanges call.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.Models;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        /// <summary>
        /// The request must carry a valid anti-forgery token and pass CustomAuthorize before the
        /// body runs.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult RenewalRevise(ATPLApprovalViewModel model)
        {
            string resultXML = "";
            string resultMessage = WorkflowStatus.INPROGRESS;
            // Starts at "0", so only an explicit "1" from the workflow call leads to any database
            // change.
            string res = "0";
            
            // The snapshot under "revise_data" supplies the workflow serial number, the license id
            // and the original child rows that the posted ids are matched against. Reading
            // TempData this way marks the entry for removal after this request.
            ATPLRenewalApprovalViewModel result = TempData["revise_data"] as ATPLRenewalApprovalViewModel;
            
            try
            {
                // Sends "Y" with the snapshot's serial number and the current user name, and the
                // string it returns decides whether the database is touched at all.
                res = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                // Any exception from the workflow call ends the request here, before any row is
                // loaded or changed.
                return RedirectToAction("InternalError", "Error");
            }


            if (res == "1")
            {
                using (DbEntities context = new DbEntities())
                {
                    // The license is found by the id from the snapshot, not from the posted model,
                    // and its status is set to in progress along with the audit fields.
                    PELDAREN.Models.t_trx_license TrxLic = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    TrxLic.id_wf_status = WorkflowStatus.INPROGRESS;
                    TrxLic.updated_by = User.Identity.Name;
                    TrxLic.updated_date = DateTime.Now;

                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        // Each posted rating is matched to its snapshot entry by id, and the
                        // stored row is then loaded through that entry's id. Only issued_date
                        // comes from the form.
                        var oldData = result.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        PELDAREN.Models.t_trx_lic_aircraft_category_rating TrxLicCategoryRating = context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault();
                        TrxLicCategoryRating.issued_date = item.issued_date;
                        TrxLicCategoryRating.updated_by = User.Identity.Name;
                        TrxLicCategoryRating.updated_date = DateTime.Now;
                    }
                    

                    // This if guards only the foreach below, so when no PPC list is posted the
                    // loop is skipped.
                    if (model.TrxLicPpcViewModel != null)
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        var oldPPC = result.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        PELDAREN.Models.t_trx_lic_ppc TrxLicPPC = context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault();
                        TrxLicPPC.checked_date = item.checked_date;
                        TrxLicPPC.expired_date = item.expired_date;
                        TrxLicPPC.ppc_pic = item.ppc_pic;
                        TrxLicPPC.updated_by = User.Identity.Name;
                        TrxLicPPC.updated_date = DateTime.Now;
                    }
                    
                    if(model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicInstrumentRatingViewModel)
                        {
                            // A posted id with no stored row is passed over. Matching rows get
                            // only the user and time stamp, and no form values are copied.
                            PELDAREN.Models.t_trx_lic_instrument_rating TrxLicIR = context.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();
                            if(TrxLicIR != null)
                            {
                                TrxLicIR.updated_by = User.Identity.Name;
                                TrxLicIR.updated_date = DateTime.Now;
                            }
                        }
                    }
                    
                    if(model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach(var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            PELDAREN.Models.t_trx_lic_aircraft_type_rating TrxAircraft = context.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating).FirstOrDefault();
                            if(TrxAircraft != null)
                            {
                                TrxAircraft.updated_by = User.Identity.Name;
                                TrxAircraft.updated_date = DateTime.Now;
                            }
                        }
                    }
                    // Keeps the list position so the posted file key and the model index line up
                    // with the loop item. For example, the third document reads
                    // Request.Files["[2].File"].
                    int i = 0;
                    foreach (MstDocUploadViewModel mdc in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(p => p.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        // Documents already marked satisfied are skipped entirely and get no audit
                        // stamp.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            var postedFile = Request.Files["[" + i + "].File"];
                            // With no file posted, the stored row keeps its existing document.
                            if (postedFile != null)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = postedFile.FileName;

                                using (BinaryReader reader = new BinaryReader(postedFile.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload into the
                                    // posted model entry.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(postedFile.ContentLength);
                                }
                            }

                            t_trx_uploaded_document TrxUploaded = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            TrxUploaded.updated_by = User.Identity.Name;
                            TrxUploaded.updated_date = DateTime.Now;
                            // Only a non-empty file replaces the stored data. The extension and
                            // size are taken from the posted model fields, not measured from the
                            // uploaded file.
                            if (postedFile != null && postedFile.ContentLength > 0)
                            {
                                TrxUploaded.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                TrxUploaded.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                TrxUploaded.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                TrxUploaded.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }
                    // The note id is a new GUID in upper-case text. The note is linked to both the
                    // license and the workflow serial number, and is stored as active and not a
                    // draft.
                    context.t_trx_license_notes.Add(new t_trx_license_notes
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
                    });

                    try
                    {
                        // A failed save is caught and the user is sent to the error page, after the
                        // workflow has already moved on.
                        context.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        // The exception message is kept in a local before redirecting.
                        resultXML = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                    
                }
            }

            // Reached after a successful save, or directly when the workflow call returns anything
            // other than "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
