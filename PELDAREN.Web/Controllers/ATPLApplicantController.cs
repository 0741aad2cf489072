/*
 * Serves two pages of the ATPL applicant flow. Views loads an existing license record by serial
 * number and license id, sets display flags and dropdown lists, and renders the shared View
 * template under the ACTV activity name. Register builds a blank registration model for an
 * applicant, takes the license category and type from the hierarchy record of the SOP type, fills
 * the lookup lists and keeps the model in TempData for a following request.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]

    public partial class ATPLApplicantController : Controller
    {
        #region Views
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These flags switch sections of the View template: the remark log, upload status,
            // upload note and note creation are turned off, while the accept name and upload form
            // are turned on.
            ViewBag.RemarkLog = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            // Each dropdown posts the lookup id and shows the lookup value.
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ATPLApprovalViewModel vm = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            // Set after loading, so it replaces whatever activity name the loaded record carried.
            vm.wf_activity_name = "ACTV";

            return View("View", vm);
        }
        #endregion
        #region Register
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            //main object viewmodel
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            ATPLRegisterViewModel vm = new ATPLRegisterViewModel();
            // A new id is made on every Register call and upper-cased, so a GUID printed as 3f2a…
            // becomes 3F2A….
            vm.id_trx_license = System.Guid.NewGuid().ToString().ToUpper();
            vm.id_applicant = id_applicant;
            vm.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            vm.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            vm.id_sop_type = id_sop_type;

            //aplicant
            vm.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            vm.radio_phone_no = vm.Applicant.radio_telephone_number;

            vm.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            vm.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            // One empty type-rating row is added so the form opens with a row to fill, while the
            // other lists start empty.
            vm.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());
            vm.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            vm.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
            vm.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            vm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The applicant's earlier licenses for the hierarchy's license type and SOP type fill
            // the CPL license number dropdown.
            ViewBag.cpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, mstHierarchyLicenseViewModel.id_license_type, mstHierarchyLicenseViewModel.id_sop_type), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            // TempData keeps the model until it is read, so a following request can get back the
            // same id and lists.
            TempData["register_data"] = vm;
            return View(vm);
        }
        #endregion
    }
}
