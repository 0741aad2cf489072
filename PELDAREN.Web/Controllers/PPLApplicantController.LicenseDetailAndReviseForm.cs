/*
 * Builds the data for the page where an applicant revises a PPL license transaction, and renders
 * that page. A private builder loads the license record, applicant, examination requests, aircraft
 * category ratings, medical certificates, notes, technical note, uploaded documents and the
 * workflow row for the serial number into one view model. It also writes dropdown lists and
 * per-skill minimum dates into ViewBag, so it only works inside a request. Revise adds its own
 * ViewBag settings, calls the builder, sets the activity name, keeps the model in TempData and
 * returns the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        private PPLApprovalFormViewModel GetLicensePPLDetailBySnAndId(string sn, string id_trx_license)
        {
            var result = new PPLApprovalFormViewModel();

            //Informasi License
            result.spl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            // id_trx_license must match an existing record, because the applicant lookup below
            // reads id_applicant from this result.
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.radio_phone_no = result.Applicant.radio_telephone_number;

            //View Bag Untuk Menampilkan DDL
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            //Informasi Applicant
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);

            //Detail PPL Permintaan Pemeriksaan
            result.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);

            //Detail PPL Aircraft Category Rating
            result.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);

            //Detail PPL Informasi Kelas 2 Medis
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            //Detail PPL Catatan Pilot atau Pertimbangan Tim Penguji
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);

            //Detail Technical Note
            result.TrxLicTechnicalNoteViewModel = TrxLicTechnicalNoteDAL.GetTrxLicTechnicalNoteByLicenseId(id_trx_license);
            // An empty technical note replaces a missing one, so the view can bind its fields
            // without null checks.
            if(result.TrxLicTechnicalNoteViewModel == null)
            {
                result.TrxLicTechnicalNoteViewModel = new TrxLicTechnicalNoteViewModel();
            }

            //Detail PPL Dokumen Diupload
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // The workflow row is found by the serial number alone, not by the license id.
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            // Instrument rating rows are loaded only for SOP type WL03. For any other type the
            // property is not set here.
            if (result.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                result.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
                // With no stored rows, exactly one placeholder row marked is_history is added, so
                // the form starts with one editable entry.
                if(result.TrxLicInstrumentRatingViewModel == null || result.TrxLicInstrumentRatingViewModel.Count() == 0)
                {
                    result.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                    result.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel() { is_history = true});
                }
            }

            // Each skill code gets its own minimum date, looked up for this license's SOP type and
            // passed to the view.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewBag.SKILL02 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL02");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL03");

            // An empty upload model gives the form something to bind new uploads to.
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            return result;
        }

        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            //Parameter Ukuran File Dokumen Upload
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            //View Bag Untuk Menampilkan DDL
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            // Unlike PositionOrPIC, which uses lookup_value as both value and text, this list
            // submits id_lookup.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            var TrxLicense = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            // This is set after the builder, so it replaces any activity name the builder
            // assigned.
            TrxLicense.wf_activity_name = "ACTR";

            ViewBag.sop_type = TrxLicense.TrxLicenseViewModel.id_sop_type;
            ViewBag.IsDocumentUploadStatusDisabled = true;
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            // TempData keeps the model for a later request until it is read there, unlike ViewBag,
            // which lasts only for this response.
            TempData["revise_data"] = TrxLicense;
            return View("Revise", TrxLicense);
        }
    }
}
