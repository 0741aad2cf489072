/*
 * Seeds two licences at WFS05, one under each instrument rating SOP type, and opens the ACT04
 * approval page of each controller, expecting ViewBag.GenerateLicense on both. It then calls
 * AJAXController.GenerateLicenseNumber for the PPL-based application. It expects an IR- number, a
 * delivery code on the application and a t_mst_license row carrying that number.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The instrument rating on a held PPL or CPL (IRPPL WL10, IRCPL WL11): its print step issues the rating.
    public class IRPPLApplicantControllerTests
    {
        [Fact]
        public void ThePrintStepIssuesTheRatingItsOwnNumberAndDeliveryCode()
        {
            string ppl = Guid.NewGuid().ToString().ToUpper(), cpl = Guid.NewGuid().ToString().ToUpper(), applicant = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                // The SOP type is chosen per id: the ppl id gets WL10 and the cpl id gets WL11.
                foreach (var id in new[] { ppl, cpl })
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = id, id_license_type = "LC05", id_sop_type = id == ppl ? "WL10" : "WL11", id_applicant = applicant,
                        id_wf_status = "WFS05", is_active = true, created_by = "pilot", created_date = DateTime.Now });
                db.SaveChanges();
            }

            var irppl = (ViewResult)WebRequestFakes.Controller<IRPPLApplicantController>("officer", appCode: "PEL").ApprovalAct04(null, ppl);
            var ircpl = (ViewResult)WebRequestFakes.Controller<IRCPLApplicantController>("officer", appCode: "PEL").ApprovalAct04(null, cpl);
            Assert.Equal(new object[] { true, true }, new object[] { irppl.ViewBag.GenerateLicense, ircpl.ViewBag.GenerateLicense });

            var number = (string)WebRequestFakes.Controller<AJAXController>("officer").GenerateLicenseNumber(ppl).Data;
            // The pattern allows exactly six digits after IR-, e.g. IR-000123.
            Assert.Matches("^IR-[0-9]{6}$", number);
            using (var db = new DbEntities())
            {
                Assert.NotNull(db.t_trx_license.Find(ppl).delivery_code);
                Assert.Equal(number, db.t_mst_license.Single(a => a.id_trx_license == ppl).license_no);
            }
        }
    }
}
