/*
 * Handles the final approval post and a read-only view of a CPL licence application. The post
 * matches the posted licence id against the copy left in TempData by the GET, picks a workflow
 * action from the pressed button and sends it to the workflow service. Only when the service
 * answers "1" does it write the licence status, each document's satisfaction flag and remark, and
 * a note, all in one SaveChanges. Views loads the same licence detail through
 * GetLicenseCPLDetailBySnAndId and renders it under activity "ACTV".
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        [CustomAuthorize]
        [HttpPost, AcceptVerbs(HttpVerbs.Post), ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(CPLApprovalFormViewModel model)
        {
            //---query data from TempData------
            CPLApprovalFormViewModel result = TempData["approval_data"] as CPLApprovalFormViewModel;
            //---------------------------------
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // A submit button's name is posted only when that button was clicked, so at most
                // one of these flags is normally true.
                bool appY = (Request.Form["action_Y"] != null) ? true : false;
                bool appN = (Request.Form["action_N"] != null) ? true : false;
                bool appR = (Request.Form["action_R"] != null) ? true : false;

                // The action code is the kode of the first entry GetWFActions returns for these
                // flags, or null if it returns none.
                string wf_actv = WorkflowAction.GetWFActions(appY, appN, appR).Select(a => a.kode).FirstOrDefault();

                string wf_status = WorkflowStatus.PRINT;
                // Reject moves the licence to REJECTED; every other outcome leaves it at PRINT.
                if (appN) wf_status = WorkflowStatus.REJECTED;

                //---WF 1-----------
                string rtb = "0";
                try
                {
                    // The service call stands apart from the database writes below, so it has
                    // already taken effect if they later fail.
                    rtb = ServiceInterface.DoActionWorkflow(wf_actv, result.TrxWfViewModel.sn, (Session["appCode"] as String));
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                //------------------

                if (rtb == "1")
                {
                    // The using block disposes the context on every exit, including the error
                    // redirect from the save.
                    using (DbEntities db = new DbEntities())
                    {
                        //---update trx_license change status-------
                        t_trx_license q = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The licence row must exist for the id kept in TempData, as q is used
                        // without a null check.
                        q.id_wf_status = wf_status;
                        q.updated_by = User.Identity.Name;
                        q.updated_date = DateTime.Now;

                        if (appY)
                        {
                            // The issue date is stamped only on approval, not on reject or return.
                            q.lic_issued_date = DateTime.Now;
                        }
                        //------------------------------------------

                        //--update trx_uploaded_document--------------
                        int i = 0;
                        // The loop runs over documents stored for the licence, not over the posted
                        // list, and matches posted values by id. For example, a stored document
                        // missing from the post gets is_satisfied set to null and no remark.
                        foreach (TrxUploadedDocumentViewModel doc in TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license))
                        {
                            bool? IsSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string docRemark =model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Each stored document is expected to have a matching row, as qD is
                            // used without a null check.
                            t_trx_uploaded_document qD = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            qD.is_satisfied = IsSatisfied;
                            qD.updated_by = User.Identity.Name;
                            qD.updated_date = DateTime.Now;

                            // Only a null remark is skipped; an empty string still adds a remark
                            // row.
                            if (docRemark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = docRemark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                    );
                            }

                            i++;
                        }
                        //----------------------------------------------

                        //---insert notes--------------------
                        db.t_trx_license_notes.Add(
                           new t_trx_license_notes()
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
                               updated_date = DateTime.Now,
                           }
                           );
                        //-----------------------------------

                        try
                        {
                            // One save commits the status, document flags, remarks and note
                            // together.
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }


            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // The user lands here also when the model is invalid or the workflow answer is not
            // "1", with nothing written.
            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Unlike the approval pages, this stores nothing in TempData and sets no workflow buttons,
        /// so it is not followed by a post here.
        /// </summary>
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Both value and text of this list are lookup_value, so the stored choice is the
            // display text itself.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");


            CPLApprovalFormViewModel result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);

            //set activity name
            result.wf_activity_name = "ACTV";

            return View("View", result);
        }
    }
}
