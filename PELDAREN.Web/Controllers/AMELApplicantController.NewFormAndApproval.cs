/*
 * Builds the view models behind two actions of the applicant license flow. NewForm gathers the
 * applicant, license category and type, document list, training rows, basic certificate exams and
 * latest license for an SOP type. It sends the user to Home when a license lookup returns null,
 * and otherwise stores the model in TempData under "register_data" and renders the default view.
 * Approval sets view flags and workflow actions, builds its model through MapingRenewalInitial,
 * tags it with an activity name, and stores it under "approval_data" before rendering the
 * "Approval" view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        public async Task<ActionResult> NewForm(string id_applicant, string id_sop_type)
        {
            // The hierarchy record for the SOP type supplies the license category and type copied
            // into the new license model; those values then drive the license queries further
            // down.
            var parameterData = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            var model = new AMELFormViewModel();
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel.id_applicant = id_applicant;
            model.TrxLicenseViewModel.id_license_category = parameterData.id_license_category;
            model.TrxLicenseViewModel.id_license_type = parameterData.id_license_type;
            model.TrxLicenseViewModel.id_sop_type = id_sop_type;
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // All of the applicant's training rows are fetched once here, then split by
            // id_type_basic_training into three separate lists.
            var trainings = TrxLicExamBasicTrainingDAL.GetListMstLicExamBasicTrainingToTrxByJoinLookupIdApplicant(id_applicant);

            //Basic KnowLadge Training
            var basic_knowladge = ExamTrainingType.BasicKnowladge;
            model.BasicKnowladgeTraining = trainings.Where(training => training.id_type_basic_training == basic_knowladge).ToList();
            // When the applicant has no rows of this type, one blank row is added so the list
            // always holds at least one entry; the two training groups below follow the same rule.
            if (model.BasicKnowladgeTraining == null || model.BasicKnowladgeTraining.Count() == 0)
            {
                model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            //Aircraft Type Rating Training
            var aircraft = ExamTrainingType.AricraftType;
            model.AircraftTypeRatingTraining = trainings.Where(training => training.id_type_basic_training == aircraft).ToList();
            if (model.AircraftTypeRatingTraining == null || model.AircraftTypeRatingTraining.Count() == 0)
            {
                model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            //Recurrent
            var recurrent = ExamTrainingType.Recurrent;
            model.RecurrentTraining = trainings.Where(training => training.id_type_basic_training == recurrent).ToList();
            if (model.RecurrentTraining == null || model.RecurrentTraining.Count() == 0)
            {
                model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            //Basic Certificate Exam
            model.BasicCertificateExam = new List<BCEFormViewModel>();
            var licenses = TrxLicenseDAL.GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(
                   model.TrxLicenseViewModel.id_sop_type,
                   model.TrxLicenseViewModel.id_license_type,
                   id_applicant
                   );
            // A null result abandons the partly built model and redirects to Home, while an empty
            // list simply leaves BasicCertificateExam empty.
            if (licenses == null)
            {
                return RedirectToAction("Index", "Home");
            }
            foreach (var license in licenses)
            {
                var bce = new BCEFormViewModel();
                bce.TrxLicenseViewModel = license;
                // Each license gets its own detail query, so the number of queries grows with the
                // number of licenses returned.
                var details = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(license.id_trx_license);
                // Only the first detail row flagged is_selected supplies the attendance and exam
                // numbers; when none is selected, both keep their default values.
                bce.exam_attandance_number = details.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                bce.exam_number = details.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();
                model.BasicCertificateExam.Add(bce);
            }

            //Recurrent
            model.LastExam = new RLEFormViewModel();
            // Fetches the most recent license for the same SOP type, license type and applicant; a
            // null result redirects to Home, as above.
            model.LastExam.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(
                   model.TrxLicenseViewModel.id_sop_type,
                   model.TrxLicenseViewModel.id_license_type,
                   id_applicant
                   );
            if (model.LastExam.TrxLicenseViewModel == null)
            {
                return RedirectToAction("Index", "Home");
            }
            model.TrxLicExamBasicCertificateViewModel = await TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxJoinLookupAndTypeRatingByIdApplicant(
                    model.TrxLicenseViewModel.id_sop_type,
                    model.TrxLicenseViewModel.id_license_type,
                    id_applicant
                   );

            // The upload size limit is read from the parameter table under this key and handed to
            // the view through ViewBag.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Keeping the model in TempData lets a following request read it back under this key.
            TempData["register_data"] = model;
            return View(model);
        }

        public async Task<ActionResult> Approval(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, true);
            // The renewal mapping builds the model from the serial number and license id before
            // the activity name is set on it.
            var model = await this.MapingRenewalInitial(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }
    }
}
