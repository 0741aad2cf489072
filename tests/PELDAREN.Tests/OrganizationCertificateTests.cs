/*
 * Drives the organisation certificate forms end to end by posting form strings through Post and
 * WebRequestFakes controllers. Apply files an OL01 application as a new user and returns its id.
 * Approve posts a staff review of one phase, with one document marked satisfied, into whichever
 * ApprovalAct action it is handed. Row reads one listing row through AJAXController. The tests
 * move an application through phases with these helpers, or by setting id_phase directly, then
 * check the stored rows or the URL a listing offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using PELDAREN.Web.Controllers.Organization;
using Xunit;
using static PELDAREN.Tests.AircraftRegistrationTests;
using static PELDAREN.Tests.WebRequestFakes;

namespace PELDAREN.Tests
{
    /// <summary>
    /// The organisation certificates as their forms post them (see AircraftRegistrationTests.Post); the air operator
    /// certificate (OL01) asks for the documents seed.sql maps to it, one group per phase.
    /// </summary>
    public class OrganizationCertificateTests
    {
        /// <summary>
        /// The staff user for reviews and the directory; Approve pairs it with ORG-PELDAREN.
        /// </summary>
        const string Staff = "admin";

        static string Apply(string user)
        {
            // A new user with a new organisation id, so the Single lookup by created_by finds only
            // this application.
            var controller = Controller<PAOCOrganizationController>(user, NewId());
            // The first aircraft type entry is empty and the second is ACT-B737; one aircraft type
            // row is expected, so the empty entry is not stored. ODOC01 and ODOC02 take the two
            // files in order.
            var form = "TrxOrganizationViewModel.id_sop_type=OL01&TrxOrganizationInitialCerViewModel.porpose_startup_date=2027-03-01"
                + "&TrxOrganizationInitialCerViewModel.porpose_type_operation=OPT01&TrxOrganizationInitialCerViewModel.main_base=Jakarta"
                + "&TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType[0].id_aircraft_type="
                + "&TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType[1].id_aircraft_type=ACT-B737"
                + "&ListOfMstOrganizationDocument[0].id_doc_category=ODOC01&ListOfMstOrganizationDocument[1].id_doc_category=ODOC02";
            controller.Register1(Post<PAOCOrganizationViewModel>(controller, form, new FakeFile("intent.pdf", "intent"), new FakeFile("profile.pdf", "profile")));
            using (var db = new DbEntities())
                return db.t_trx_organization.Single(o => o.created_by == user).id_trx_org;
        }

        /// <summary>
        /// The action decides which ApprovalAct method receives the bound model, so one helper
        /// closes any phase; doc is the single document row posted as satisfied with remark
        /// Complete.
        /// </summary>
        static void Approve(System.Func<PAOCOrganizationController, PAOCOrganizationViewModel, ActionResult> action, string org, string phase, string doc, string notes)
        {
            var controller = Controller<PAOCOrganizationController>(Staff, "ORG-PELDAREN");
            var model = Post<PAOCOrganizationViewModel>(controller, "TrxOrganizationViewModel.id_trx_org=" + org + "&TrxOrganizationViewModel.id_phase=" + phase
                + "&Notes=" + notes + "&ListOfTrxOrganizationDoc[0].id_trx_org_doc=" + doc + "&ListOfTrxOrganizationDoc[0].is_satisfied=true&ListOfTrxOrganizationDoc[0].doc_remark=Complete");
            action(controller, model);
        }

        [Fact]
        public void AnAirOperatorCertificateIsAppliedForAndItsFirstPhaseClosed()
        {
            string user = NewId();
            string org = Apply(user);

            string doc;
            using (var db = new DbEntities())
            {
                var application = db.t_trx_organization.Single(o => o.id_trx_org == org);
                Assert.Equal(new[] { "OL01", "PH01", "ACT11" }, new[] { application.id_sop_type, application.id_phase, application.id_wf_status });
                Assert.Equal("Jakarta", db.t_trx_organization_initial_cer.Single(c => c.id_trx_org == org).main_base);
                Assert.Equal("ACT-B737", db.t_trx_organization_aircraft_type.Single(a => a.id_trx_org == org).id_aircraft_type);
                // Ordering by category gives ODOC01 then ODOC02, which the file names must follow.
                var docs = db.t_trx_organization_doc.Where(d => d.id_trx_org == org).OrderBy(d => d.id_doc_category).ToList();
                Assert.Equal(new[] { "intent.pdf", "profile.pdf" }, docs.Select(d => d.doc_file_name).ToArray());
                doc = docs[0].id_trx_org_doc;
            }

            // ApprovalAct15 closes PH01: the phase becomes PH02, the document is satisfied, and
            // its remark and the notes land in their own tables.
            Approve((c, m) => c.ApprovalAct15(m), org, "PH01", doc, "Pre-application closed");

            using (var db = new DbEntities())
            {
                Assert.Equal("PH02", db.t_trx_organization.Single(o => o.id_trx_org == org).id_phase);
                Assert.True(db.t_trx_organization_doc.Single(d => d.id_trx_org_doc == doc).is_satisfied);
                Assert.Equal("Complete", db.t_trx_organization_doc_remark.Single(r => r.id_trx_org_doc == doc).doc_remark);
                Assert.Equal("Pre-application closed", db.t_trx_organization_notes.Single(n => n.id_trx_org == org).notes);
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when the listing has no row for regNo and throws if it has
        /// several.
        /// </summary>
        static SpWfSelectTrxOrganizationViewModel Row(string user, bool staff, string status, string regNo)
        {
            var controller = Controller<AJAXController>(user);
            var result = staff ? controller.GetOrganizationByWfStatusInternal(status, srcValue: regNo) : controller.GetOrganizationByWfStatusExternal(status, srcValue: regNo);
            return ((List<SpWfSelectTrxOrganizationViewModel>)Assert.IsType<ViewResult>(result).Model).SingleOrDefault();
        }

        [Fact]
        public void ACheckedOutApplicationIsListedAsNewAndOpensThePageOfItsPhase()
        {
            string user = NewId();
            string org = Apply(user);
            // Checking the draft out through HomeController's StartWorkflow puts it in the WFS01
            // listings.
            Controller<HomeController>(user, NewId()).StartWorkflow();
            string regNo;
            using (var db = new DbEntities())
                regNo = db.t_trx_organization.Single(o => o.id_trx_org == org).registration_number;

            // The applicant's own row has no url_form while PH01 waits for review, and it is not
            // listed under WFS02.
            var own = Row(user, false, "WFS01", regNo);
            Assert.Equal(new[] { regNo, "Jakarta", "Commercial Air Transport", "Boeing 737-800", null },
                new[] { own.reg_no, own.main_base, own.type_of_operation, own.aircraft_type_model, own.url_form });
            Assert.Null(Row(user, false, "WFS02", regNo));
            Assert.Equal("/PAOCOrganization/ApprovalAct11?p_id_trx_org=" + org, Row(Staff, true, "WFS01", regNo).url_form);

            Approve((c, m) => c.ApprovalAct15(m), org, "PH01", "", "Pre-application closed");

            // After PH01 closes, the applicant is sent to Register2 and staff to ApprovalAct21, so
            // url_form follows the phase.
            Assert.Equal("/PAOCOrganization/Register2?p_id_trx_org=" + org, Row(user, false, "WFS01", regNo).url_form);
            Assert.Equal("/PAOCOrganization/ApprovalAct21?p_id_trx_org=" + org, Row(Staff, true, "WFS01", regNo).url_form);
        }

        [Fact]
        public void PhaseFourDocumentsAreFiledUnderTheApplicationAndReviewed()
        {
            string user = NewId();
            string org = Apply(user);
            using (var db = new DbEntities())
            {
                // Jumps straight to PH03 by editing the row, skipping the earlier phases' forms.
                db.t_trx_organization.Single(o => o.id_trx_org == org).id_phase = "PH03";
                db.SaveChanges();
            }
            // Closing phase 3 lets the applicant file phase four documents through Register4.
            Approve((c, m) => c.ApprovalAct35(m), org, "PH03", "", "Phase 3 closed");

            var applicant = Controller<PAOCOrganizationController>(user, NewId());
            applicant.Register4(Post<PAOCOrganizationViewModel>(applicant, "TrxOrganizationViewModel.id_trx_org=" + org
                + "&ListOfMstOrganizationDocument[0].id_doc_category=ODOC06", new FakeFile("demo-flight.pdf", "plan")));

            // A controller built with new, without a faked user, serves the GET review page.
            var page = (PAOCOrganizationViewModel)Assert.IsType<ViewResult>(new PAOCOrganizationController().ApprovalAct41(org)).Model;
            var doc = page.ListOfTrxOrganizationDoc.Single();
            // label_name is the ODOC06 category's label, not the file's name.
            Assert.Equal("Demonstration Flight Plan", doc.label_name);

            // The PH04 review marks the filed document satisfied; the check also ties it to this
            // application.
            Approve((c, m) => c.ApprovalAct44(m), org, "PH04", doc.id_trx_org_doc, "Corrective actions closed");
            using (var db = new DbEntities())
                Assert.True(db.t_trx_organization_doc.Single(d => d.id_trx_org_doc == doc.id_trx_org_doc && d.id_trx_org == org).is_satisfied);
        }

        [Fact]
        public void ThePhaseTwoReviewLinksTheStoredApplicationLetter()
        {
            string org = Apply(NewId());
            string cert = NewId();
            using (var db = new DbEntities())
            {
                // An ODOC11 certification row for PH02 is inserted directly, as the stored
                // application letter.
                db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification { id_trx_org_doc_certification = cert, id_trx_org = org, id_doc_category = "ODOC11", id_phase = "PH02", is_active = true });
                db.SaveChanges();
            }

            var page = (PAOCOrganizationViewModel)Assert.IsType<ViewResult>(new PAOCOrganizationController().ApprovalAct23(org)).Model;

            Assert.Equal(cert, page.ListOfTrxOrganizationDocCertification.Single().id_trx_org_doc_certification);
        }

        [Fact]
        public void AJobAidUploadedAgainOnThePhaseThreeReviewReplacesTheStoredOne()
        {
            string org = Apply(NewId());
            using (var db = new DbEntities())
            {
                db.t_trx_organization.Single(o => o.id_trx_org == org).id_phase = "PH03";
                db.SaveChanges();
            }

            // Each round first reads the single certification row the review lists, so the second
            // round also proves the first upload added no second row.
            foreach (var file in new[] { "manual.pdf", "manual-rev1.pdf" })
            {
                var row = ((PAOCOrganizationViewModel)Assert.IsType<ViewResult>(new PAOCOrganizationController().ApprovalAct32(org)).Model).ListOfTrxOrganizationDocCertification.Single();
                var controller = Controller<PAOCOrganizationController>(Staff, "ORG-PELDAREN");
                // The listed row's category and id tie the new file to the stored row.
                controller.ApprovalAct32(Post<PAOCOrganizationViewModel>(controller, "TrxOrganizationViewModel.id_trx_org=" + org + "&TrxOrganizationViewModel.id_phase=PH03"
                    + "&ListOfTrxOrganizationDocCertification[0].id_doc_category=" + row.id_doc_category
                    + "&ListOfTrxOrganizationDocCertification[0].id_trx_org_doc_certification=" + row.id_trx_org_doc_certification, new FakeFile(file, "manual")));
            }

            using (var db = new DbEntities())
                Assert.Equal("manual-rev1.pdf", db.t_trx_organization_doc_certification.Single(c => c.id_trx_org == org).doc_file_name);
        }

        [Fact]
        public void AMaintenanceOrganisationDraftWaitsForCheckout()
        {
            string user = NewId();
            var controller = Controller<PSORBOrganizationController>(user, NewId());

            // Only id_sop_type OL02 is posted; the draft is saved and the user is redirected to
            // Home.
            var result = controller.Register(Post<PSORBOrganizationViewModel>(controller, "TrxOrganizationViewModel.id_sop_type=OL02"));

            Assert.Equal("Home", Assert.IsType<RedirectToRouteResult>(result).RouteValues["controller"]);
            using (var db = new DbEntities())
            {
                var draft = db.t_trx_organization.Single(o => o.created_by == user);
                // The draft stays WFS01 with is_draft set until it is checked out.
                Assert.Equal(new[] { "OL02", "WFS01" }, new[] { draft.id_sop_type, draft.id_wf_status });
                Assert.True(draft.is_draft);
            }
        }

        [Fact]
        public async Task TheDirectoryTakesANewOrganisationAndItsEditKeepsTheColumnsTheFormCarries()
        {
            string id = NewId();
            var controller = Controller<OrganizationController>(Staff, "ORG-PELDAREN");

            // Finding it in the ORG02 lookup below shows Create stored it with that type.
            controller.Create(Post<t_mst_organization>(controller, "id_org=" + id + "&org_name=Example Maintenance&id_org_type=ORG02&id_country=ID&is_active=true"));

            var offered = (List<MstLookupViewModel>)(await Controller<AJAXController>(Staff).GetMstOrganizationByType("ORG02")).Data;
            Assert.Equal("Example Maintenance", offered.Single(o => o.id_lookup == id).lookup_value);

            // The edit form carries the columns it doesn't show; the action binds them.
            var edit = Controller<OrganizationController>(Staff, "ORG-PELDAREN");
            // Reads the BindAttribute on Edit's parameter and passes it to Post with the form.
            var bind = typeof(OrganizationController).GetMethod("Edit", new[] { typeof(t_mst_organization) }).GetParameters()[0].GetCustomAttribute<BindAttribute>();
            // Columns the edit form does not show are posted with the shown ones; the assertions
            // check they are stored.
            edit.Edit(Post<t_mst_organization>(edit, bind, "id_org=" + id + "&org_name=Example Maintenance&id_org_type=ORG02&id_country=ID&is_active=true"
                + "&org_phone_no=0215550199&license_number=AMO-145-009&main_base=CGK&aoc_type=145&license_valid_date=2028-01-31"));

            using (var db = new DbEntities())
            {
                var row = db.t_mst_organization.Single(o => o.id_org == id);
                Assert.Equal(new[] { "0215550199", "AMO-145-009", "CGK", "145" }, new[] { row.org_phone_no, row.license_number, row.main_base, row.aoc_type });
                Assert.Equal(new DateTime(2028, 1, 31), row.license_valid_date);
                Assert.True(row.is_active);
            }
        }
    }
}
