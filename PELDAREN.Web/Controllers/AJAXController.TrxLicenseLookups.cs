/*
 * Serves HTTP POST requests that return HTML fragments for the sections of a license form:
 * instrument and type ratings, competency checks, training records, class ratings, medical
 * certificates and PPC entries. Each action loads rows from a DAL class, keyed by a master license
 * id, a transaction license id or a lookup group. It then puts any dropdown options into ViewBag
 * as SelectLists and renders a partial view from another controller's view folder. The actions
 * share no state between requests, so the client can call them in any order.
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Filters;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        #region TRX LICENSE INSTRUMENT RATING
        [System.Web.Mvc.HttpPost]
        public ActionResult GetInstrumentRatingMstLicense(string id_mst_license)
        {
            // Loads the stored instrument ratings for the master license, already shaped as
            // transaction view models, so the partial can prefill them.
            List<TrxLicInstrumentRatingViewModel> modelTrxLicInstrumentRating = TrxLicInstrumentRatingDAL.GetDataByLicenseIdToTrxInstrument(id_mst_license);
            // Both checks are needed. A null list or an empty list would otherwise throw on the
            // [0] access, and in either case sop_type is simply left unset in ViewBag.
            if (modelTrxLicInstrumentRating != null)
                //error jika kosong, harus cek dlu jika ada isi
                if (modelTrxLicInstrumentRating.Count > 0)
                    ViewBag.sop_type = modelTrxLicInstrumentRating[0].id_sop_type;

            // Options for the aircraft/simulator choice, with id_lookup as the posted value and
            // lookup_value as the shown text.
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The relative path reaches into the TrxRegisterForm view folder, so this partial is
            // shared with that controller's pages.
            return View("../TrxRegisterForm/_LicInstrumentRattingForm", modelTrxLicInstrumentRating);
        }
        #endregion

        #region TRX LICENSE TYPE RATING
        /// <summary>
        /// Works like the instrument rating action: sop_type comes from the first stored rating
        /// only, and the dropdown lists every master aircraft type.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetTypeRatingMstLicense(string id_mst_license)
        {
            //cari master aircraft type dengan license id ini
            List<TrxLicAircraftTypeRatingViewModel> modelTrxLicAircraftTypeRating = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRating(id_mst_license);
            // Same guard as in the instrument rating action, so that an empty result leaves
            // sop_type unset instead of throwing.
            if (modelTrxLicAircraftTypeRating != null)
            //error jika kosong, harus cek dlu jika ada isi
                if (modelTrxLicAircraftTypeRating.Count > 0)
                    ViewBag.sop_type = modelTrxLicAircraftTypeRating[0].id_sop_type;

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return View("../TrxRegisterForm/_LicAircraftTypeRattingForm", modelTrxLicAircraftTypeRating);
        }

        /// <summary>
        /// Renders the multi-rating form, which unlike the single type-rating form gets an extra
        /// blank row and a category-filtered dropdown.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetMultiTypeRatingMstLicense(string id_mst_license)
        {
            //cari master aircraft type dengan license id ini
            List<TrxLicAircraftTypeRatingViewModel> modelTrxLicAircraftTypeRating = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRating(id_mst_license);
            string id_type_rating = "";
            if (modelTrxLicAircraftTypeRating != null)
            {
                // Only the first row is read. Its id_sop_type is taken as the value for the whole
                // form.
                if (modelTrxLicAircraftTypeRating.Count > 0)
                {
                    //pasti langsung ada 1
                    id_type_rating = modelTrxLicAircraftTypeRating[0].id_type_rating;
                    ViewBag.sop_type = modelTrxLicAircraftTypeRating[0].id_sop_type;
                }
            }
            // Appends an empty view model at the end of the list. For example, two stored ratings
            // give three rows, the last one blank for a new entry.
            modelTrxLicAircraftTypeRating.Add(new TrxLicAircraftTypeRatingViewModel());
            // The aircraft type options are limited to the master ratings in category "ACR13", not
            // the full list used by GetTypeRatingMstLicense.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingListByCategory("ACR13"), "id_mst_aircraft_type", "aircraft_type");
            return View("../TrxRegisterForm/_LicAircraftTypeMultiRattingForm", modelTrxLicAircraftTypeRating);
        }


        /// <summary>
        /// Nothing stored is read here. The form starts with exactly one row tied to the given
        /// transaction license.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetTypeRatingTrxLicense(string id_applicant,string id_trx_license)
        {
            List<TrxLicAircraftTypeRatingViewModel> modelTrxLicAircraftTypeRating = new List<TrxLicAircraftTypeRatingViewModel>();
            TrxLicAircraftTypeRatingViewModel model = new TrxLicAircraftTypeRatingViewModel();
            // Only id_trx_license is filled in, so that the row the view posts back can be linked
            // to its license.
            model.id_trx_license = id_trx_license;
            modelTrxLicAircraftTypeRating.Add(model);

            // The overload that takes id_applicant supplies the aircraft type choices for this
            // form.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(id_applicant), "id_mst_aircraft_type", "aircraft_type");
            return View("../MstRegisterForm/_LicAircraftTypeRatingCertPilotFrom", modelTrxLicAircraftTypeRating);
        }
        #endregion

        #region TRX LICENSE COMPETENCY CHECKS

        /// <summary>
        /// The competency check rows loaded here serve both as the model and as the source of the
        /// history dropdown.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetCompetencyChecksMstLicense(string id_mst_license)
        {
            //cari trx license competency dengan license id ini
            List<TrxLicCompetencyCheckViewModel> modelTrxLicCompetencyCheck = TrxLicCompetencyCheckDAL.GetDataByLicenseIdToTrxCompetencyCheck(id_mst_license);
            
            // The dropdown options come from the same list just loaded, using its id_rating and
            // rating properties, so only ratings already on this license appear.
            ViewBag.HistoryOfTypeAircraftCom = new SelectList(modelTrxLicCompetencyCheck, "id_rating", "rating");

            return View("../TrxRegisterForm/_LicCompetencyCheckForm", modelTrxLicCompetencyCheck);
        }

        /// <summary>
        /// Same as GetCompetencyChecksMstLicense, plus an aircraft/simulator dropdown, and it
        /// renders the FELApplicant version of the form.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetCompetencyChecksMstLicenseFEL(string id_mst_license)
        {
            //cari trx license competency dengan license id ini
            List<TrxLicCompetencyCheckViewModel> modelTrxLicCompetencyCheck = TrxLicCompetencyCheckDAL.GetDataByLicenseIdToTrxCompetencyCheck(id_mst_license);

            ViewBag.HistoryOfTypeAircraftCom = new SelectList(modelTrxLicCompetencyCheck, "id_rating", "rating");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            return View("../FELApplicant/_LicAirCompetencyCheckForm", modelTrxLicCompetencyCheck);
        }
        #endregion

        #region TRX LICENSE CREW EMERGENCY TRAINING

        [System.Web.Mvc.HttpPost]
        public ActionResult GetCrewEmergencyTrainingMstLicense(string id_mst_license)
        {
            // A plain pass-through: the loaded list becomes the model, with no ViewBag data.
            List<TrxLicCrewEmergencyTrainingViewModel> modelTrxLicCrewEmergencyTraining = TrxLicCrewEmergencyTrainingDAL.GetDataByLicenseIdToTrxCrewEmergencyTraining(id_mst_license);

            return View("../TrxRegisterForm/_LicCrewEmergencyTrainingForm", modelTrxLicCrewEmergencyTraining);
        }

       

        #endregion

        #region TRX LICENSE AVIATION SECURITY

        [System.Web.Mvc.HttpPost]
        public ActionResult GetAviationSecurityMstLicense(string id_mst_license)
        {
            // A plain pass-through like the crew emergency training action: no dropdowns are
            // prepared.
            List<TrxLicAviationSecurityViewModel> modelTrxLicAviationSecurity = TrxLicAviationSecurityDAL.GetDataByLicenseIdToTrxAviationSecurity(id_mst_license);

            return View("../TrxRegisterForm/_LicAviationSecurityForm", modelTrxLicAviationSecurity);
        }

        #endregion

        #region TRX LICENSE DANGEROUS GOOD

        [System.Web.Mvc.HttpPost]
        public ActionResult GetDangerousGoodMstLicense(string id_mst_license)
        {
            List<TrxLicDangerousGoodsViewModel> modelTrxLicDangerousGoods = TrxLicDangerousGoodsDAL.GetDataByLicenseIdToTrxDangerousGoods(id_mst_license);

            return View("../TrxRegisterForm/_LicDangerousGoodsForm", modelTrxLicDangerousGoods);
        }

        #endregion

        #region TRX LICENSE CREW RESOURCE MANAGEMENT

        [System.Web.Mvc.HttpPost]
        public ActionResult GetCrewResourcheMstLicense(string id_mst_license)
        {
            // Loads the crew resource management records for the master license and hands them to
            // the partial unchanged.
            List<TrxLicCrewResourceManagementViewModel> modelTrxLicCrewResourceManagement = TrxLicCrewResourceManagementDAL.GetDataByLicenseIdToTrxCrewResourceManagement(id_mst_license);

            return View("../TrxRegisterForm/_LicCrewResourceManagementForm", modelTrxLicCrewResourceManagement);
        }

        #endregion

        #region TRX LICENSE DISPATCH RESOURCE MANAGEMENT

        [System.Web.Mvc.HttpPost]
        public ActionResult GetDispatchMstLicense(string id_mst_license)
        {
            // Loads the dispatch resource management records the same way, with no extra view
            // data.
            List<TrxLicDispatchResourceManagementViewModel> modelTrxLicDispatch = TrxLicDispatchResourceManagementDAL.GetDataByLicenseIdToTrxDipatch(id_mst_license);

            return View("../TrxRegisterForm/_LicDispatchResourceManagementForm", modelTrxLicDispatch);
        }

        #endregion

        #region TRX AIRCRAFT RATING
        /// <summary>
        /// Takes a lookup group from the client, not a license id, and returns an empty
        /// class-rating form.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetListAircraftClassRatting(string lookupGroup)
        {
            List<TrxLicAircraftCategoryRatingViewModel> modelTrxLicAircraftCategoryRating = new List<TrxLicAircraftCategoryRatingViewModel>();
            // A single placeholder row built with two empty strings, so the form shows one blank
            // entry to fill in.
            modelTrxLicAircraftCategoryRating.Add(new TrxLicAircraftCategoryRatingViewModel("", ""));

            // Whichever lookup group the client sends decides the class-rating options.
            ViewBag.id_class_rating = new SelectList(MstLookupDAL.GetLookupListByGroup(lookupGroup), "id_lookup", "lookup_value");
            return View("../TrxRegisterForm/_AircraftClassRatingForm", modelTrxLicAircraftCategoryRating);
        }

        [System.Web.Mvc.HttpPost]
        public ActionResult GetListAircraftClassRattingWithExisting(string id_mst_license)
        {
            // The license record is read only for its aircraft_category_rating, which filters the
            // dropdown below.
            MstLicenseViewModel modelMstLicense = MstLicenseDAL.GetDataByLicenseId(id_mst_license);
            // Existing class ratings of the master license are loaded as transaction rows, so the
            // form opens prefilled.
            List<TrxLicAircraftCategoryRatingViewModel> modelTrxLicAircraftCategoryRating = MstLicAircraftCategoryRatingDAL.GetDataByLicenseIdToTrx(id_mst_license);
           
            // The options are limited to the class-rating lookups for this license's aircraft
            // category.
            ViewBag.id_class_rating = new SelectList(MstLookupDAL.GetLookupListByGroupClassRating(modelMstLicense.aircraft_category_rating), "id_lookup", "lookup_value");
            // Renders the CCRPApplicant version of the class-rating form, not the TrxRegisterForm
            // one used by GetListAircraftClassRatting.
            return View("../CCRPApplicant/_AircraftClassRatingForm", modelTrxLicAircraftCategoryRating);
        }
        #endregion
        

        #region TRX LICENSE MEDICAL CHECK

        [System.Web.Mvc.HttpPost]
        public ActionResult GetListMedicalCertificateByTrxLicense(string id_trx_license)
        {
            // Returns every medical certificate row for the transaction license, for the list
            // form.
            List<TrxLicMedicalCertificateViewModel> modelTrxLicMedicalCertificate = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            return View("../TrxRegisterForm/_LicMedicalCertificateForm", modelTrxLicMedicalCertificate);
        }

        [System.Web.Mvc.HttpPost]
        public ActionResult GetMedicalCertificateByTrxLicense(string id_trx_license)
        {
            // Loads a single medical certificate view model, not a list, because the
            // MstRegisterForm partial expects one object.
            TrxLicMedicalCertificateViewModel modelTrxLicMedicalCertificate = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);

            return View("../MstRegisterForm/_MedicalCheckForm", modelTrxLicMedicalCertificate);
        }
        #endregion

        #region PPC
        /// <summary>
        /// Like GetListAircraftClassRatting, the form starts with one blank row built from two
        /// empty strings.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult GetListPPCRatting(string lookupGroup)
        {
            List<TrxLicPpcViewModel> modelTrxLicPpc = new List<TrxLicPpcViewModel>();
            modelTrxLicPpc.Add(new TrxLicPpcViewModel("", ""));

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The "Position / PIC" lookup uses lookup_value both as the posted value and as the
            // text, so the saved value is the shown label.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            
            return View("../TrxRegisterForm/_PPCTypeRatingForm", modelTrxLicPpc);
        }
        #endregion
    }
}
