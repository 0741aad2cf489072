/*
 * Handles two SPPL licence approval steps, ACT04 and ACT05. Each GET action loads the licence
 * detail, tags it with its activity name, keeps a copy in TempData and renders the shared
 * "Approval" view. Each POST action reads that copy back and rejects the post if it is missing or
 * names a different licence. It then approves the workflow item through the service, and only on a
 * "1" reply updates the licence row. ACT04 moves the licence to SCAN and saves a note plus at most
 * one uploaded file. ACT05 moves it to FINISHED and records who accepted it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.IO;

namespace PELDAREN.Web.Controllers
{
	public partial class SPPLApplicantController : Controller
	{

		[CustomAuthorize]
		public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license) //airworthiness
		{
			// Turns on logs, notes, remark log and licence generation for the Approval view, with
			// print-style workflow buttons.
			ViewBag.Logs = true;
			ViewBag.Note = true;
			ViewBag.RemarkLog = true;
			ViewBag.GenerateLicense = true;
			ViewBag.WFActions = WorkflowAction.GetButtonPrint();
			ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
			using (DbEntities db = new DbEntities())
			{
				// The stored procedure runs and its context is disposed before the detail is
				// loaded, so the loaded view model reflects whatever it changed.
				db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
			}
			SPPLApprovalFormViewModel result = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
			// The activity name is set after loading because both steps share one view model and
			// one view.
			result.wf_activity_name = "ACT04";
			// This copy is the only source of ids the POST action trusts.
			TempData["approval_data"] = result;
			return View("Approval", result);
		}

		[AcceptVerbs(HttpVerbs.Post)]
		[CustomAuthorize]
		[ValidateAntiForgeryToken()]
		[HttpPost()]
		public ActionResult ApprovalAct04(SPPLApprovalFormViewModel model)
		{
			// The licence and workflow ids come from the TempData copy stored by the GET action,
			// not from the posted model; TempData is read once, so this relies on the GET having
			// run just before the post, and a copy of another licence (an approval page opened later
			// in the same session) sends the post to the error page.
			SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
			// The copy is null when the POST arrives without a preceding GET, or on a second post
			// after TempData has been consumed.
			if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
			{
				return RedirectToAction("InternalError", "Error");
			}

			// An invalid model skips the workflow call and the update but still redirects home,
			// with no error shown.
			if (ModelState.IsValid)
			{
				string new_status = "", next_status = ""; //scan 

                // After this step the licence status becomes SCAN.
                new_status = next_status = WorkflowStatus.SCAN;

				// Only a service reply of exactly "1" leads to the database update; any other
				// reply leaves the licence untouched and still redirects home.
				string input = "0";

				try
				{
					// "Y" approves the item identified by the stored workflow sn; here the caller
					// is identified by the session's "appCode", while ACT05 passes the user name.
					input = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as String); //approved
				}
				catch (Exception)
				{
					return RedirectToAction("InternalError", "Error");
				}

				if (input == "1")
				{
					#region current license revision
					using (DbEntities db = new DbEntities())
					{
						t_trx_license my_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
						//update current license
						my_license.id_wf_status = new_status;
						my_license.updated_by = User.Identity.Name;
						my_license.updated_date = DateTime.Now;


						// The note carries the workflow sn so it can be tied to this approval
						// step.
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

						string filename = "";
						byte[] bytes = null;
						// Request.Files enumerates form keys; the first non-null file is stored
						// and the break stops there, so extra files are ignored. Its extension and
						// size come from the posted model, not from the file.
						foreach (string file in Request.Files)
						{
							var fileContent = Request.Files[file];
							if (fileContent != null)
							{
								filename = fileContent.FileName;
								using (BinaryReader br = new BinaryReader(fileContent.InputStream))
								{
									// ContentLength bytes are read, so the stored data matches the
									// uploaded length.
									bytes = br.ReadBytes(fileContent.ContentLength);
								}
								db.t_trx_license_upload.Add(new t_trx_license_upload
								{
									id_trx_license_upload = Guid.NewGuid(),
									id_trx_license = result.TrxLicenseViewModel.id_trx_license,
									doc_file_name = filename,
									doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
									doc_file_data = bytes,
									doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
									is_active = true,
									created_by = User.Identity.Name,
									created_date = DateTime.Now,
									updated_by = User.Identity.Name,
									updated_date = DateTime.Now
								});
								break;
							}
						}


						try
						{
							// The status change, note and upload are committed together in this
							// single save; both catch blocks rethrow unchanged.
							db.SaveChanges();
						}
						catch (System.Data.Entity.Validation.DbEntityValidationException)
						{
							throw;
						}
						catch (Exception)
						{
							throw;
						}
					}
					#endregion
                }
			}

			return RedirectToAction("Index", "Home");
		}



		[CustomAuthorize]
		public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license) //airworthiness
		{
			ViewBag.Logs = true;
			// Indexing [0] requires GetButtonDelivered to return at least one action; that first
			// button is relabelled "OK".
			List<WorkflowAction> lwa = WorkflowAction.GetButtonDelivered();
			lwa[0].name = "OK";
			ViewBag.WFActions = lwa;
			ViewBag.CheckingRegNo = false;
			ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
			SPPLApprovalFormViewModel result = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
			result.wf_activity_name = "ACT05";
			TempData["approval_data"] = result;
			return View("Approval", result);
		}

		[AcceptVerbs(HttpVerbs.Post)]
		[CustomAuthorize]
		[HttpPost()]
		[ValidateAntiForgeryToken()]
		public ActionResult ApprovalAct05(SPPLApprovalFormViewModel model)
		{
			// Ids come from the TempData copy set by the GET ApprovalAct05, so the posted form
			// cannot redirect the update to another licence; a copy of another licence (an approval
			// page opened later in the same session) sends the post to the error page.
			SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
			if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
			{
				return RedirectToAction("InternalError", "Error");
			}

			if (ModelState.IsValid)
			{
                string new_status = "", next_status = "";
                // After this step the licence status becomes FINISHED.
                new_status = next_status = WorkflowStatus.FINISHED;

				string input = "0";

				try
				{
					// Unlike ACT04, the caller passed to the workflow service here is the
					// signed-in user's name.
					input = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name); //approved
				}
				catch (Exception)
				{
					return RedirectToAction("InternalError", "Error");
				}

				if (input == "1")
				{
					#region current license revision
					using (DbEntities db = new DbEntities())
					{
						t_trx_license my_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
						//update current license
						my_license.id_wf_status = new_status;
						my_license.updated_by = User.Identity.Name;
						my_license.updated_date = DateTime.Now;
						// accepted_by is the only value taken from the posted form and written to
						// the licence.
						my_license.accepted_by = model.TrxLicenseViewModel.accepted_by;

						try
						{
							db.SaveChanges();
						}
						catch (System.Data.Entity.Validation.DbEntityValidationException)
						{
							throw;
						}
						catch (Exception)
						{
							throw;
						}
					}
					#endregion
				}
			}

			return RedirectToAction("Index", "Home");
		}
	}
}
