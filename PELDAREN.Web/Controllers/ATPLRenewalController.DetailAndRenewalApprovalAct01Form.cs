/*
 * Builds the approval screen for the first workflow activity of an ATPL license renewal. The
 * action calls a private helper that assembles one view model from many DAL lookups keyed by the
 * license transaction id and the workflow sn, and that also fills several ViewBag dropdowns. The
 * action then adds upload, workflow-action and medical-class data, tags the model with its
 * activity name, keeps it in TempData and renders the shared "RenewalApproval" view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Mvc;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Data.Entity;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        /// <summary>
        /// Besides returning the model, this also writes dropdown and skill entries into ViewBag,
        /// so it only makes sense inside an action that renders a view.
        /// </summary>
        private ATPLRenewalApprovalViewModel GetLicenseATPLRenewalDetailBySnAndId(string sn, string id_trx_license)
        {
            ATPLRenewalApprovalViewModel result = new ATPLRenewalApprovalViewModel();
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The transaction loaded above must not be null, because its total flying hours,
            // applicant id and SOP type all feed later lookups.
            result.total_flying_hours = result.TrxLicenseViewModel.total_flying_hours.ToString();
            result.atpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.radio_phone_no = result.Applicant.radio_telephone_number;
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            result.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            result.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // An empty or missing type-rating list is replaced by one blank row marked is_history,
            // so the model never carries an empty type-rating list.
            if(result.TrxLicAircraftTypeRatingViewModel == null || result.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                result.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                result.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel
                {
                    is_history = true
                });
            }
            result.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            result.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            result.TrxLicTechnicalNoteViewModel = TrxLicTechnicalNoteDAL.GetTrxLicTechnicalNoteByLicenseId(id_trx_license);
            // A missing technical note becomes an empty object, so later reads of its fields do
            // not hit null.
            if (result.TrxLicTechnicalNoteViewModel == null)
            {
                result.TrxLicTechnicalNoteViewModel = new TrxLicTechnicalNoteViewModel();
            }
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            result.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            // Instrument ratings get the same single is_history placeholder row as type ratings
            // when none are stored.
            if (result.TrxLicInstrumentRatingViewModel == null || result.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                result.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                result.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel
                {
                    is_history = true
                });
            }

            // Each SelectList takes a value field and a text field, for example the aircraft type
            // id as the value and its name as the shown text.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            // The three skill values are looked up by the transaction's SOP type, so they depend
            // on the transaction loaded at the top.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL04");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL03");
            return result;
        }

        [CustomAuthorize]
        public ActionResult RenewalApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var result = GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // The medical class list is filtered by the SOP type of the loaded transaction, so it
            // has to come after the helper call.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(result.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");
            result.wf_activity_name = "ACT01";
            // The activity name is set before the model goes into TempData, so the stored copy
            // holds "ACT01" for the next request that reads it.
            TempData["approval_data"] = result;
            // A named view is used, so this action does not look for a view named after itself.
            return View("RenewalApproval", result);
        }

    }
}
