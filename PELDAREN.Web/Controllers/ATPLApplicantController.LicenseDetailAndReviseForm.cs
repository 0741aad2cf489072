/*
 * Builds the page model for reviewing an ATPL license application and shows it on the Revise page.
 * The private loader takes the license transaction id and pulls the license, its applicant, notes,
 * ratings, proficiency checks, medical certificates and uploaded documents. It takes the workflow
 * record by serial number. It also puts dropdown lists in ViewBag. Revise calls the loader, sets
 * the activity and upload limits, keeps the model in TempData and renders the view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]
    public partial class ATPLApplicantController : Controller
    {
        /// <summary>
        /// Writes ViewBag entries as well as returning the model, so any action calling it gets the
        /// dropdown data without asking for it.
        /// </summary>
        private ATPLApprovalViewModel GetLicenseATPLDetailBySnAndId(String sn, String id_trx_license)
        {

            var model = new ATPLApprovalViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Reads from the license record just loaded, so a license id with no match fails here
            // before anything else loads.
            model.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours.ToString();

            model.cpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);

            //Get Applicant
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            // The applicant id comes from the license record, which is why the license has to be
            // fetched before the applicant.
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);


            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);



            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);


        


            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Uses lookup_value as both value and text, so the form posts the displayed label
            // rather than an id.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            return model;
        }

        public ActionResult Revise(String p_sn, String p_id_trx_license)
        {

            var model = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);

            // Start Instrument Rating Insert
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // End Instrument Rating Insert

            model.wf_activity_name = "ACTR";

            // Takes param_value straight from the result, so the MAX_FILE_UPLOAD_SIZE parameter
            // row has to exist.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");

            // Kept in TempData so a following request can read the same model back without loading
            // it again.
            TempData["revise_data"] = model;
            return View("Revise", model);
        }
    }
}
