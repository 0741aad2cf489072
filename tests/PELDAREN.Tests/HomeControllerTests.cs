/*
 * Seeds one draft licence for an applicant in a fresh organisation and calls
 * HomeController.StartWorkflow as the licence's creator. The JSON data is read back through a
 * RouteValueDictionary. The assertions follow the whole checkout: an invoice with one detail line
 * for the licence, a REG-P- registration number, and one active ACT01 step addressed to PEL with
 * its form link. Afterwards the checkout list is empty.
 */
using System;
using System.Linq;
using System.Web.Routing;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    public class HomeControllerTests
    {
        [Fact]
        public void CheckoutBillsTheApplicationsAndStartsTheirWorkflows()
        {
            string org = Guid.NewGuid().ToString().ToUpper(), applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper();
            string user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, id_org = org, fullname = "Rani Wijaya", is_active = true });
                // As PPLApplicantController.Register leaves it.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant,
                    id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }

            // RouteValueDictionary turns the anonymous object in the JsonResult's Data into name
            // lookups, so result and id_trx_lic_invoice can be read without knowing its type.
            var result = new RouteValueDictionary(WebRequestFakes.Controller<HomeController>(user, org).StartWorkflow().Data);

            Assert.Equal("success", result["result"]);
            using (var db = new DbEntities())
            {
                string invoice = (string)result["id_trx_lic_invoice"];
                Assert.Equal(250000m, db.t_trx_license_invoice.Single(a => a.id_trx_lic_invoice == invoice).total_price);
                Assert.Equal(licence, db.t_trx_license_invoice_dtl.Single(a => a.id_trx_lic_invoice == invoice).id_trx_license);
                Assert.StartsWith("REG-P-", db.t_trx_license.Find(licence).reg_no);
                var step = db.t_trx_wf.Single(a => a.id_tx == licence);
                Assert.Equal(new object[] { "ACT01", "PEL", true }, new object[] { step.activity_name, step.dest_user, step.is_active });
                // The form link keeps a {0} placeholder in the host position and carries the
                // step's sn as p_sn.
                Assert.StartsWith("http://{0}/PPLApplicant/ApprovalAct01?p_sn=" + step.sn, step.form_link);
            }
            Assert.Empty(CheckoutDAL.GetCheckoutBySP(org, user));
        }
    }
}
