using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using Newtonsoft.Json;
using PELDAREN.Helpers;
using Microsoft.AspNet.Identity;
using PELDAREN.Services;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        public async Task<AMELFormViewModel> GetLicenseAMELRenewalDetailBySnAndId(string sn, string id_trx_license)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            //get id_sopy masih tipe angka ganti value
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            var TrxLicenseHisViewModel = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license);
            model.TrxLicenseViewModelAMEL = TrxLicenseDAL.GetMstToTrxLicenseById(TrxLicenseHisViewModel.id_trx_license_old); //MstToTrx data

            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);

            var model_licexambasictraining = TrxLicExamBasicTrainingDAL.GetListTrxLicExamBasicTrainingByJoinLookupLicenseId(id_trx_license);
            var basic_knowladge = ExamTrainingType.BasicKnowladge;
            model.BasicKnowladgeTraining = model_licexambasictraining.Where(a => a.id_exam_training_type == basic_knowladge).ToList();
            if (model.BasicKnowladgeTraining == null || model.BasicKnowladgeTraining.Count() == 0)
            {
                model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            var aircraft = ExamTrainingType.AricraftType;
            model.AircraftTypeRatingTraining = model_licexambasictraining.Where(a => a.id_exam_training_type == aircraft).ToList();
            if (model.AircraftTypeRatingTraining == null || model.AircraftTypeRatingTraining.Count() == 0)
            {
                model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            var recurrent = ExamTrainingType.Recurrent;
            model.RecurrentTraining = model_licexambasictraining.Where(a => a.id_exam_training_type == recurrent).ToList();
            if (model.RecurrentTraining == null || model.RecurrentTraining.Count() == 0)
            {
                model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            model.BasicCertificateExam = new List<BCEFormViewModel>();
            var model_mst_lics = TrxLicenseDAL.GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModelAMEL.id_sop_type, model.TrxLicenseViewModelAMEL.id_license_type, model.TrxLicenseViewModel.id_applicant);
            foreach (TrxLicenseViewModel model_mst_lic in model_mst_lics)
            {
                var bcef = new BCEFormViewModel();
                bcef.TrxLicenseViewModel = model_mst_lic; //Trx
                var model_licexamcert = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(model_mst_lic.id_trx_license); //MstToTrx
                bcef.exam_attandance_number = model_licexamcert.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                bcef.exam_number = model_licexamcert.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();
                model.BasicCertificateExam.Add(bcef); //add to view model, 1 id_applicant -> multi license
            }

            model.LastExam = new RLEFormViewModel();
            model.LastExam.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModelAMEL.id_license_type, model.TrxLicenseViewModelAMEL.id_applicant); //MstToTrx
            model.TrxLicExamBasicCertificateViewModel = await TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxJoinLookupAndTypeRatingByIdApplicant(model.TrxLicenseViewModelAMEL.id_sop_type, model.TrxLicenseViewModelAMEL.id_license_type, model.TrxLicenseViewModel.id_applicant); //MstToTrx
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // For Upload Document Section
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            ViewBag.ReadOnly = true;
            return model;
        }

        public async Task<ActionResult> EditLicenseAMEL(string p_sn, string p_id_trx_license)
        {
            var model = await GetLicenseAMELRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            TempData["revise_data"] = model;
            ViewBag.ReadOnly = false;
      
            return View(model);
        }
    }
}
