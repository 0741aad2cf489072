/*
 * Builds the data behind the SPPL license revise form. Revise calls GetLicenseSPPLDetailBySnAndId,
 * which fills one SPPLApprovalFormViewModel from DAL lookups keyed by the license id, with the
 * workflow read by serial number. The helper also fills ViewBag dropdowns. Revise then adds its
 * own ViewBag entries, keeps the model in TempData and renders the Revise view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        [CustomAuthorize]
        private SPPLApprovalFormViewModel GetLicenseSPPLDetailBySnAndId(string sn, string id_trx_license)
        {
            SPPLApprovalFormViewModel model = new SPPLApprovalFormViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The license record must exist for this id: its flying hours are copied as text here,
            // and its id_applicant drives the applicant lookup below.
            model.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours.ToString();
            model.ppl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The upload model is created empty rather than loaded, so the form opens with no
            // pending upload.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            model.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // With no stored type ratings, whether null or empty, one placeholder row marked
            // is_history is added so the form still shows a row. For example, a license with zero
            // ratings ends up with a list of count 1.
            if (model.TrxLicAircraftTypeRatingViewModel == null || model.TrxLicAircraftTypeRatingViewModel.Count() <= 0)
            {
                model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                model.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel
                {
                    is_history = true,
                });
            }

            model.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);

            // Instrument ratings get the same placeholder rule as type ratings.
            if (model.TrxLicInstrumentRatingViewModel == null || model.TrxLicInstrumentRatingViewModel.Count() <= 0)
            {
                model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel
                {
                    is_history = true,
                });
            }

            // Most dropdowns use id_lookup as the value and lookup_value as the text, while
            // PositionOrPIC uses lookup_value for both.
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            return model;
        }

        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The helper writes ViewBag too, so where it and Revise set the same key, the later
            // assignment is the one the view sees.
            SPPLApprovalFormViewModel model = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Minimum dates for the three skill codes are each resolved through the license's
            // id_sop_type.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewBag.SKILL02 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL02");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL03");
            // The upload size limit comes from the MAX_FILE_UPLOAD_SIZE parameter.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // TempData holds the model for the following request, so a later action can read back
            // the data shown on this form.
            TempData["revise_data"] = model;
            return View("Revise", model);
        }
    }
}
