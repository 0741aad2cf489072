/*
 * Serves the applicant technical-data screen through two kinds of actions. Four actions return
 * lookup data as JSON for the page's selects. Seven actions each load one section's records for a
 * license id, put option lists and a read-only flag in ViewBag, and render a named partial form.
 * None of these actions keeps state between calls, and each reads straight from DAL class methods
 * using its request arguments, so the page can fetch sections one at a time and in any order.
 */
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{


    public partial class ApplicantController : Controller
    {
        /// <summary>
        /// Returns as JSON the license numbers the applicant holds for the chosen license type.
        /// AllowGet is required because MVC otherwise refuses to send a JSON result in answer to a
        /// GET request.
        /// </summary>
        public ActionResult GetLicenseNoByLicenseType(string applicantID, string licenseType)
        {
            var model = TrxLicenseDAL.GetLicenseNoByLicenseType(applicantID, licenseType);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same JSON-over-GET pattern, keyed only by license type and resolved through
        /// the license-type mapping DAL.
        /// </summary>
        public ActionResult GetWTISopTypeByLicenseType(string licenseType)
        {
            var model = MstMappingLicenseTypeAndWTIDAL.GetWTISopTypeByLicenseType(licenseType);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the raw lookup rows of a group. GetAircraftCategoryRating builds its SelectList
        /// from the same group, so both show the same items when given the same groupName.
        /// </summary>
        public ActionResult GetAircraftCategoryRatingItem(string groupName)
        {
            var model = MstLookupDAL.GetLookupListByGroup(groupName);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetApplicantTechnicalData(string applicantID, string licenseNo, string licenseType)
        {
            var model = new MstApplicantTechnicalFormViewModel();
            // The license is wrapped in the form view model, so the client receives an object with
            // a License property rather than the bare license. Other members keep their default
            // values.
            model.License = TrxLicenseDAL.GetLicenseByLicenseNo(applicantID, licenseNo, licenseType);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// idTrxLicense selects the existing class-rating rows, and groupName chooses which lookup
        /// group fills the item dropdown.
        /// </summary>
        public ActionResult GetAircraftCategoryRating(string idTrxLicense, string groupName, string isAircraftCategoryRatingItemReadOnly)
        {

            #region Aircraft Category Rating


            #region Licensing Aircraft Category


            var modelAircraft = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingByLicenseId(idTrxLicense);

            // Each option's value is id_lookup and its shown text is lookup_value, so a posted
            // selection carries the lookup id.
            ViewBag.AircraftCategoryRatingItems = new SelectList(MstLookupDAL.GetLookupListByGroup(groupName), "id_lookup",
                "lookup_value");

            #endregion


            #region View Mode Check
            // The flag is passed through as the raw string without parsing, and the partial view
            // decides which values mean read-only.
            ViewBag.IsAircraftCategoryRatingItemReadOnly = isAircraftCategoryRatingItemReadOnly;
            //View Mode
            #endregion


            return View("_AircraftClassRatingForm", modelAircraft);

            #endregion

        }

        public ActionResult GetAircraftTypeRating(string idTrxLicense, string isAircraftTypeRatingReadOnly)
        {

            #region Aircraft Type Rating


            #region Type Ratings


            var modelAircraftType = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingTechnicalByLicenseId(idTrxLicense);
            // Every master aircraft type is offered as an option, valued by id_mst_aircraft_type.
            ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            #endregion


            #region View Mode Check
            ViewBag.IsAircraftTypeRatingReadOnly = isAircraftTypeRatingReadOnly;

            #endregion


            return View("_LicAircraftTypeRatingForm", modelAircraftType);

            #endregion

        }

        public ActionResult GetPPCTypeRating(string idTrxLicense, string isPPCTypeRatingReadOnly)
        {

            #region PPC Type Rating


            #region Type Ratings


            // The ViewBag keys TypeRatings and AircraftOrSIM are also set by other actions. Each
            // request builds its own ViewBag, so they do not collide.
            var modelPPCType = TrxLicPpcDAL.GetListTrxLicPpcTechnicalByLicenseId(idTrxLicense);
            ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Here lookup_value is both the value and the text, so the saved position is the
            // display string itself rather than an id. The group name is fixed in code.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            #endregion


            #region View Mode Check
            ViewBag.IsPPCTypeRatingReadOnly = isPPCTypeRatingReadOnly;
            //Read Only

            #endregion


            return View("_PPCTypeRatingForm", modelPPCType);

            #endregion

        }

        public ActionResult GetInstrumentRating(string idTrxLicense, string isInstrumentRatingReadOnly)
        {

            #region Instrument Rating


            //Detail
            var modelInstrumentType = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingTechnicalByLicenseId(idTrxLicense);

            // Uses the same list as the PPC form, valued by id_lookup.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value"); //for instrument rating


            #region View Mode Check
            ViewBag.IsInstrumentRatingReadOnly = isInstrumentRatingReadOnly;


            #endregion


            return View("_LicInstrumentRatingForm", modelInstrumentType);

            #endregion

        }

        public ActionResult GetMedicalCertificate(string idTrxLicense, string isMedicalCertificateReadOnly)
        {

            #region Medical Certificate


            //Detail
            var modelMedicalCertificate =
                TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateTechnicalByLicenseId(idTrxLicense);

            // Medical class options come from the certificate DAL rather than the lookup table.
            // They are valued by med_val and shown as med_certi_name.
            ViewBag.CertificateClasses =
                new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name"
                    //for medical certificate
                    );

            #region View Mode Check
            ViewBag.IsMedicalCertificateReadOnly = isMedicalCertificateReadOnly;

            #endregion


            return View("_LicMedicalCertificateForm", modelMedicalCertificate);

            #endregion

        }

        public ActionResult GetEPC(string idTrxLicense, string isEPCReadOnly)
        {

            #region EPC


            //Detail
            var modelEpc =
                TrxLicEpcDAL.GetListTrxLicEpcTechnicalByLicenseId(idTrxLicense);

            // Levels are valued and shown by lookup_value, so the stored level is its text.
            ViewBag.Levels = new SelectList(MstLookupDAL.GetLevel(), "lookup_value", "lookup_value"); //for EPC rating

            #region View Mode Check
            ViewBag.IsEPCReadOnly = isEPCReadOnly;

            #endregion


            return View("_LicEPCForm", modelEpc);

            #endregion

        }

        public ActionResult GetRecurrentTypeOfAircraft(string idTrxLicense, string isRecurrentTypeOfAircraftReadOnly)
        {

            #region recurrent Type of Aircraft
            #region Type Ratings


            //Detail
            var modelRecurrentTypeOfAircraft =
                TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftTechnicalByLicenseId(idTrxLicense);
            // Mirrors GetAircraftTypeRating: the rows for the license plus the full master
            // aircraft type list, rendered in this section's own partial.
            ViewBag.TypeRatings =
                new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type",
                    "aircraft_type");

            #endregion

            #region View Mode Check
            ViewBag.IsRecurrentTypeOfAircraftReadOnly = isRecurrentTypeOfAircraftReadOnly;


            #endregion
            return View("_LicRecurrentTypeOfAircraftForm", modelRecurrentTypeOfAircraft);

            #endregion

        }
    }
}
