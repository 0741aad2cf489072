/*
 * Serves partial HTML fragments for AJAX calls that fill the license rating, PPC, recurrent-type,
 * familiarization-flight, medical-certificate and document-upload sections of the register and
 * history forms. Each action loads rows through a DAL class by license id, applicant id or both,
 * puts dropdown data and flags in ViewBag, and renders a partial view from another controller's
 * view folder with those rows as the model. The actions share no state apart from the per-request
 * ViewBag, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System.Security.Claims;
using Microsoft.Owin.Security;
using PELDAREN.Models;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {


        /// <summary>
        /// Rows are filtered by both license and applicant; the class-rating dropdown posts
        /// id_lookup and shows lookup_value.
        /// </summary>
        public ActionResult GetAircraftClassRattingByMstLicenseAndIdApplicant(string id_mst_license, string id_applicant)
        {

            List<TrxLicAircraftCategoryRatingViewModel> vm =
            MstLicAircraftCategoryRatingDAL.GetDataByLicenseIdAndIdApplicantToTrx(id_mst_license, id_applicant);
            ViewBag.id_class_rating = new SelectList(MstLookupDAL.GetAircraftClassRattingList(), "id_lookup", "lookup_value");
            return View("../TrxHistoryForm/_AircraftClassRatingForm", vm);
        }

        /// <summary>
        /// Both arguments pass straight to the lookup query, which uses custom_filter to narrow the
        /// document list for the given SOP type.
        /// </summary>
        public ActionResult GetDocUploadByCustomFilter(string id_sop_type, string custom_filter)
        {
            var vm = MstLookupDAL.GetDocListByLookupId(id_sop_type, custom_filter);

            ViewBag.id_class_rating = new SelectList(MstLookupDAL.GetAircraftClassRattingList(), "id_lookup", "lookup_value");
            return View("../MstRegisterForm/_DocUploadForm", vm);
        }
        public ActionResult GetPPCRattingByMstLicense(string id_mst_license)
            {

            List<TrxLicPpcViewModel> vm =
            MstLicPpcDAL.GetDataByLicenseIdToTrx(id_mst_license);

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The same field serves as value and text, so the form posts the displayed position
            // text rather than a lookup id.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            // The history options come from the same rows used as the model, so they list this
            // license's stored PPC ratings.
            ViewBag.HistoryOfPPC = new SelectList(vm, "id_ppc_type_rating", "ppc_type_rating");
            return View("../TrxRegisterForm/_PPCTypeRatingForm", vm);
        }
        public ActionResult GetMultiPPCRattingByMstLicense(string id_mst_license)
        {

            List<TrxLicPpcViewModel> vm =
            MstLicPpcDAL.GetDataByLicenseIdToTrx(id_mst_license);

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            ViewBag.HistoryOfPPC = new SelectList(vm, "id_ppc_type_rating", "ppc_type_rating");
            // The blank row is added after the history list is built, so it renders as an extra
            // empty entry but never as a dropdown option; two stored rows give three entries and
            // two options.
            vm.Add(new TrxLicPpcViewModel());
            return View("../TrxRegisterForm/_PPCTypeRatingForm", vm);
        }

        public ActionResult GetPPCRattingByMstLicenseAndIdApplicant(string id_mst_license, string id_applicant)
        {

            List<TrxLicPpcViewModel> vm =
            MstLicPpcDAL.GetDataByLicenseIdAndIdApplicantToTrx(id_mst_license, id_applicant);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            // History is queried by license alone, so its options can include PPC ratings outside
            // this applicant's filtered rows.
            var history = MstLicPpcDAL.GetDataByLicenseIdToTrx(id_mst_license);
            ViewBag.HistoryOfPPC = new SelectList(history, "id_ppc_type_rating", "ppc_type_rating");
            return View("../TrxRegisterForm/_PPCTypeRatingForm", vm);
        }

        public ActionResult GetReccurentTypeByMstLicense(string id_mst_license)
        {

            List<TrxLicRecurrentTypeOfAircraftViewModel> vm =
            MstReccurentTypeDAL.GetDataByLicenseIdToTrx(id_mst_license);
            // Options post id_rating and show the rating name.
            ViewBag.HistoryOfTypeAircraft = new SelectList(vm, "id_rating", "rating");
            return View("../TrxRegisterForm/_LicRecurrentTypeOfAircraftForm", vm);
        }

        public ActionResult GetFamilyFlightByMstLicense(string id_mst_license)
        {
            List<TrxLicFamiliarizationFlightViewModel> vm =
            MstFamiliarizationFlightDAL.GetDataByLicenseIdToTrx(id_mst_license);
            // Unlike the recurrent-type list, the text shown here is group_type_rating.
            ViewBag.HistoryOfTypeAircraft = new SelectList(vm, "id_rating", "group_type_rating");
            return View("../TrxRegisterForm/_LicFamiliarizationFlightForm", vm);
        }

        public ActionResult GetMedicalCheckByMstLicense(string id_mst_license, string id_sop_type = null)
        {

            List<TrxLicMedicalCertificateViewModel> vm =
            MstLicMedicalCertificateDAL.GetDataByLicenseIdToTrxMedic(id_mst_license);
            // Without an explicit SOP type, the first certificate row's type is used; an empty
            // result makes vm[0] throw ArgumentOutOfRangeException.
            ViewBag.sop_type = id_sop_type ?? vm[0].id_sop_type;
            return View("../TrxRegisterForm/_LicMedicalCertificateForm", vm);
        }
        public ActionResult GetMedicalCheckByLicenseId(string id_mst_license, bool is_history,string id_sop_type)
        {

            List<TrxLicMedicalCertificateViewModel> vm =
            MstLicMedicalCertificateDAL.GetDataByLicenseIdToTrxMedic(id_mst_license);

            ViewBag.sop_type = id_sop_type;
            // The caller's is_history flag goes to the view unchanged.
            ViewBag.HasLicenseMedicalCertificateHistory = is_history;
            return View("../TrxRegisterForm/_LicMedicalCertificateForm", vm);
        }

        public ActionResult GetMedicalCheckByMstLicenseAndSopType(string id_mst_license, string id_sop_type)
        {

            List<TrxLicMedicalCertificateViewModel> vm =
            MstLicMedicalCertificateDAL.GetDataByLicenseIdToTrxMedic(id_mst_license);
            // Unlike GetMedicalCheckByMstLicense, this action never falls back to a row's SOP
            // type.
            ViewBag.sop_type = id_sop_type;

            return View("../TrxRegisterForm/_LicMedicalCertificateForm", vm);
        }
        public ActionResult GetMedicalCheckByIdApplicant(string id_applicant, bool is_history, string id_sop_type = null)
        {

            // Certificates are found by applicant instead of license; when id_sop_type is omitted,
            // sop_type stays null.
            List<TrxLicMedicalCertificateViewModel> vm =
            MstLicMedicalCertificateDAL.GetDataByApplicantIdToTrxMedic(id_applicant);
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = is_history;
            return View("../TrxRegisterForm/_LicMedicalCertificateForm", vm);
        }
        
    }
}
