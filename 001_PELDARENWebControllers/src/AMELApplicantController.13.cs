using BotDetect;
using PELDAREN.Customs;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Reports;
using PELDAREN.Services;
using PELDAREN.Services.Validation;
using PELDAREN.Web.Helpers;
using PELDAREN.Web.Models;
using PELDAREN.ViewModels;
using ILocalizationService = PELDAREN.Services.ILocalizationService;
using LocalizationService = PELDAREN.Services.LocalizationService;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Microsoft.Ajax.Utilities;
using WebGrease;
using System.Data.SqlClient;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// Loads the submitted application by serial number and transaction id and reopens it for
        /// editing, so the view is never read-only here.
        /// </summary>
        public async Task<ActionResult> Revise(string p_sn, string p_id_trx_license)
        {
            var model = await GetLicenseAMELDetailBySnAndId(p_sn, p_id_trx_license);
            // The loaded model is kept in TempData so the next request can read it back once, on
            // the post that saves the revision.
            TempData["revise_data"] = model;
            ViewBag.ReadOnly = false;
            return View(model);
        }

        public async Task<ActionResult> Renewal(string id_mst_license, string id_applicant)
        {

            #region CONTROLLER LICENSE AMEL

            AMELFormViewModel model = new AMELFormViewModel();

            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModelAMEL = TrxLicenseDAL.GetMstToTrxLicenseById(id_mst_license);

            List<TrxLicExamBasicTrainingViewModel> ListBasicTraining = TrxLicExamBasicTrainingDAL.GetListMstLicExamBasicTrainingToTrxByJoinLookupIdApplicant(id_applicant);

            string basic_knowladge = ExamTrainingType.BasicKnowladge;
            // Training rows are split by type from one list, so a row whose type matches none of
            // the three constants shows in no section.
            model.BasicKnowladgeTraining = ListBasicTraining.Where(a => a.id_type_basic_training == basic_knowladge).ToList();
            // When no history of this type exists, one blank row with is_history false is added so
            // the form always shows one entry to fill in.
            if (model.BasicKnowladgeTraining == null || model.BasicKnowladgeTraining.Count() == 0)
            {
                model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel
                {
                    is_history = false
                });
            }
            string aircraft = ExamTrainingType.AricraftType;
            model.AircraftTypeRatingTraining = ListBasicTraining.Where(a => a.id_type_basic_training == aircraft).ToList();
            if (model.AircraftTypeRatingTraining == null || model.AircraftTypeRatingTraining.Count() == 0)
            {
                model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel
                {
                    is_history = false
                });
            }
            string recurrent = ExamTrainingType.Recurrent;
            model.RecurrentTraining = ListBasicTraining.Where(a => a.id_type_basic_training == recurrent).ToList();
            if (model.RecurrentTraining == null || model.RecurrentTraining.Count() == 0)
            {
                model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel
                {
                    is_history = false
                });
            }

            model.BasicCertificateExam = new List<BCEFormViewModel>();

            // Builds one exam entry per licence the applicant holds with the same SOP type and
            // licence type as the master licence being renewed.
            List<TrxLicenseViewModel> GetListLicense = TrxLicenseDAL.GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModelAMEL.id_sop_type,
                                                                                                                      model.TrxLicenseViewModelAMEL.id_license_type,
                                                                                                                      model.TrxLicenseViewModelAMEL.id_applicant
                                                                                                                    );

            foreach (TrxLicenseViewModel License in GetListLicense)
            {
                var bce = new BCEFormViewModel();
                bce.TrxLicenseViewModel = License;

                var getList = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(License.id_trx_license);

                // Only the selected certificate row supplies the attendance and exam numbers; with
                // none selected both stay null.
                bce.exam_attandance_number = getList.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                bce.exam_number = getList.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();

                model.BasicCertificateExam.Add(bce);
            }

            model.LastExam = new RLEFormViewModel();
            // The last exam is taken from the most recent matching licence, looked up by the same
            // SOP type, licence type and applicant as the list above.
            model.LastExam.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModelAMEL.id_sop_type, model.TrxLicenseViewModelAMEL.id_license_type, model.TrxLicenseViewModelAMEL.id_applicant);
            model.TrxLicExamBasicCertificateViewModel = await TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxJoinLookupAndTypeRatingByIdApplicant(model.TrxLicenseViewModelAMEL.id_sop_type, model.TrxLicenseViewModelAMEL.id_license_type, model.TrxLicenseViewModelAMEL.id_applicant);

            // Renders the "_Renewal" view by name rather than a view named after this action.
            return View("_Renewal", model);

            #endregion
        }
    }
}
