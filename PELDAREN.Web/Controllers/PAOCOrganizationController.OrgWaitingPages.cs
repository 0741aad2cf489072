/*
 * Drives staff review of organization registrations through three parallel sets of actions (ORG,
 * ORG1, ORG2), which differ only in action names and overview view-model type. A list page counts
 * and shows the records from CallOrgOverview(4), alongside a count from CallOrgOverview(1). A
 * detail page loads one record by index_id, together with the lookups the form needs. A POST sets
 * document states through CallOrgDocVerify and redirects to a Result action, which calls
 * CallOrgDetailVerify and then redirects back to the list. A JSON action returns one certification
 * document for the page to display.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BotDetect.Web;
using BotDetect.Web.Mvc;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Reports;
using System.Web.Hosting;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {

        #region ORG

        /// <summary>
        /// Builds the summary counters for the waiting page. The expiring counter is fixed at 0,
        /// the waiting counter is the size of the CallOrgOverview(4) list, and the incomplete
        /// counter is the size of the CallOrgOverview(1) list.
        /// </summary>
        [HttpGet]
        public ActionResult Org_WaitVerify(string search, int? Page_No)
        {
            ResultMessageViewModel res = new ResultMessageViewModel();
            OrgOverviewViewModel obj = new OrgOverviewViewModel();

            // Any exception from the helpers is caught and turned into a generic error message in
            // ViewBag.Result_Msg. The view is still rendered, so it must cope with OrgOverview and
            // OrgList being unset.
            try
            {
                List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                obj.Org_WillExpired = 0;
                obj.Org_WaitVerify = res_Org_Waiting.Count();
                obj.Org_NotComplete = res_Org_NotComplete.Count();

                ViewBag.OrgOverview = obj;
                // The list is fetched again rather than reusing res_Org_Waiting, so the grid and
                // the counter come from two separate calls.
                ViewBag.OrgList = CallOrgOverview(4);

            }
            catch (Exception ex)
            {
                res.MsgType = ResultType.error;
                res.MsgTitle = "เกิดข้อผิดพลาด";
                res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                ViewBag.Result_Msg = res;
            }

            return View();
        }

        /// <summary>
        /// Shows one organization record identified by index_id, with the same counters as the list
        /// page plus the lookups the detail form needs. index_id goes unchanged to CallOrgDetail
        /// and CallAllowTrxFee and is echoed back as trx_org_id for the form.
        /// </summary>
        [HttpGet]
        public ActionResult Org_Waiting(string index_id)
        {
            ResultMessageViewModel res = new ResultMessageViewModel();
            OrgOverviewViewModel obj = new OrgOverviewViewModel();

            try
            {
                List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                obj.Org_WillExpired = 0;
                obj.Org_WaitVerify = res_Org_Waiting.Count();
                obj.Org_NotComplete = res_Org_NotComplete.Count();

                ViewBag.OrgOverview = obj;
                ViewBag.OrgList = CallOrgOverview(4);

                ViewBag.org_detail = CallOrgDetail(index_id);
                ViewBag.org_docs = CallOrgDocCertificationList("");
                ViewBag.provinceList = CallLookup("province", "");
                ViewBag.organizationList = CallLookup("fee_org_type", "");
                ViewBag.TrxOrgList = CallOrgList(1);
                // curStep and IsAdmin are values for the view, fixed at 3 and 1 whatever the
                // record.
                ViewBag.curStep = 3;
                ViewBag.trx_org_id = index_id;
                ViewBag.AllowTrxFee = CallAllowTrxFee(0, index_id); // 0 : คนสถานปฏิบัติยาเอกชน
                ViewBag.IsAdmin = 1;

            }
            catch (Exception ex)
            {
                res.MsgType = ResultType.error;
                res.MsgTitle = "เกิดข้อผิดพลาด";
                res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                ViewBag.Result_Msg = res;
            }

            return View();
        }

        /// <summary>
        /// Applies the reviewer's decision to the documents of organization index_id. The value
        /// "all" gives every document status "3"; any other value, including null, gives status "2"
        /// only to the ticked documents. The action then redirects, so CallOrgDetailVerify runs in
        /// a separate GET request.
        /// </summary>
        [HttpPost]
        public ActionResult Org_Waiting_Verify(string index_id, string approve_type)
        {

            if (approve_type == "all")
            {

                // Each document returned for index_id is updated by its id_trx_org_doc; an empty
                // list updates nothing.
                foreach (var doc in CallOrgDocCertificationList(index_id))
                {
                    CallOrgDocVerify(doc.id_trx_org_doc, "3"); // ลงสถานะพร้อมใช้งาน
                }

                ViewBag.cert_doc_status = "3"; // ลงสถานะพร้อมใช้งาน
            }
            else
            {
                foreach (var doc in CallOrgDocCertificationList(index_id))
                {
                    // Request[...] searches the query string, form, cookies and server variables
                    // and returns null when the key is absent. Browsers do not post unticked
                    // checkboxes, so an unticked document is left untouched. For document id 15
                    // the key is chk_doc_15.
                    if (Request["chk_doc_" + doc.id_trx_org_doc] != null)
                    {
                        // The posted checkbox value, not doc.id_trx_org_doc, is passed as the
                        // document id, so the form must use the document id as the checkbox value.
                        // For example, chk_doc_15=15 gives CallOrgDocVerify("15", "2").
                        string id_choice = Request["chk_doc_" + doc.id_trx_org_doc];
                        CallOrgDocVerify(id_choice, "2"); // ลงสถานะให้แก้ไข
                    }
                }

                ViewBag.cert_doc_status = "2"; // ลงสถานะให้แก้ไข
            }

            // Only index_id is carried to the Result action, as a route value.
            return RedirectToAction("Org_Waiting_Result", new { index_id = index_id });
        }

        [HttpGet]
        public ActionResult Org_Waiting_Result(string index_id)
        {
            // Runs after the POST has written each document state, then sends the reviewer back to
            // the waiting list without an index_id.
            CallOrgDetailVerify(index_id);
            return RedirectToAction("Org_WaitVerify");
        }

        [HttpPost]
        public JsonResult index_doc_org()
        {
            // The id comes from the posted field orgDocCertificationId. If that field is missing,
            // the indexer returns null and ToString throws; nothing here catches it.
            var doc = CallOrgDocCertificationList(Request["orgDocCertificationId"].ToString());
            // Only the first document of the result is returned, and ElementAt(0) throws
            // ArgumentOutOfRangeException when no document matches.
            var jsonResult = Json(doc.ElementAt(0), JsonRequestBehavior.AllowGet);
            // Raises the serializer's length limit to 10,000,000 characters, so a large document
            // record is not rejected during serialization.
            jsonResult.MaxJsonLength = 10000000;
            return jsonResult;
        }
        #endregion

        #region ORG1
        /// <summary>
        /// Same flow as the ORG region under Org1 action names. The counters go into
        /// Org8OverviewViewModel, and the data calls, including the CallOrgOverview(4) and (1)
        /// split, are unchanged.
        /// </summary>
        [HttpGet]
            public ActionResult Org1_WaitVerify(string search, int? Page_No)
            {
                ResultMessageViewModel res = new ResultMessageViewModel();
                Org8OverviewViewModel obj = new Org8OverviewViewModel();

                try
                {
                    List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                    List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                    obj.Org_WillExpired = 0;
                    obj.Org_WaitVerify = res_Org_Waiting.Count();
                    obj.Org_NotComplete = res_Org_NotComplete.Count();

                    ViewBag.OrgOverview = obj;
                    ViewBag.OrgList = CallOrgOverview(4);

                }
                catch (Exception ex)
                {
                    res.MsgType = ResultType.error;
                    res.MsgTitle = "เกิดข้อผิดพลาด";
                    res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                    ViewBag.Result_Msg = res;
                }

                return View();
            }

            /// <summary>
            /// Mirrors Org_Waiting, with identical data calls and fixed view values.
            /// </summary>
            [HttpGet]
            public ActionResult Org1_Waiting(string index_id)
            {
                ResultMessageViewModel res = new ResultMessageViewModel();
                Org8OverviewViewModel obj = new Org8OverviewViewModel();

                try
                {
                    List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                    List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                    obj.Org_WillExpired = 0;
                    obj.Org_WaitVerify = res_Org_Waiting.Count();
                    obj.Org_NotComplete = res_Org_NotComplete.Count();

                    ViewBag.OrgOverview = obj;
                    ViewBag.OrgList = CallOrgOverview(4);

                    ViewBag.org_detail = CallOrgDetail(index_id);
                    ViewBag.org_docs = CallOrgDocCertificationList("");
                    ViewBag.provinceList = CallLookup("province", "");
                    ViewBag.organizationList = CallLookup("fee_org_type", "");

                    ViewBag.TrxOrgList = CallOrgList(1);
                    ViewBag.curStep = 3;
                    ViewBag.trx_org_id = index_id;
                    ViewBag.AllowTrxFee = CallAllowTrxFee(0, index_id); // 0 : คนสถานปฏิบัติยาเอกชน
                    ViewBag.IsAdmin = 1;

                }
                catch (Exception ex)
                {
                    res.MsgType = ResultType.error;
                    res.MsgTitle = "เกิดข้อผิดพลาด";
                    res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                    ViewBag.Result_Msg = res;
                }

                return View();
            }

            /// <summary>
            /// Same decision logic as Org_Waiting_Verify. A change to the status codes or the
            /// checkbox key format has to be made in all three regions to keep them in step.
            /// </summary>
            [HttpPost]
            public ActionResult Org1_Waiting_Verify(string index_id, string approve_type)
            {

                if (approve_type == "all")
                {

                    foreach (var doc in CallOrgDocCertificationList(index_id))
                    {
                        CallOrgDocVerify(doc.id_trx_org_doc, "3"); // ลงสถานะพร้อมใช้งาน
                    }

                    ViewBag.cert_doc_status = "3"; // ลงสถานะพร้อมใช้งาน
                }
                else
                {
                    foreach (var doc in CallOrgDocCertificationList(index_id))
                    {
                        if (Request["chk_doc_" + doc.id_trx_org_doc] != null)
                        {
                            string id_choice = Request["chk_doc_" + doc.id_trx_org_doc];
                            CallOrgDocVerify(id_choice, "2"); // ลงสถานะให้แก้ไข
                        }
                    }

                    ViewBag.cert_doc_status = "2"; // ลงสถานะให้แก้ไข
                }

                // Redirects within the ORG1 set, so the chain runs Org1_Waiting_Verify, then
                // Org1_Waiting_Result, then Org1_WaitVerify.
                return RedirectToAction("Org1_Waiting_Result", new { index_id = index_id });
            }

            [HttpGet]
            public ActionResult Org1_Waiting_Result(string index_id)
            {
                CallOrgDetailVerify(index_id);
                return RedirectToAction("Org1_WaitVerify");
            }

            /// <summary>
            /// Same as index_doc_org, with the same need for a posted orgDocCertificationId and a
            /// non-empty result.
            /// </summary>
            [HttpPost]
            public JsonResult index_doc_org1()
            {
                var doc = CallOrgDocCertificationList(Request["orgDocCertificationId"].ToString());
                var jsonResult = Json(doc.ElementAt(0), JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 10000000;
                return jsonResult;
            }
            #endregion



            #region ORG2
            /// <summary>
            /// ORG2 repeats the pattern with Org2 action names and Org2OverviewViewModel for the
            /// counters.
            /// </summary>
            [HttpGet]
        public ActionResult Org2_WaitVerify(string search, int? Page_No)
        {
            ResultMessageViewModel res = new ResultMessageViewModel();
            Org2OverviewViewModel obj = new Org2OverviewViewModel();

            try
            {
                List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                obj.Org_WillExpired = 0;
                obj.Org_WaitVerify = res_Org_Waiting.Count();
                obj.Org_NotComplete = res_Org_NotComplete.Count();

                ViewBag.OrgOverview = obj;
                ViewBag.OrgList = CallOrgOverview(4);

            }
            catch (Exception ex)
            {
                res.MsgType = ResultType.error;
                res.MsgTitle = "เกิดข้อผิดพลาด";
                res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                ViewBag.Result_Msg = res;
            }

            return View();
        }

        [HttpGet]
        public ActionResult Org2_Waiting(string index_id)
        {
            ResultMessageViewModel res = new ResultMessageViewModel();
            Org2OverviewViewModel obj = new Org2OverviewViewModel();

            try
            {
                List<TrxOrganizationViewModel> res_Org_Waiting = CallOrgOverview(4);
                List<TrxOrganizationViewModel> res_Org_NotComplete = CallOrgOverview(1);

                obj.Org_WillExpired = 0;
                obj.Org_WaitVerify = res_Org_Waiting.Count();
                obj.Org_NotComplete = res_Org_NotComplete.Count();

                ViewBag.OrgOverview = obj;
                ViewBag.OrgList = CallOrgOverview(4);

                ViewBag.org_detail = CallOrgDetail(index_id);
                ViewBag.org_docs = CallOrgDocCertificationList("");
                ViewBag.provinceList = CallLookup("province", "");
                ViewBag.organizationList = CallLookup("fee_org_type", "");
                ViewBag.TrxOrgList = CallOrgList(1);
                ViewBag.curStep = 3;
                ViewBag.trx_org_id = index_id;
                ViewBag.AllowTrxFee = CallAllowTrxFee(0, index_id); // 0 : คนสถานปฏิบัติยาเอกชน
                ViewBag.IsAdmin = 1;

            }
            catch (Exception ex)
            {
                res.MsgType = ResultType.error;
                res.MsgTitle = "เกิดข้อผิดพลาด";
                res.MsgBody = "กรุณาติดต่อผู้ดูแลระบบ";

                ViewBag.Result_Msg = res;
            }

            return View();
        }

        /// <summary>
        /// approve_type is compared case-sensitively, so only the exact string "all" marks every
        /// document; "All" takes the checkbox path.
        /// </summary>
        [HttpPost]
        public ActionResult Org2_Waiting_Verify(string index_id, string approve_type)
        {

            if (approve_type == "all")
            {

                foreach (var doc in CallOrgDocCertificationList(index_id))
                {
                    CallOrgDocVerify(doc.id_trx_org_doc, "3"); // ลงสถานะพร้อมใช้งาน
                }

                ViewBag.cert_doc_status = "3"; // ลงสถานะพร้อมใช้งาน
            }
            else
            {
                foreach (var doc in CallOrgDocCertificationList(index_id))
                {
                    if (Request["chk_doc_" + doc.id_trx_org_doc] != null)
                    {
                        string id_choice = Request["chk_doc_" + doc.id_trx_org_doc];
                        CallOrgDocVerify(id_choice, "2"); // ลงสถานะให้แก้ไข
                    }
                }

                ViewBag.cert_doc_status = "2"; // ลงสถานะให้แก้ไข
            }

            return RedirectToAction("Org2_Waiting_Result", new { index_id = index_id });
        }

        /// <summary>
        /// Ends the ORG2 chain by verifying the record and returning to Org2_WaitVerify.
        /// </summary>
        [HttpGet]
        public ActionResult Org2_Waiting_Result(string index_id)
        {
            CallOrgDetailVerify(index_id);
            return RedirectToAction("Org2_WaitVerify");
        }
        #endregion

     


        /// <summary>
        /// Sits outside the ORG2 region but behaves the same as index_doc_org and index_doc_org1,
        /// including throwing on a missing field or an empty result.
        /// </summary>
        [HttpPost]
        public JsonResult index_doc_org2()
        {
            var doc = CallOrgDocCertificationList(Request["orgDocCertificationId"].ToString());
            var jsonResult = Json(doc.ElementAt(0), JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 10000000;
            return jsonResult;
        }
    }
}
