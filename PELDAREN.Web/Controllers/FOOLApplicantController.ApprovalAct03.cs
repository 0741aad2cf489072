/*
 * Shows and handles the ACT03 approval step for a FOOL licence application. The GET action loads
 * the licence details, sets view flags and the workflow action choices, and keeps the view model
 * in TempData before rendering the shared "Approval" view. The POST action reads that kept copy
 * back, works out which action button was pressed, and sends the matching workflow code to the
 * service. Only when the service answers "1" does it update the licence status, per-document
 * satisfaction flags and remarks, and add a note, all saved in one SaveChanges call.
 */
using System;
using System.Linq;
using System.Web.Mvc;

using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.DAL;
using System.Data.Entity;
using System.Web.UI;
using System.Web;
using System.Drawing.Imaging;

namespace PELDAREN.Web.Controllers
{
	public partial class FOOLApplicantController : Controller
	{
		// GET: /FOOLApplicant/ApprovalAct03
		public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
		{
			FOOLApprovalFormViewModel result = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
			ViewBag.Logs = true;
			ViewBag.documentUploadStatus = false;
			ViewBag.UploadDocumentForm = true;
			ViewBag.documentUploadNote = false;
			ViewBag.RemarkLog = false;
			// Only the approve and reject actions are requested here (the revision flag is false),
			// and the first entry is relabelled "Approved" for display.
			var listWFAction = WorkflowAction.GetWFActions(true, true, false);
			listWFAction[0].name = "Approved";
			ViewBag.WFActions = listWFAction;
			ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
			result.wf_activity_name = "ACT03";
			// The POST action reads this entry back as its source of the licence id and workflow
			// serial number, so the GET must run first in the same session.
			TempData["approval_data"] = result;
			return View("Approval", result);
		}

		[HttpPost]
		[AcceptVerbs(HttpVerbs.Post)]
		[ValidateAntiForgeryToken]
		public ActionResult ApprovalAct03(FOOLApprovalFormViewModel model)
		{
			// The POST works on the copy that the GET action stored in TempData, not on the posted
			// model. If that entry has already been read or has expired, result is null, and if it
			// holds another licence (an approval page opened later in the same session) it does not
			// match the posted one; either way the request goes to the error page.
			FOOLApprovalFormViewModel result = TempData["approval_data"] as FOOLApprovalFormViewModel;
			if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
			{
				return RedirectToAction("InternalError", "Error");
			}
			if (ModelState.IsValid) { 
				// Each flag is true only when the submit button of that name was posted; the first
				// workflow code returned for these flags becomes the action sent to the service.
				bool isApproved = Request.Form["action_Y"] != null;
				bool isRejected = Request.Form["action_N"] != null;
				bool isRevision = Request.Form["action_R"] != null;
				string codeAction = WorkflowAction.GetWFActions(isApproved, isRejected, isRevision).Select(a => a.kode).FirstOrDefault();
				// licStatus stays null when the step is approved and the SOP type is anything
				// other than WL18; in that case the licence row is not touched below.
				string licStatus = null;
				if (isRejected) {
					licStatus = WorkflowStatus.REJECTED;
				}
				else if (isApproved && result.TrxLicenseViewModel.id_sop_type == "WL18"){
					licStatus = WorkflowStatus.PRINT;
				}
				// Any answer other than "1", including this default, skips every database write
				// and falls through to the home redirect.
				string respCode = "0";
				try
				{
					respCode = ServiceInterface.DoActionWorkflow(codeAction, result.TrxWfViewModel.sn, Session["appCode"] as string);
				}
				catch (System.Exception)
				{
					return RedirectToAction("InternalError", "Error");
				}
				if (respCode == "1")
				{
					using (DbEntities db = new DbEntities()) {
						if (isRejected || result.TrxLicenseViewModel.id_sop_type == "WL18"){
							var data = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
							data.id_wf_status = licStatus;
							data.updated_by = User.Identity.Name;
							data.updated_date = DateTime.Now;
						}

						var trx_uploaded_doc = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
						// fCounter pairs each uploaded document, in the order the DAL returns
						// them, with the form entry whose kode ends in the same index; for
						// example, the third document (fCounter 2) reads "id_trx_uploaded_doc2".
						// If no entry matches, is_satisfied takes its type's default and no remark
						// row is added.
						int fCounter = 0;
						foreach(var doc in trx_uploaded_doc){
							
							var is_satisfied = model.MstDocUploadViewModel.Where(a => a.kode == "id_trx_uploaded_doc" + fCounter).Select(a => a.is_satisfied).FirstOrDefault();
							var doc_remark = model.MstDocUploadViewModel.Where(a => a.kode == "id_trx_uploaded_doc" + fCounter).Select(a => a.doc_remark).FirstOrDefault();
							var d = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
							d.is_satisfied = is_satisfied;
							d.updated_by = User.Identity.Name;
							d.updated_date = DateTime.Now;
							if (doc_remark != null)
							{
								db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
								{
									id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
									id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
									doc_remark = doc_remark,
									is_active = true,
									created_by = User.Identity.Name,
									created_date = DateTime.Now
								});
							}
							fCounter++;
						}
						// One note row is added for each successful action, whichever button was
						// pressed.
						db.t_trx_license_notes.Add(new t_trx_license_notes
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
							// If SaveChanges fails, the user is sent to the error page; the workflow
							// step has already gone through, so the two can end up out of step.
							db.SaveChanges();
						}
						catch (System.Exception)
						{
							return RedirectToAction("InternalError", "Error");
						}
					}
				}
			}
			
			// Also reached when the model state is invalid or the service answer is not "1", with
			// nothing saved.
			return RedirectToAction("Index", "Home");
		}
	}
}
