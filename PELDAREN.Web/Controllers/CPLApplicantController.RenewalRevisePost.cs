/*
 * Handles the post of a licence renewal revision. The posted licence id is checked against the
 * copy the GET action left in TempData, and the workflow item is then advanced through
 * ServiceInterface.DoActionWorkflow. Only when that call returns "1" does the method change
 * anything, all through one DbEntities context. The licence is set back to in progress, matching
 * rating and PPC rows get new values or audit stamps, unsatisfied documents may take new files,
 * and a note tied to the workflow serial number is added. One SaveChanges commits it all, and the
 * workflow call made before it is not undone here if the save fails.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Services;
using System.Security.Cryptography;
using System.ComponentModel;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        /// <summary>
        /// Only POST requests that carry a valid antiforgery token and pass CustomAuthorize reach
        /// this action.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult RenewalRevise(CPLApprovalFormViewModel model)
        {
            // The trusted copy of the request comes from TempData set by the form's GET action,
            // not from the post. It is read once, so a repost finds it null, and a revise page
            // opened later in the same session leaves another licence there; both go to the
            // error page.
            var result = TempData["revise_data"] as CPLApprovalFormViewModel;
            // Only the licence id is compared. Every id, the serial number and the old rows used
            // below are read from result, so the posted model supplies only the new values.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
    
            // Any reply other than "1", this default included, skips all database work and still
            // ends in the redirect to home, not the error page.
            var isValid = "0";

            try
            {
                // The serial number comes from the stored copy, not from the post, and the string
                // reply alone decides whether anything is written.
                isValid = PELDAREN.Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception e)
            {
                // A workflow exception leaves the database untouched because no context has been
                // opened yet.
                return RedirectToAction("InternalError", "Error");
            }

            if (isValid == "1")
            {
                using (var context = new Models.DbEntities())
                {
                    // This and every row changed below are tracked by the same context, so none of
                    // the edits reach the database until the single SaveChanges at the end.
                    t_trx_license trxLicense = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                    trxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxLicense.updated_by = User.Identity.Name;
                    trxLicense.updated_date = DateTime.Now;

                    //Add Or Update Data Item License
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        // A posted entry counts only if its id appears in the stored copy. Ids
                        // added or altered in the form are skipped, so the loop edits only rows
                        // that belonged to this request.
                        var oldData = result.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        if (oldData == null)
                        {
                            continue;
                        }

                        t_trx_lic_aircraft_category_rating trxLicCategoryRating =
                                   context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating)
                                   .FirstOrDefault();
                        if (trxLicCategoryRating == null)
                        {
                            continue;
                        }

                        // Only issued_date is taken from the post, and the row's other fields keep
                        // their values.
                        trxLicCategoryRating.issued_date = item.issued_date;
                        trxLicCategoryRating.updated_by = User.Identity.Name;
                        trxLicCategoryRating.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicPpcViewModel != null)
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        var oldPPC = result.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        if (oldPPC == null)
                        {
                            continue;
                        }

                        t_trx_lic_ppc trxLicPPC = context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc)
                                    .FirstOrDefault();
                        if (trxLicPPC == null)
                        {
                            continue;
                        }

                        // Both dates and ppc_pic come from the post, so a blank posted value
                        // overwrites the stored one.
                        trxLicPPC.checked_date = item.checked_date;
                        trxLicPPC.expired_date = item.expired_date;
                        trxLicPPC.ppc_pic = item.ppc_pic;
                        trxLicPPC.updated_by = User.Identity.Name;
                        trxLicPPC.updated_date = DateTime.Now;
                    }

                    //Instrument Rating
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicInstrumentRatingViewModel)
                        {
                            // Unlike the two loops above, this one and the type rating loop allow
                            // a null stored list, and then every posted entry is skipped.
                            if (result.TrxLicInstrumentRatingViewModel == null ||
                                !result.TrxLicInstrumentRatingViewModel.Any(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating))
                            {
                                continue;
                            }

                            t_trx_lic_instrument_rating trxLicInstrument =
                                context.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating)
                                .FirstOrDefault();

                            if (trxLicInstrument != null)
                            {
                                // Only the audit fields change here, and none of the posted
                                // instrument rating values are written.
                                trxLicInstrument.updated_by = User.Identity.Name;
                                trxLicInstrument.updated_date = DateTime.Now;
                            }

                        }
                    }

                    //Aircraft Type Rating
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            if (result.TrxLicAircraftTypeRatingViewModel == null ||
                                !result.TrxLicAircraftTypeRatingViewModel.Any(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating))
                            {
                                continue;
                            }

                            t_trx_lic_aircraft_type_rating trxLicTypeRating =
                                context.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating)
                                .FirstOrDefault();

                            if (trxLicTypeRating != null)
                            {
                                // As with instrument ratings, only the audit stamp is written for
                                // a matched type rating.
                                trxLicTypeRating.updated_by = User.Identity.Name;
                                trxLicTypeRating.updated_date = DateTime.Now;
                            }

                        }
                    }


                    //Upload Or Change Document
                    int idx = 0;
                    // The document loop assumes the posted list is non-null, unlike the rating
                    // loops above.
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // idx is the item's position in the posted list and pairs it with the file
                        // field "[idx].File". For example, the third item reads "[2].File", so idx
                        // must rise for every item, skipped or not.
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();

                        // Documents the stored copy marks as satisfied are left unchanged, even
                        // when a file was posted for them.
                        if (OldUploadedDocument != null && OldUploadedDocument.is_satisfied == false)
                        {
                            var file = Request.Files["[" + idx + "].File"];
                            if (file != null)
                            {
                                model.MstDocUploadViewModel[idx].doc_file_name = file.FileName;
                                using (var reader = new System.IO.BinaryReader(file.InputStream))
                                {
                                    // The bytes are kept on the posted model so that the update
                                    // below can copy them from there.
                                    model.MstDocUploadViewModel[idx].doc_file_data = reader.ReadBytes(file.ContentLength);
                                }
                            }

                            // The file fields are only replaced when a new file was posted; the
                            // stored extension and size are taken from the uploaded file itself.
                            var findData = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            if (findData == null)
                            {
                                // idx is raised before continue, because otherwise every later
                                // item would read the wrong file field.
                                idx++;
                                continue;
                            }
                            findData.updated_by = User.Identity.Name;
                            findData.updated_date = DateTime.Now;
                            // An empty file input still posts a part with ContentLength 0. That
                            // case changes only the audit stamps.
                            if (file != null && file.ContentLength > 0)
                            {
                                findData.doc_file_name = model.MstDocUploadViewModel[idx].doc_file_name;
                                findData.doc_file_extension = System.IO.Path.GetExtension(file.FileName);
                                findData.doc_file_data = model.MstDocUploadViewModel[idx].doc_file_data;
                                findData.doc_file_size = file.ContentLength;
                            }
                        }
                        idx++;
                    }

                    // The note gets a new uppercase GUID as its key and is linked to the licence
                    // and workflow serial number from the stored copy, while its text comes from
                    // the post.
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

                    // A failed save sends the user to the error page instead of home.
                    try
                    {
                        context.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        String debug = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }

                }
            }
                // Reached both after a successful save and when the workflow reply was not "1".
                return RedirectToAction("Index", "Home");
        }
    }
}
