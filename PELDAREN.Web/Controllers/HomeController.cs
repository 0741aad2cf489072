/*
 * Serves the portal's dashboard, checkout and billing screens. It returns partial views or JSON
 * built from DAL calls, keyed on the signed-in user name and on Session["orgId"] and
 * Session["appCode"]. The three dashboard lists first pick a workflow lookup value from the user's
 * sidebar entries, then load one page of records. Pages are drawn with Pagination.CreateLink,
 * which needs the row total that the DAL fills through an out or ref argument, so the data call
 * always comes first. StartWorkflow turns the user's checkout list into one invoice with a detail
 * row per item, starts a workflow per workflow item, and saves the invoice and its detail rows
 * together.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Every action needs a signed-in user; actions marked [CustomAuthorize] also pass through that
    /// filter.
    /// </summary>
    [Authorize]
    public class HomeController : Controller
    {

        /// <summary>
        /// Renders the first license page for the user's first sidebar lookup value. External users
        /// are queried by user name and sorted by CreateDate with the flag true. Internal users are
        /// queried by Session["appCode"] and sorted by InvoiceDate with the flag false.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Index()
        {
            string orgId = Session["orgId"] as string;

            List<SpWfSelectTrxLicenseViewModel> model = new List<SpWfSelectTrxLicenseViewModel>();

            System.Web.HttpRequestBase request = Request;
            string appPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (appPath != "/")
            {
                appPath = appPath + "/";
            }
            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appPath);

            // The page and size are fixed here because this action takes no paging arguments, so
            // it always renders rows 1 to 10.
            int pageSize = 10;
            int page = 1;
            int totalRow = 0;
            string lookupVal = "";

            if (SessionLoginHelper.IsExnternal())
            {
                // FirstOrDefault gives null when the user has no sidebar entries, and that null is
                // passed on and ends up in ViewBag.WfStatus.
                lookupVal = MstLookupDAL.GetListSidebarByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();

                // The DAL sets totalRow through the out parameter, and CreateLink below depends on
                // it.
                model = SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdWfStatusUsingSp(out totalRow, baseUrl, User.Identity.Name, lookupVal, page, pageSize, "", "CreateDate", true);

                ViewBag.MenuParent = "LicenseStatusExt";
            }
            else
            {

                // Internal users read their lookup value from a separate sidebar list.
                lookupVal = MstLookupDAL.GetListSidebarInternalByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();
                string appCode = Session["appCode"] as string;

                model = SpWfSelectTrxLicenseForUserInternalDAL.GetDataLicenseByIdWfStatusUsingSp(out totalRow, baseUrl, appCode, lookupVal, page, pageSize, "", "InvoiceDate", false);

                ViewBag.IsInternal = true;

                ViewBag.MenuParent = "LicenseStatusIn";
            }


            // This runs after the DAL call so the links reflect the real total; for example, 35
            // rows at 10 per page need 4 pages.
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = lookupVal;
            ViewBag.TotalRow = totalRow;
            ViewBag.NoLayout = true;

            // The view is a partial in the AJAX view folder, reached through a relative path.
            return View("../AJAX/_ApplicantByWfStatus", model);
        }


        /// <summary>
        /// Works like Index for organization records, sorted by main_base with the flag true. Both
        /// branches pass the user name to the same DAL call; only the source of the lookup value
        /// differs.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Organization()
        {
            string orgId = Session["orgId"] as string;

            List<SpWfSelectTrxOrganizationViewModel> model = new List<SpWfSelectTrxOrganizationViewModel>();

            System.Web.HttpRequestBase request = Request;
            string appPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (appPath != "/")
            {
                appPath = appPath + "/";
            }
            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appPath);

            int pageSize = 10;
            int page = 1;
            int totalRow = 0;
            string lookupVal = "";

            if (SessionLoginHelper.IsExnternal())
            {
                lookupVal = MstLookupDAL.GetListSidebarByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();

                model = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out totalRow, baseUrl, User.Identity.Name, lookupVal, page, pageSize, "", "main_base", true);
            }
            else
            {
                lookupVal = MstLookupDAL.GetListSidebarInternalByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();
                string appCode = Session["appCode"] as string;

                model = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out totalRow, baseUrl, User.Identity.Name, lookupVal, page, pageSize, "", "main_base", true);
            }


            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = lookupVal;
            ViewBag.TotalRow = totalRow;
            ViewBag.NoLayout = true;

            return View("../AJAX/_OrganizationByWfStatus", model);
        }

        /// <summary>
        /// Works like Index for aircraft records, sorted by created_date with the flag true. The
        /// internal branch passes Session["appCode"] where the external branch passes the user
        /// name.
        /// </summary>
        [CustomAuthorize]
        public ActionResult IndexAircraft()
        {
            string orgId = Session["orgId"] as string;

            List<SpWfSelectTrxAircraftViewModel> model = new List<SpWfSelectTrxAircraftViewModel>();

            System.Web.HttpRequestBase request = Request;
            string appPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (appPath != "/")
            {
                appPath = appPath + "/";
            }
            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appPath);

            int pageSize = 10;
            int page = 1;
            int totalRow = 0;
            string lookupVal = "";

            if (SessionLoginHelper.IsExnternal())
            {
                lookupVal = MstLookupDAL.GetListSidebarByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();

                model = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRow, baseUrl, User.Identity.Name, lookupVal, page, pageSize, "", "created_date", true);
            }
            else
            {
                lookupVal = MstLookupDAL.GetListSidebarInternalByUsername(User.Identity.Name).Select(a => a.id_lookup).FirstOrDefault();
                string appCode = Session["appCode"] as string;

                model = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRow, baseUrl, appCode, lookupVal, page, pageSize, "", "created_date", true);
            }


            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = lookupVal;
            ViewBag.TotalRow = totalRow;
            ViewBag.NoLayout = true;

            return View("../AJAX/_AircraftByWfStatus", model);
        }

        public ActionResult Internal()
        {
            return View();
        }

        public ActionResult Error()
        {
            return View();
        }

        /// <summary>
        /// Lists applicants of the session organization, optionally filtered by srcValue; a null
        /// srcValue is passed straight to the DAL.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetApplicantListByStatus(string srcValue = null)
        {
            string orgId = Session["orgId"] as string;
            List<MstApplicantViewModel> model = MstApplicantDAL.GetAllApplicant(srcValue, orgId);

            return View("_AplicantList", model);
        }

        /// <summary>
        /// Returns one page of applicants for the given SOP type and job. Paging comes from the
        /// query, and total is filled by the DAL before the links are built.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetNewApplicantList(string sop_type = "", string id_job = "", int page = 1, int pageSize = 10, string srcValue = "")
        {
            string orgId = Session["orgId"] as string;



            int total = 0;

            string sopTypexx = sop_type;
            string idJobxx = id_job;

            List<MstApplicantViewModel> model = MstApplicantDAL.GetApplicantWhoCantCreateCurrentSop(out total, sop_type, id_job, orgId, page, pageSize, srcValue);
            ViewBag.Pagination = Pagination.CreateLink(page, total, pageSize);

            return View("_NewAplicantList", model);
        }

        /// <summary>
        /// Returns the same data as GetNewApplicantList as JSON with the fields model, total and
        /// pagination. This action carries only the class-level [Authorize].
        /// </summary>
        public JsonResult GetNewApplicantListReturnJson(string sop_type = "", string id_job = "", int page = 1, int pageSize = 10, string srcValue = "")
        {
            string orgId = Session["orgId"] as string;
            int totalRow = 0;
            List<MstApplicantViewModel> model = MstApplicantDAL.GetApplicantWhoCantCreateCurrentSop(out totalRow, sop_type, id_job, orgId, page, pageSize, srcValue);
            string pagination = Pagination.CreateLink(page, totalRow, pageSize);

            var result = new { model, total = totalRow, pagination };

            // MVC refuses JSON for GET requests unless AllowGet is given.
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Picks the registration URL by certificate type. "LCAT04" goes to
        /// PSODPAOrganization.Register, and any other value, null included, goes to
        /// PSORBOrganization.Register.
        /// </summary>
        [HttpPost]
        public ActionResult GetNewOrganizationForm(string id_certification_type = null, string id_license_type = null, string id_sop_type = null, string title_sop_type = null)
        {
            if(id_certification_type == "LCAT04")
            {
                string url = new UrlHelper(Request.RequestContext).Action("Register", "PSODPAOrganization");
                return Json(new { url });
            }
            string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PSORBOrganization");
            return Json(new { url = urlPk });

        }

        [HttpPost]
        public ActionResult GetNewAircraft(string id_certification_type = null, string id_sop_type = null, string title_sop_type = null)
        {
            // The three values become query-string route values on the PSPPUAircraft Register URL.
            string url = new UrlHelper(Request.RequestContext).Action("Register", "PSPPUAircraft", new { id_certification_type, id_sop_type, title_sop_type });
            return Json(new { url });
        }

        /// <summary>
        /// Fills the position list from the jobs of the user's organization type. The license and
        /// SOP type lists start empty; GetLicenseTypeByJobId and GetSOPTypeByLicenseType below
        /// return lists with the same id_lookup/lookup_value fields for refilling them.
        /// </summary>
        [CustomAuthorize]
        public ActionResult AddLicense()
        {
            string username = User.Identity.Name;
            MstUserViewModel userModel = MstUserDAL.GetMstUserByUsername(username);
            ViewBag.Position = new SelectList(MstJobDAL.GetAllJobByOrgType(userModel.id_org_type), "id_job", "job_name");
            ViewBag.LicenseType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");
            ViewBag.SOPType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");

            return View("_AddLicense");
        }

        [CustomAuthorize]
        public ActionResult AddAircraft()
        {
            // The certificate types come from the license types of category "LCAT03", and the SOP
            // type list starts empty.
            ViewBag.CertificateType = new SelectList(MstLookupDAL.GetLicenseTypeByCategoryLicense("LCAT03"), "id_lookup", "lookup_value");
            ViewBag.SOPType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");

            return View("_AddAircraftCertificate");
        }

        [CustomAuthorize]
        public ActionResult AddOrganization()
        {
            string lookupApplicationId = "APP03";
            // The certificate types are the lookups tied to application "APP03".
            ViewBag.CertificateType = new SelectList(MstLookupDAL.GetLookupListByApplication(lookupApplicationId), "id_lookup", "lookup_value");
            ViewBag.LicenseType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");
            ViewBag.SOPType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");
            return View("_AddOrganization");
        }


        [CustomAuthorize]
        public ActionResult ViewBarcodeCode(string id_applicant)
        {
            // The view model is built by hand, so only id_applicant and Applicant are set.
            MstDeliveryCodeViewModel model = new MstDeliveryCodeViewModel();
            model.id_applicant = id_applicant;
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            return View("_InvoiceDeliveryCode", model);
        }

        [CustomAuthorize]
        public JsonResult GetLicenseTypeByJobId(string id_job)
        {
            // Returns JSON lookup lists for cascading selection; each takes one parent id and
            // gives its child lookups.
            List<MstLookupViewModel> model = MstLookupDAL.GetLicenseTypeByJobId(id_job);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetSOPTypeByLicenseType(string id_license_type)
        {
            List<MstLookupViewModel> model = MstLookupDAL.GetSOPTypeByLicenseType(id_license_type);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetLicenseTypeByCertificateTypeId(string id_certificate_type)
        {
            List<MstLookupViewModel> model = MstLookupDAL.GetLicenseTypeByLicenseCategory(id_certificate_type);

            return Json(model, JsonRequestBehavior.AllowGet);
        }


        [CustomAuthorize]
        public ActionResult Checkout()
        {
            string orgId = Session["orgId"] as string;

            // The checkout list is scoped to both the session organization and the user.
            List<CheckoutViewModel> model = CheckoutDAL.GetCheckoutBySP(orgId, User.Identity.Name);
            MstParameterViewModel paramModel = MstParameterDAL.GetDataById("PAYMENT_REQUEST");
            // When the PAYMENT_REQUEST parameter is missing, ViewBag.paymentRequest stays unset,
            // so the view gets null.
            if (paramModel != null)
                ViewBag.paymentRequest = paramModel.param_value;

            return View("_Checkout", model);
        }



        /// <summary>
        /// Creates one invoice from the user's checkout items and starts their workflows. The JSON
        /// result reports "success" only when SaveChanges succeeds. It returns the new invoice id
        /// either way.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        public JsonResult StartWorkflow()
        {
            string result = "false";

            string id_org = Session["orgId"] as string;


            string res = "false";

            // The invoice id is an uppercase GUID, and each detail row gets its own id the same
            // way.
            string id_trx_lic_invoice = Guid.NewGuid().ToString().ToUpper();
            // bool.Parse accepts only "true" or "false", in any case. A missing setting throws
            // ArgumentNullException, and any other text throws FormatException. The value "true"
            // creates the invoice with is_paid false.
            bool isNotNeedPayment = bool.Parse(System.Configuration.ConfigurationManager.AppSettings["isUseSimphoni"]);

            using (var ctx = new DbEntities())
            {
                string status = WorkflowStatus.NEW;

                List<sp_get_checkout_list_Result> list_model = ctx.sp_get_checkout_list(User.Identity.Name, id_org).ToList();

                // The first value from the procedure becomes the invoice number.
                string user_invoice = ctx.sp_generate_new_invoice_number_by_username(User.Identity.Name).FirstOrDefault();

                string pic_name = "";

                decimal total_price = 0;


                // pic_name stays empty when no organization matches the session id.
                var org = ctx.t_mst_organization.Where(a => a.id_org == id_org).FirstOrDefault();
                if (org != null)
                    pic_name = org.org_name;

                //save to t_trx_license_invoice
                t_trx_license_invoice mod_invoice = new t_trx_license_invoice()
                {
                    id_trx_lic_invoice = id_trx_lic_invoice,
                    invoice_no = user_invoice,
                    billing_code = "",
                    billing_form_url = "",
                    pic_name = pic_name,
                    is_active = true,
                    is_paid = !isNotNeedPayment,
                    created_by = User.Identity.Name,
                    created_date = DateTime.Now,
                    updated_by = User.Identity.Name,
                    updated_date = DateTime.Now
                };
                // Each checkout item adds one detail row with volume 1, priced by the first row of
                // sp_get_license_price, and that row must exist. Its per_lic_price is read with
                // .Value, which throws when the price is null. For example, two items priced 50000
                // and 75000 make total_price 125000.
                foreach (sp_get_checkout_list_Result item in list_model)
                {
                    string id_invoice_dtl = Guid.NewGuid().ToString().ToUpper();

                    sp_get_license_price_Result model_price = ctx.sp_get_license_price(item.id_trx_license, item.id_sop_type).FirstOrDefault();


                    ctx.t_trx_license_invoice_dtl.Add(new t_trx_license_invoice_dtl()
                    {
                        id_trx_lic_invoice_dtl = id_invoice_dtl,
                        id_trx_lic_invoice = id_trx_lic_invoice,
                        id_trx_license = item.id_trx_license,
                        id_mst_lic_price = model_price.id_mst_lic_price,
                        nm_applicant = item.fullname,
                        simponi_code = model_price.id_sub_license,
                        pnbp_price = model_price.per_lic_price,
                        volume = 1,
                        lic_unit = model_price.lic_unit,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    total_price += model_price.per_lic_price.Value;
                }

                // The workflow list is a separate query. For "APP01", "APP02" or "APP03" a
                // registration number procedure runs before the workflow starts; other ids skip
                // it.
                List<sp_get_checkout_list_wf_Result> list_wf = ctx.sp_get_checkout_list_wf(User.Identity.Name, id_org).ToList();
                foreach (var item in list_wf)
                {
                    string registration_number = "";
                    if (item.id_application == "APP01")
                        registration_number = ctx.sp_generate_reg_personil_number(item.id_trx_license.ToString()).FirstOrDefault();
                    else if (item.id_application == "APP02")
                        registration_number = ctx.sp_generate_reg_aircraft_number(item.id_trx_license.ToString()).FirstOrDefault();
                    else if (item.id_application == "APP03")
                        registration_number = ctx.sp_generate_reg_organization_number(item.id_trx_license.ToString()).FirstOrDefault();

                    // Workflows start here, inside the loop and before SaveChanges, and nothing in
                    // this method reverts them if the save fails.
                    ServiceInterface.StartWorkflow(item.wf_name, item.id_trx_license.ToString(), User.Identity.Name);
                }

                // The invoice is added after its total is known, so one SaveChanges writes it
                // together with all detail rows.
                mod_invoice.total_price = total_price;
                ctx.t_trx_license_invoice.Add(mod_invoice);

                try
                {
                    // If the save throws, the exception is swallowed and result keeps "false".
                    ctx.SaveChanges();
                    result = "success";
                }
                catch (Exception)
                {
                }

            }

            var x = new { result, id_trx_lic_invoice, isNotNeedPayment };
            return Json(x, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders one page of the user's invoices; the DAL fills total by ref.
        /// </summary>
        public ActionResult Billing(int page = 1, int pageSize = 10)
        {
            int total = 0;
            List<TrxLicenseInvoiceViewModel> model = TrxLicenseInvoiceDAL.GetDataByUser(ref total, User.Identity.Name, page, pageSize);
            MstParameterViewModel paramModel = MstParameterDAL.GetDataById("PAYMENT_REQUEST");
            if (paramModel != null)
                ViewBag.paymentRequest = paramModel.param_value;
            ViewBag.Pagination = Pagination.CreateLink(page, total, pageSize);
            ViewBag.TotalRow = total;

            return View(model);
        }

        /// <summary>
        /// Returns JSON paging with search and ordering; by default it sorts by created_date,
        /// descending.
        /// </summary>
        public JsonResult BillingJson(int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int total = 0;
            List<TrxLicenseInvoiceViewModel> model = TrxLicenseInvoiceDAL.GetDataByUser(ref total, User.Identity.Name, page, pageSize, srcValue, propertyOrder, isDescending);
            string pagination = Pagination.CreateLink(page, total, pageSize);
            var result = new { model, total, pagination };
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult BillingDetail(string billing_code)
        {
            // Both detail actions render the same partial; they differ only in looking up by
            // billing code or by invoice id.
            TrxBillingDetailViewModel modelbillingDetail = TrxLicenseInvoiceDAL.GetDataByBillingCode(billing_code);

            return View("_BillingDetail", modelbillingDetail);
        }

        public ActionResult BillingDetailById(string id_trx_lic_invoice)
        {
            TrxBillingDetailViewModel modelbillingDetail = TrxLicenseInvoiceDAL.GetDataById(id_trx_lic_invoice);

            return View("_BillingDetail", modelbillingDetail);
        }

        

        /// <summary>
        /// Counts a billing-code request on the invoice. A null count counts as 0, and created_date
        /// is reset to now. The cast to byte wraps past 255: at 255 the count becomes 256, which is
        /// stored as 0. An unknown id changes nothing, and the response always reports success
        /// true.
        /// </summary>
        public JsonResult UpdateBillingCodeTotalRequest(string license_invoice_id)
        {
            using (var ctx = new DbEntities())
            {
                var model = ctx.t_trx_license_invoice.Where(a => a.id_trx_lic_invoice == license_invoice_id).FirstOrDefault();

                if (model != null)
                {
                    int billingCodeCount = model.billing_code_count ?? 0;
                    model.billing_code_count =(byte?) (billingCodeCount + 1);

                    model.created_date = DateTime.Now;

                }

                try
                {
                    ctx.SaveChanges();
                }
                catch (Exception)
                {
                }
            }

            var x = new { success = true };
            return Json(x, JsonRequestBehavior.AllowGet);
        }
        

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }


        /// <summary>
        /// Finds the form mapped to the SOP type. With no mapping it redirects to Home/Index.
        /// Otherwise it returns the form URL as a JSON string carrying both ids; for example,
        /// action "Register" on controller "X" gives a URL like
        /// "/X/Register?id_applicant=...&amp;id_sop_type=...".
        /// </summary>
        public ActionResult GotoSopRegisterForm(string id_applicant, string id_sop_type)
        {
            MstMappingFormViewModel model = MstMappingFormDAL.GetMstMappingFormByIdSopType(id_sop_type);
            if (model == null)
            {
                return RedirectToAction("Index", "Home");
            }

            return Json(Url.Action(model.form_action, model.form_controller, new { id_applicant = id_applicant, id_sop_type = id_sop_type}), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Maps the certificate type to a registration controller. "AC01" passes the SOP type under
        /// the key id_sop_type_aircraft, "AC05" passes no SOP type, and any other value, null
        /// included, goes to PSPPUAircraft.
        /// </summary>
        [HttpPost]
        public ActionResult GetNewAirCraftForm(string certificate_type = null, string id_sop_type = null)
        {
            if (certificate_type == "AC01")
            {
                string url = new UrlHelper(Request.RequestContext).Action("Register", "DOAirCraft", new { id_sop_type_aircraft = id_sop_type });
                return Json(new { url });
            }
            else if (certificate_type == "AC02")
            {
                string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PKPUAircraft", new { id_sop_type });
                return Json(new { url = urlPk });
            }
            else if (certificate_type == "AC03")
            {
                string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PPPAircraft", new { id_sop_type });
                return Json(new { url = urlPk });
            }
            else if (certificate_type == "AC04")
            {
                string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PPPPUAircraft", new { id_sop_type });
                return Json(new { url = urlPk });
            }
            else if (certificate_type == "AC05")
            {
                string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PSNAAircraft");
                return Json(new { url = urlPk });
            }
            else
            {
                string urlPk = new UrlHelper(Request.RequestContext).Action("Register", "PSPPUAircraft", new { id_sop_type });
                return Json(new { url = urlPk });
            }

        }

        public ActionResult Tracking()
        {
            // The view gets an empty list.
            List<TrxLicenseNotesViewModel> model = new List<TrxLicenseNotesViewModel>();

            return View(model);
        }

        public ActionResult Logging()
        {
            // With totalRow 0, the view gets an empty list and pagination built for zero rows.
            int pageSize = 10;
            int page = 1;
            int totalRow = 0;

            List<TrxLogViewModel> model = new List<TrxLogViewModel>();

            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.TotalRow = totalRow;

            return View(model);
        }
    }
}
