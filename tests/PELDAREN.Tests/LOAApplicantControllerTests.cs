/*
 * Calls LOAApplicantController.Register and Renewal with rows seeded under a per-instance
 * applicant id. Register for WL24 redirects while the applicant holds no t_mst_license row. Once
 * such a row exists, it shows a form whose LastTrxLicenseViewModel carries that licence's id and
 * number. Renewal for WL25 saves a new licence that reuses the active LOA's number and records the
 * LOA as the old licence in history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The pilot's letter of authorization: LOA Initial (WL24) on the pilot licence held, LOA Renewal (WL25) of the LOA.
    public class LOAApplicantControllerTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own
        /// applicant and user ids.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";

        [Fact]
        public void TheInitialFormAsksForThePilotLicenceHeld()
        {
            string cpl = Guid.NewGuid().ToString().ToUpper();
            var controller = WebRequestFakes.Controller<LOAApplicantController>(user);
            Assert.IsType<RedirectToRouteResult>(controller.Register(applicant, "WL24"));
            using (var db = new DbEntities())
            {
                db.t_mst_license.Add(new t_mst_license { id_mst_license = cpl, id_applicant = applicant, id_license_type = "LC04", license_no = "CPL-000321", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }

            var model = (LOARegisterFormViewModel)Assert.IsType<ViewResult>(controller.Register(applicant, "WL24")).Model;

            // The id shown is the t_mst_license key, carried in the view model's id_trx_license
            // field.
            Assert.Equal(new[] { cpl, "CPL-000321" }, new[] { model.LastTrxLicenseViewModel.id_trx_license, model.LastTrxLicenseViewModel.license_no });
        }

        [Fact]
        public void TheRenewalKeepsTheNumberOfTheApplicantsLoa()
        {
            string loa = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                // An inactive licence with a different number is seeded next to the LOA, so the
                // renewal must take its number from the active WL24 row, not from any licence the
                // applicant has.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = Guid.NewGuid().ToString().ToUpper(), id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant,
                    license_no = "PPL-000321", is_active = false, created_date = DateTime.Now });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = loa, id_license_type = "LC13", id_sop_type = "WL24", id_applicant = applicant,
                    license_no = "LOA-000321", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }

            WebRequestFakes.Controller<LOAApplicantController>(user).Renewal(new LOARenewalViewModel { id_license_category = "LCAT01", id_license_type = "LC13", id_sop_type = "WL25",
                id_applicant = applicant, total_flying_hours = 120, MstDocUploadViewModel = new List<MstDocUploadViewModel>() });

            using (var db = new DbEntities())
            {
                var renewal = db.t_trx_license.Single(a => a.id_applicant == applicant && a.id_sop_type == "WL25");
                Assert.Equal("LOA-000321", renewal.license_no);
                Assert.Equal(loa, db.t_trx_license_his.Single(a => a.id_trx_license == renewal.id_trx_license).id_trx_license_old);
            }
        }
    }
}
