/*
 * Drives one technical licence through its whole round trip. The applicant's technical form saves
 * it, and staff find it in the internal worklist and send it back. The applicant's external
 * worklist and its JSON variant then point at the revision page, and SaveSubmitEPC resubmits it.
 * The Worklist helper builds an AJAXController on each call, acting as either the officer or the
 * applicant, and filters by the applicant's generated name. The licence id read after the first
 * save ties the later steps together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // An applicant's technical licence through ApplicantController's technical form and the technical worklists
    // (AJAXController.GetApplicantByTechnicalStatus*), as the form posts it: one row of each list, blank ones skipped.
    public class ApplicantTechnicalTests
    {
        /// <summary>
        /// These are new for every test instance: the name carries a random suffix so that the name
        /// search matches this test's applicant, and the user address is random too.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), name = "Teknis " + Guid.NewGuid().ToString("N"), user = Guid.NewGuid().ToString("N") + "@example.org";

        List<SpWfSelectTrxLicenseViewModel> Worklist(bool internalStaff, string wfStatus)
        {
            // Staff act as officer and the applicant acts as the test's user, with both sharing
            // the organisation and application code given here.
            var ajax = WebRequestFakes.Controller<AJAXController>(internalStaff ? "officer" : user, orgId: "ORG-APPLICANT-01", appCode: "PEL");
            // The internal list takes an extra -1 argument that the external one lacks; both
            // actions return a view whose model is the list of licence rows.
            var page = internalStaff ? ajax.GetApplicantByTechnicalStatusInternal(wfStatus, -1, srcValue: name) : ajax.GetApplicantByTechnicalStatusExternal(wfStatus, srcValue: name);
            // Assert.IsType fails the test if the action returned anything other than a view.
            return (List<SpWfSelectTrxLicenseViewModel>)Assert.IsType<ViewResult>(page).Model;
        }

        [Fact]
        public async Task SavedTechnicalLicenceIsApprovedFromTheWorklistAndRevisedByTheApplicant()
        {
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = name, id_job = "JOB01", is_active = true });
                db.SaveChanges();
            }
            var form = WebRequestFakes.Controller<ApplicantController>(user);
            await form.TechnicalFormPost(new MstApplicantTechnicalFormViewModel
            {
                Applicant = new MstApplicantViewModel { id_applicant = applicant, job_id = "JOB01", radio_telephone_number = "7781234" },
                License = new TrxLicenseViewModel { id_license_category = "LCAT01" }, LicenseId = "LC02", LicenseNoNew = "PPL-T1", TotalFlyingHours = 320,
                WTISopTypeId = "WL31", WTILicenseTypeId = "LC19",
                LicAircraftCategoryRatings = new List<TrxLicAircraftCategoryRatingViewModel> { new TrxLicAircraftCategoryRatingViewModel() },
                LicAircraftTypeRatings = new List<TrxLicAircraftTypeRatingViewModel> { new TrxLicAircraftTypeRatingViewModel { id_type_rating = "ACT-C172" } },
                PPCTypeRatings = new List<TrxLicPpcViewModel> { new TrxLicPpcViewModel() },
                LicEPCs = new List<TrxLicEpcViewModel> { new TrxLicEpcViewModel() },
                LicInstrumentRatings = new List<TrxLicInstrumentRatingViewModel> { new TrxLicInstrumentRatingViewModel() },
                LicMedicalCertificates = new List<TrxLicMedicalCertificateViewModel> { new TrxLicMedicalCertificateViewModel() }
            });
            string licence;
            using (var db = new DbEntities())
            {
                // The form post gives no licence id back, so the saved row is found by applicant
                // and licence type LC02.
                var saved = db.t_trx_license_technical.Single(a => a.id_applicant == applicant && a.id_license_type == "LC02");
                licence = saved.id_trx_license;
                // WL03 is not in the post, so the controller supplies it; the radio number comes
                // from the applicant part, and the status starts at WFS01.
                Assert.Equal(new object[] { "WL03", "PPL-T1", "7781234", "WFS01" }, new object[] { saved.id_sop_type, saved.license_no, saved.radio_phone_no, saved.id_wf_status });
                Assert.Equal(1, db.t_trx_lic_aircraft_type_rating_technical.Count(a => a.id_trx_license == licence));
                // The posted PPC row was blank, so none is stored, while the aircraft type rating
                // row that carries an id is stored.
                Assert.False(db.t_trx_lic_ppc_technical.Any(a => a.id_trx_license == licence));
                // The WTI fields produce a second technical row whose license_no holds the first
                // row's id and whose SOP type is the posted WTISopTypeId.
                Assert.Equal("WL31", db.t_trx_license_technical.Single(a => a.license_no == licence).id_sop_type);
            }

            // Staff open it from the list of new ones on its approval page and send it back; the applicant's list then
            // opens the revision page, whose form resubmits it through SaveSubmitEPC.
            var listed = Worklist(true, "WFS01").Single(a => a.LicenseName == "Private Pilot Licence");
            // A new licence in the internal list links by licence id to the first approval step
            // and shows the status New.
            Assert.Equal(new[] { "http://127.0.0.1:8080/Applicant/TechnicalApprovalAct01?p_id_trx_license=" + licence, "New" }, new[] { listed.FormUrl, listed.WorkflowStatus });
            var officer = WebRequestFakes.Controller<ApplicantController>("officer");
            // This posted field turns the approval into a send-back, after which the applicant's
            // list links to the revision page.
            officer.Http().request.form["action_revise"] = "true";
            officer.TechnicalApprovalAct01(new MstApplicantTechnicalFormViewModel { License = new TrxLicenseViewModel { id_trx_license = licence },
                Applicant = new MstApplicantViewModel { id_applicant = applicant } });
            // The external list, with an empty status filter, now links to TechnicalRevise for the
            // same licence.
            Assert.Equal("http://127.0.0.1:8080/Applicant/TechnicalRevise?p_id_trx_license=" + licence, Worklist(false, "").Single(a => a.LicenseName == "Private Pilot Licence").FormUrl);
            // JsonResult.Data is typed object, so its List property is read by reflection on the
            // next line.
            var json = WebRequestFakes.Controller<AJAXController>(user, orgId: "ORG-APPLICANT-01", appCode: "PEL").GetApplicantByWfStatusExternalReturnJson("TechnicalExternal", "", srcValue: name).Data;
            Assert.Equal("http://127.0.0.1:8080/Applicant/TechnicalRevise?p_id_trx_license=" + licence, ((List<SpWfSelectTrxLicenseViewModel>)json.GetType().GetProperty("List").GetValue(json)).Single(a => a.LicenseName == "Private Pilot Licence").FormUrl);

            // Resubmits with 355 flying hours and one instrument rating row that has a simulator
            // type; every other list holds a blank row.
            await WebRequestFakes.Controller<ApplicantController>(user).SaveSubmitEPC(new MstApplicantTechnicalFormViewModel
            {
                Applicant = new MstApplicantViewModel { id_applicant = applicant, job_id = "JOB01", radio_telephone_number = "7781234" },
                License = new TrxLicenseViewModel { id_trx_license = licence }, WTILicense = new TrxLicenseViewModel(), LicenseId = "LC02", TotalFlyingHours = 355,
                LicAircraftCategoryRatings = new List<TrxLicAircraftCategoryRatingViewModel> { new TrxLicAircraftCategoryRatingViewModel() },
                LicAircraftTypeRatings = new List<TrxLicAircraftTypeRatingViewModel> { new TrxLicAircraftTypeRatingViewModel() },
                PPCTypeRatings = new List<TrxLicPpcViewModel> { new TrxLicPpcViewModel() },
                LicEPCs = new List<TrxLicEpcViewModel> { new TrxLicEpcViewModel() },
                LicInstrumentRatings = new List<TrxLicInstrumentRatingViewModel> { new TrxLicInstrumentRatingViewModel { id_air_sim_type = "AST02" } },
                LicMedicalCertificates = new List<TrxLicMedicalCertificateViewModel> { new TrxLicMedicalCertificateViewModel() }
            });
            using (var db = new DbEntities())
            {
                var resubmitted = db.t_trx_license_technical.Single(a => a.id_trx_license == licence);
                // Resubmission puts the status back to WFS01 and stores the new hours, replacing
                // 320 with 355.
                Assert.Equal(new object[] { "WFS01", 355 }, new object[] { resubmitted.id_wf_status, resubmitted.total_flying_hours });
                // Only the instrument rating row with a simulator type was stored; the blank rows
                // of the other lists were not.
                Assert.Equal(1, db.t_trx_lic_instrument_rating_technical.Count(a => a.id_trx_license == licence));
            }
        }
    }
}
