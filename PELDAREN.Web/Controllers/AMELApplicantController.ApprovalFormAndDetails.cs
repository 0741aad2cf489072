/*
 * Builds the AMEL approval screen for one licence. ApprovalForm sets view flags and workflow
 * actions, then calls GetLicenseAMELDetailBySnAndId, which reads the licence's SOP type code and
 * picks a loader: MapingRenewalInitial for "WL38", otherwise GetLicenseAMELRenewalDetailBySnAndId.
 * The renewal loader fills the view model from many DAL lookups: applicant, training, basic
 * certificates, last exam, notes, workflow and uploaded documents. ApprovalForm then stamps
 * activity ACT03 on the model, keeps it in TempData and renders the Approval view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        #region Approval
        /// <summary>
        /// Needs both the workflow serial number and the licence id; the serial number only matters
        /// to the workflow lookup in the renewal loader.
        /// </summary>
        public async Task<ActionResult> ApprovalForm(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;

            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first returned action for this screen, so the list must hold at least
            // one action or indexing throws.
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;

            // get license basic data
            AMELFormViewModel model = await this.GetLicenseAMELDetailBySnAndId(p_sn, p_id_trx_license);            

            model.wf_activity_name = "ACT03";
            // TempData carries the model to the next request, where it can be read back once.
            TempData["approval_data"] = model;
            return View(@"Approval", model);
        }
        /// <summary>
        /// The licence fetched here only chooses the branch; both loaders return a fresh model, so
        /// this one is discarded.
        /// </summary>
        public async Task<AMELFormViewModel> GetLicenseAMELDetailBySnAndId(string sn, string id_trx_license)
        {
            // get license basic data
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            if (model.TrxLicenseViewModel.id_sop_type == "WL38")
            {
                model = await this.MapingRenewalInitial(sn, id_trx_license);
            }
            else
            {
                model = await this.GetLicenseAMELRenewalDetailBySnAndId(sn, id_trx_license);
            }

            return model;
        }
        public async Task<AMELFormViewModel> GetLicenseAMELRenewalDetailBySnAndId(string sn, string id_trx_license)
        {
            // get license basic data
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The applicant is looked up through the licence's id_applicant, so the licence must
            // load first.
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            
            // BK, ATR, Recurrent
            List<TrxLicExamBasicTrainingViewModel> resultTraining = TrxLicExamBasicTrainingDAL.GetListTrxLicExamBasicTrainingByJoinLookupLicenseId(id_trx_license);
            string basic_knowladge = ExamTrainingType.BasicKnowladge;
            // All training rows are fetched once and split in memory by type code into the three
            // lists.
            model.BasicKnowladgeTraining = resultTraining.Where(a => a.id_type_basic_training == basic_knowladge).ToList();
            // An empty list gets one blank entry so the view always has a row to show.
            if (model.BasicKnowladgeTraining == null || model.BasicKnowladgeTraining.Count() == 0) {
                model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }
            string aircraft = ExamTrainingType.AricraftType;
            model.AircraftTypeRatingTraining = resultTraining.Where(a => a.id_type_basic_training == aircraft).ToList();
            // Same single blank entry as the basic knowledge list when no rows match.
            if (model.AircraftTypeRatingTraining == null || model.AircraftTypeRatingTraining.Count() == 0)
            {
                model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }
            string recurrent = ExamTrainingType.Recurrent;
            model.RecurrentTraining = resultTraining.Where(a => a.id_type_basic_training == recurrent).ToList();
            // Same single blank entry when no recurrent training rows match.
            if (model.RecurrentTraining == null || model.RecurrentTraining.Count() == 0)
            {
                model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            // Basic Certificate
            model.BasicCertificateExam = new List<BCEFormViewModel>();
            // One basic certificate entry is built per earlier licence of the licence type and
            // applicant, so an applicant with none gets an empty list.
            List<TrxLicenseViewModel> licenses = TrxLicenseDAL.GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.id_applicant);
            foreach (TrxLicenseViewModel license in licenses)
            {
                BCEFormViewModel item = new BCEFormViewModel();
                item.TrxLicenseViewModel = license;
                List<TrxLicExamBasicCertificateViewModel> resultItems = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(license.id_trx_license);                
                // Takes the attendance number of the first selected certificate; with none
                // selected it stays null.
                item.exam_attandance_number = resultItems.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                // Read from the same selected entries, so the two numbers match while only one
                // entry is selected.
                item.exam_number = resultItems.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();

                model.BasicCertificateExam.Add(item);
            }

            // Last Exam
            model.LastExam = new RLEFormViewModel();
            // The last exam is the applicant's most recent licence of the licence type.
            model.LastExam.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.id_applicant);
            // Unlike the per-licence query in the loop, this one is keyed by applicant, SOP type
            // and licence type.
            model.TrxLicExamBasicCertificateViewModel = await TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxJoinLookupAndTypeRatingByIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.id_applicant);

            // License Notes
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);

            // WF
            if ((sn != null) && (sn != ""))
            {
                // Workflow data is loaded only for a non-empty serial number; otherwise
                // TrxWfViewModel keeps its default.
                model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            }

            // Document
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // An empty upload model gives the page's upload form something to bind to.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            // Set inside the loader, so every action that renders this model shows the page
            // read-only.
            ViewBag.ReadOnly = true;

            return model;
        }
        #endregion
    }
}
