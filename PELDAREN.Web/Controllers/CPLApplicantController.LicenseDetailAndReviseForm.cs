/*
 * Builds the data for a commercial pilot licence revision screen and serves that screen. The
 * private loader reads the licence record by its id and the workflow item by its serial number. It
 * then uses the licence to reach the applicant and reads every per-licence list: ratings, PPC,
 * medical certificates, uploaded documents and technical note. It also puts dropdown lists into
 * ViewBag. Revise calls the loader first, adds more ViewBag entries, fixes the workflow activity
 * and keeps the model in TempData before rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.Web.Routing;
using System.Data.Entity;
using PELDAREN.Models;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web.Helpers;
using System.Dynamic;
using Microsoft.Owin.Security;
using PELDAREN.Helpers;
using PELDAREN.Services;
using System.Drawing.Imaging;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class CPLApplicantController : Controller
    {
        /// <summary>
        /// The licence lookup must return a record, since its hours, applicant id and SOP type are
        /// read directly; the applicant must exist too, because its radio telephone number is
        /// copied.
        /// </summary>
        private CPLApprovalFormViewModel GetLicenseCPLDetailBySnAndId(string sn, string id_trx_license)
        {
            CPLApprovalFormViewModel model = new CPLApprovalFormViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Flying hours are kept on the model as text, not as a number.
            model.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours.ToString();
            model.cpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            model.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // A null or empty result becomes a one-item list holding a blank row flagged
            // is_history = true, so the view always gets at least one type-rating row.
            if (model.TrxLicAircraftTypeRatingViewModel == null || model.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                model.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel() { is_history = true });
            }
            model.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            // Instrument ratings get the same treatment: the view receives a single blank
            // is_history row instead of an empty or null list.
            if (model.TrxLicInstrumentRatingViewModel == null || model.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel() { is_history = true });
            }

            model.TrxLicTechnicalNoteViewModel = TrxLicTechnicalNoteDAL.GetTrxLicTechnicalNoteByLicenseId(id_trx_license);
            // A missing technical note is replaced by an empty instance, so the model never
            // carries null here.
            if (model.TrxLicTechnicalNoteViewModel == null)
            {
                model.TrxLicTechnicalNoteViewModel = new TrxLicTechnicalNoteViewModel();
            }

            //Getting AIRCRAFT Grid Data
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            // The SOP type id comes from the loaded licence record.
            ViewBag.sop_type = model.TrxLicenseViewModel.id_sop_type;

            return model;
        }

        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            // The loader has already filled ViewBag, and the next lines assign ratingdrop,
            // airsimtypedrop and sop_type again from the same sources. AircraftOrSIM adds a third
            // list built from the air/sim lookup.
            CPLApprovalFormViewModel model = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The maximum upload size is read from the parameter table and passed to the view as
            // stored.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.sop_type = model.TrxLicenseViewModel.id_sop_type;
            ViewBag.IsDocumentUploadStatusDisabled = true;
            // The workflow activity is always set to "ACTR" on this screen, whatever the loaded
            // workflow item holds.
            model.wf_activity_name = "ACTR";
            // In MVC, TempData keeps the model for a later request and by default drops it once it
            // has been read.
            TempData["revise_data"] = model;
            return View("Revise", model);
        }
    }
}
