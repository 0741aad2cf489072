/*
 * Handles the ACT07 review step, where the documents are checked and the license is approved for
 * printing or sent back for revision, and also provides a shared detail loader and the revise
 * page. Both GET actions build their view model through GetLicenseFELDetailBySnAndId, which also
 * fills ViewBag and ViewData for the view. The ACT07 POST depends on the model its GET left in
 * TempData under "approval_data". It calls the workflow service first and saves the status,
 * document flags, remarks and note together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Data.Entity;
using System.Data.Entity.Validation;

namespace PELDAREN.Web.Controllers
{
	public partial class FELApplicantController : Controller
	{
		/// <summary>
		/// The page load.
		/// </summary>
		/// <param name="p_sn">The workflow serial number.</param>
		/// <param name="p_id_trx_license">The license identifier.</param>
		/// <returns></returns>
		[CustomAuthorize]
		public ActionResult ApprovalAct07(string p_sn , string p_id_trx_license)
		{
			// These flags set which parts of the shared Approval view appear: the upload form is
			// shown, while the upload status, upload note and remark log are hidden.
			ViewBag.IsOverpage = true;
			ViewBag.documentUploadStatus = false;
			ViewBag.UploadDocumentForm = true;
			ViewBag.documentUploadNote = false;
			ViewBag.RemarkLog = false;
			
			// Actions are requested for approve and reject without re-upload, and the first
			// entry's label is replaced with "Approved"; the indexer throws if the list is empty.
			var actions = WorkflowAction.GetWFActions(true, true, false);
			actions[0].name = "Approved";
			
			ViewBag.WFActions = actions;
			ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

			var result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);


			result.wf_activity_name = "ACT05";

			// The POST reads this value back for the workflow serial number and license id, and
			// reading it there also removes it after that request.
			TempData["approval_data"] = result;

			return View("Approval", result);
		}

		/// <summary>
		/// The page post.
		/// </summary>
		/// <param name="model">The model</param>
		/// <returns></returns>
		[ValidateAntiForgeryToken]
		[AcceptVerbs(HttpVerbs.Post)]
		[HttpPost]
		[CustomAuthorize]
		public ActionResult ApprovalAct07(FELApprovalViewModel model)
		{
			FELApprovalViewModel result = TempData["approval_data"] as FELApprovalViewModel;
			if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
			{
				return RedirectToAction("InternalError", "Error");
			}

			if (ModelState.IsValid)
			{
				bool isY = Request.Form["action_Y"] != null;
				bool isN = Request.Form["action_N"] != null;
				bool isRev = Request.Form["action_R"] != null;

				string action = (WorkflowAction.GetWFActions(isY, isN, isRev)).Select(a => a.kode).FirstOrDefault();
				string transition = "";

				// Revision takes precedence when both fields are posted; if neither is posted, the
				// status written below stays the empty string.
				if (isRev)
				{
					transition = WorkflowStatus.REVISED;
				}
				else if (isY)
				{
					transition = WorkflowStatus.PRINT;
				}

				string nrpeVal = "0";
				try
				{
					// The workflow is advanced before any local write, so a later save failure
					// leaves the workflow ahead of the stored license status.
					nrpeVal = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as String);
				}
				catch (Exception)
				{
					return RedirectToAction("InternalError", "Error");
				}


				// Unlike the earlier steps, a result other than "1" is not ignored but sent to the
				// error page.
				if (nrpeVal == "1")
				{
					#region Transition WF

					using (var context = new DbEntities())
					{
						var oData = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
						oData.id_wf_status = transition;
						oData.updated_by = User.Identity.Name;
						oData.updated_date = DateTime.Now;

						int i = 0;

						var uploaded_doc_list = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
						foreach (var doc in uploaded_doc_list)
						{
							// A document absent from the posted list gets null here, and that null
							// replaces its stored flag.
							var chkVal = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
							// The remark is not filtered for emptiness, so any non-null posted
							// value, even an empty string, adds a remark row.
							var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();


							var oData1 = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
							oData1.is_satisfied = chkVal;
							oData1.updated_by = User.Identity.Name;
							oData1.updated_date = DateTime.Now;

							if (remark != null)
							{
								context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
								{
									id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
									id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
									doc_remark = remark,
									is_active = true,
									created_by = User.Identity.Name,
									created_date = DateTime.Now
								});
							}


							i++;
						}

						context.t_trx_license_notes.Add(new t_trx_license_notes()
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
							// Only entity validation errors are caught. Their entity type, state,
							// property and message are written to the console and the exception is
							// rethrown, so neither these errors nor any other save error leads to
							// the error-page redirect.
							context.SaveChanges();
						}
						catch (DbEntityValidationException e)
						{
							foreach (var eve in e.EntityValidationErrors)
							{
								Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
									eve.Entry.Entity.GetType().Name, eve.Entry.State);
								foreach (var ve in eve.ValidationErrors)
								{
									Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
										ve.PropertyName, ve.ErrorMessage);
								}
							}
							throw;
						}
					}

					#endregion
				}
				else
				{
					return RedirectToAction("InternalError", "Error");
				}
			}

			ViewBag.ListErrorMessage = new List<ErrorModel>() { SetErrorMessage("Save Data Success") };

			return RedirectToAction("Index", "Home");
		}

		/// <summary>
		/// Gets the FEL license detail by workflow serial number and license identifier
		/// </summary>
		/// <param name="sn">The workflow serial number</param>
		/// <param name="id_trx_license">The license identifier</param>
		/// <returns></returns>
		[CustomAuthorize]
		private FELApprovalViewModel GetLicenseFELDetailBySnAndId(string sn, string id_trx_license)
		{
			var result = new FELApprovalViewModel();
			// The license must load first because the applicant lookup uses its id_applicant; the
			// other lists are keyed by the license id or the serial number.
			result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
			result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
			result.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
			result.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
			result.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
			result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
			result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
			result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);			
			result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
			// An empty upload model is supplied so the view has an object to bind the scan file
			// fields to.
			result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();


			// The maximum upload size is read from the parameter table on every load and handed to
			// the view.
			ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
			ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
			ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

			// For the license's SOP type, the minimum date for each of four skill codes is passed
			// to the view.
			ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL01");
			ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL05");
			ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL06");
			ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL07");

			return result;
		}

		[CustomAuthorize]
		public ActionResult Revise(string p_sn, string p_id_trx_license)
		{
			// The revise page uses the same loader but stores its model under "revise_data", so it
			// does not replace the approval entry in TempData.
			var result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
			
			ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

			TempData["revise_data"] = result;
			return View(result);
		}

		private ErrorModel SetErrorMessage(string message)
		{
			return new ErrorModel { message = message };
		}
	}
}
