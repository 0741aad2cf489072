/*
 * Answers AJAX requests by calling static DAL methods and returning the results either as JSON
 * (with GET allowed) or as partial views built on a model. Most lookup actions pass the request
 * strings straight to the DAL and return its list unchanged. The preview actions load a stored
 * upload record. When no extension is recorded, they take one from the file name, then render a
 * preview view or send the stored bytes with a PDF or JPEG content type. The tracking and logging
 * actions reshape DAL rows before returning them: they format dates, map status codes and split
 * messages, and add user details or paging data.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        /// <summary>
        /// Loads the existing PPC rows for the license and fills the two dropdown sources the
        /// partial form reads from ViewBag. Aircraft or simulator options use id_lookup as the
        /// value, while position options use the lookup text as both value and label.
        /// </summary>
        public ActionResult GetListPPCRattingWithExisting(string id_mst_license)
        {
            List<TrxLicPpcViewModel> result = MstLicPpcDAL.GetDataByLicenseIdToTrx(id_mst_license);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value", null);
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value", null);
            // The relative path reaches into the CCRPApplicant views folder, so that folder's
            // partial renders the existing rows.
            return View("../CCRPApplicant/_PPCTypeRatingForm", result);
        }

        public JsonResult GenerateLicenseNumber(string id_trx_license)
        {
            // The whole numbering logic lives in the DAL, and this action only serializes its
            // result.
            var license_number = MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(id_trx_license);
            return Json(license_number, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GenerateLOALicenseNumber(string id_trx_license, string id_mst_license_his)
        {
            // Like GenerateLicenseNumber, but the DAL also receives the license history id.
            var license_number = MstLicenseSequenceNumberDAL.GetGenerateLOALicenseNumber(id_trx_license,id_mst_license_his);
            return Json(license_number, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GenerateTACLicenseNumber(string id_trx_license)
        {
            var license_number = MstLicenseSequenceNumberDAL.GetGenerateTACLicenseNumber(id_trx_license);
            return Json(license_number, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetListPPCAircraftTypeRating(string id_type_rating, string type_rating_name)
        {
            // Builds a one-row list from the chosen type rating instead of reading the database,
            // so the partial renders a fresh, unsaved row.
            List<TrxLicPpcViewModel> result = new List<TrxLicPpcViewModel>();
            result.Add(new TrxLicPpcViewModel(id_type_rating, type_rating_name));
            // Dropdowns are filled the same way as in GetListPPCRattingWithExisting, so both forms
            // offer matching choices.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value", null);
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value", null);
            return View("../TrxRegisterForm/_PPCTypeRatingForm", result);
        }

        public ActionResult GetHisLicTypeByIdApplicanLicType(string idapplicant, string licensetype)
        {
            List<MstLookupViewModel> mstlookups = MstLookupDAL.GetHisLicTypeByIdApplicanLicType(idapplicant, licensetype);
            return Json(mstlookups, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetExamTypeList(string lookup_group)
        {
            List<MstLookupViewModel> mstlookups = MstLookupDAL.GetExamTypeList(lookup_group);
            return Json(mstlookups, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetReqLicenseTypeByLicenseType(string exam_type)
        {
            List<MstLookupViewModel> mstlookups = MstLicenseDAL.GetReqLicenseTypeByLicenseType(exam_type);
            return Json(mstlookups, JsonRequestBehavior.AllowGet);
        }

        public async Task<JsonResult> GetMstOrganizationByType(string org_type)
        {
            // Awaiting the DAL frees the request thread while the query runs.
            List<MstLookupViewModel> result = await MstOrganizationDAL.GetDataByType(org_type);

            return Json(result, JsonRequestBehavior.AllowGet);
        }
        public async Task<JsonResult> GetAllStateByCountryId(string id_country)
        {
            List<MstLocStateViewModel> result = await ApplicantManageDAL.GetAllStateByCountryIdAsync(id_country);

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public async Task<JsonResult> GetAllDistricByStateId(string id_state)
        {
            List<MstLocDistrictViewModel> result = await ApplicantManageDAL.GetAllDistricByStateIdAsync(id_state);
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetOldLicenseByIdApplicanAndLicenseType(string id_applicant, string id_license_type)
        {
            // The third DAL argument is passed as null here.
            List<MstLookupViewModel> mstlookups = MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, id_license_type, null);
            return Json(mstlookups, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetMstLicenseByIdMstLicense(string idmstlicense)
        {
            MstLicenseViewModel mstlookups = MstLookupDAL.GetMstLicenseByIdMstLicense(idmstlicense);
            return Json(mstlookups, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetTrxDocUploadById(string id_trx_uploaded_doc)
        {
            TrxUploadedDocumentViewModel model = TrxUploadedDocumentDAL.GetTrxUploadedDocumentById(id_trx_uploaded_doc);
            // When no record exists, the preview view receives a null model.
            if (model != null)
            {
                if (string.IsNullOrEmpty(model.doc_file_extension))
                {
                    // Takes the text after the last dot and lowercases it, so "Scan.Final.PDF"
                    // gives ".pdf". A name with no dot yields the whole name with a dot in front.
                    string[] list_filename = model.doc_file_name.Split('.');
                    model.doc_file_extension = "." + list_filename[list_filename.Length - 1].ToLower();
                }
            }
            return View("_PreviewDocUploadById", model);
        }

        public ActionResult GetTrxLicenseUploadById(string id_trx_license_upload)
        {
            // No extension fallback is applied here, so the view gets the record exactly as
            // stored.
            TrxUploadedDocumentViewModel model = TrxUploadedDocumentDAL.GetTrxUploadedLicenseById(id_trx_license_upload);
            return View("_PreviewLicenseUploadById", model);
        }

        public ActionResult GetGrade(int score)
        {
            // The DAL maps the numeric score to its grade record.
            MstExamGradeViewModel model = MstLookupDAL.GetGrade(score);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetTrxOrganizationDocUploadById(string id_trx_org_doc)
        {
            TrxUploadedDocumentViewModel model = TrxOrganizationDocumentDAL.GetTrxOrganizationDocumentById(id_trx_org_doc);
            if (model != null)
            {
                // Uses the same extension fallback as GetTrxDocUploadById and renders the same
                // preview view, so document uploads and organization documents share one preview.
                if (string.IsNullOrEmpty(model.doc_file_extension))
                {
                    string[] list_filename = model.doc_file_name.Split('.');
                    model.doc_file_extension = "." + list_filename[list_filename.Length - 1].ToLower();
                }
            }
            return View("_PreviewDocUploadById", model);
        }

        public ActionResult GetTrxOrganizationDocCertificationUploadById(string id_trx_org_doc_certification)
        {
            TrxOrganizationDocCertificationViewModel model = TrxOrganizationDocCertificationDAL.GetTrxOrganizationDocCertificationById(id_trx_org_doc_certification);
            return View("_PreviewOrganizationDocCertificationUploadById", model);
        }

        public ActionResult GetTrxFlighInstructor(string id_mst_license)
        {
            TrxLicFlightInstructorViewModel result = TrxLicFlightInstructorDAL.GetDataByLicenseIdToFlightInstructor(id_mst_license);
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetMedicalClass(string id_sop_type)
        {
            List<TrxLicMedicalCertificateViewModel> result = TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(id_sop_type);
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Only the three byte-streaming preview actions in this file carry CustomAuthorize.
        /// </summary>
        [CustomAuthorize]
        public FileContentResult PreviewUploadedDocument(string id_trx_uploaded_doc)
        {
            TrxUploadedDocumentViewModel model = TrxUploadedDocumentDAL.GetTrxUploadedDocumentById(id_trx_uploaded_doc);
            if (model != null)
            {
                if (string.IsNullOrEmpty(model.doc_file_extension))
                {
                    string[] list_filename = model.doc_file_name.Split('.');
                    model.doc_file_extension = "." + list_filename[list_filename.Length - 1].ToLower();
                }

                // Any extension containing "pdf" is sent as application/pdf, and every other
                // extension is sent as image/jpg. No download name is set, so the browser gets the
                // bytes to display rather than as an attachment.
                if (model.doc_file_extension.ToLower().Contains("pdf"))
                    return new FileContentResult(model.doc_file_data, "application/pdf");
                else
                    return new FileContentResult(model.doc_file_data, "image/jpg");
            }
            else
            {
                // MVC treats a null action result as an empty response.
                return null;
            }
        }

        [CustomAuthorize]
        public FileContentResult PreviewUploadedLicense(string id_trx_license_upload)
        {
            TrxUploadedDocumentViewModel model = TrxUploadedDocumentDAL.GetTrxUploadedLicenseById(id_trx_license_upload);
            if (model != null)
            {
                // License uploads are always sent as image/jpg, with no extension check.
                return new FileContentResult(model.doc_file_data, "image/jpg");
            }
            else
            {
                return null;
            }
        }

        [CustomAuthorize]
        public FileContentResult PreviewUploadedOrganizationDocCertification(string id_trx_org_doc_certification)
        {
            TrxOrganizationDocCertificationViewModel model = TrxOrganizationDocCertificationDAL.GetTrxOrganizationDocCertificationById(id_trx_org_doc_certification);
            if (model != null)
            {
                // Organization certification files are likewise always sent as image/jpg.
                return new FileContentResult(model.doc_file_data, "image/jpg");
            }
            else
            {
                return null;
            }
        }


        public JsonResult GetReportUrlBySopType(string id_sop_type)
        {
            var result = "";
            using (DbEntities context = new DbEntities())
            {
                // Queries the Entity Framework context directly and returns the first matching
                // report URL, or null when the SOP type has no report. The using block disposes
                // the context before the JSON is built.
                result = context.t_mst_report.Where(a => a.id_sop_type == id_sop_type).Select(a => a.report_url).FirstOrDefault();
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public JsonResult CheckingDataPerDate(String exam_date, string id_trx_license)
        {
            string result = string.Empty;
            // The date must be exactly two-digit day, two-digit month and four-digit year
            // separated by slashes. Any other shape throws FormatException here.
            DateTime? exam_date_parse = DateTime.ParseExact(exam_date, "dd/MM/yyyy", CultureInfo.InvariantCulture);


            // The stored procedure runs when either condition holds. Otherwise the empty string
            // set above is returned.
            if (exam_date != null || id_trx_license != "")
            {
                using (DbEntities context = new DbEntities())
                {
                    // Only the first value the stored procedure yields is returned.
                    result = (context.sp_count_data_exam_and__attendant_number(id_trx_license, exam_date_parse).FirstOrDefault());
                }
            }
            
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetTrackingList(string reg_no)
        {
            // Notes and user details are both looked up by the same registration number, in two
            // separate DAL calls.
            var tlnlist = TrxLicenseNotesDAL.GetListTrxLicenseNotesByRegNo(reg_no);
            var mst_user_helper = MstUserDAL.GetMstUserByRegNo(reg_no);
            foreach (var item in tlnlist)
            {
                // A null created_date becomes an empty string. Any other value is shown as
                // dd/MM/yyyy.
                item.created_date_text = item.created_date != null ? Convert.ToDateTime(item.created_date).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : string.Empty;

                // "Y" becomes Approved and "N" becomes Rejected. Any other code, including null,
                // becomes "Revised To User".
                item.log_type = (item.log_type == "Y") ? "Approved" : (item.log_type == "N") ? "Rejected" : "Revised To User";
            }

            // Sends the notes list together with selected user fields, with the user's creation
            // date formatted by DateHelper.Display.
            var jsonResult = new
            {
                tlnlist = tlnlist,
                org_name = mst_user_helper.org_name,
                username = mst_user_helper.username,
                fullname = mst_user_helper.fullname,
                license_name = mst_user_helper.license_name,
                created_date = DateHelper.Display(mst_user_helper.created_date)
            };
            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetLoggingList(string log_date, string user_name, int page_index, int page_size, string property_order = "date", bool is_descending = true)
        {
            var total_row = 0;

            // Reorders a dd/MM/yyyy input into yyyyMMdd by fixed positions: characters 6–9 give
            // the year, 3–4 the month and 0–1 the day. The input therefore needs at least ten
            // characters.
            log_date = string.IsNullOrEmpty(log_date) ? string.Empty : log_date.Substring(6, 4) + log_date.Substring(3, 2) + log_date.Substring(0, 2);
            // total_row comes back through the out parameter as the full match count across all
            // pages, not just this page.
            List<TrxLogViewModel> model_data = TrxLogDAL.GetLogByDateUserNameWithStoredProcedure(out total_row, log_date, user_name, page_index, page_size, property_order, is_descending);

            var splitter = new string[] { "|||" };
            foreach (var item in model_data)
            {
                var date = item.date;
                var message = item.message;
                // Each message holds the activity and the workflow separated by "|||". Only the
                // first two pieces are kept.
                string[] split_message = message.Split(splitter, StringSplitOptions.None);
                item.activity = split_message[0];
                item.workflow = split_message[1];

                // The stored date is a yyyyMMddHHmmss digit string. It is rebuilt as
                // day-month-year followed by hours:minutes:seconds, with the month number turned
                // into text by DateHelper.MonthNumberToText.
                item.date = !string.IsNullOrEmpty(date) ? date.Substring(6, 2) + "-" + DateHelper.MonthNumberToText(Convert.ToInt32(date.Substring(4, 2))) + "-" + date.Substring(0, 4) + " " + date.Substring(8, 2) + ":" + date.Substring(10, 2) + ":" + date.Substring(12, 2) : string.Empty;
            }

            // Builds the pager link from the current page, the total row count and the page size.
            string link = PELDAREN.Helpers.Pagination.CreateLink(page_index, total_row, page_size);

            // The client gets the formatted rows, the total count for paging, and the pager link.
            var jsonResult = new
            {
                model = model_data,
                num_row = total_row,
                link
            };
            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }
    }
}
