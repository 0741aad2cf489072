/*
 * Posts the aircraft forms of several controllers the way a browser would and checks what they
 * store. Post writes a query-string-like form and numbered files onto the fake request made by
 * WebRequestFakes.Controller. It then runs DefaultModelBinder, so required-field errors land in
 * the controller's ModelState before the action is called. Each test calls Register or
 * ApprovalAct01 with the bound model and reads back rows in t_trx_aircraft and its document,
 * details, approval, notes and workflow tables. Users and organizations get fresh uppercase Guid
 * ids, so each test finds its own rows in the shared database by created_by.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;
using static PELDAREN.Tests.WebRequestFakes;

namespace PELDAREN.Tests
{
    /// <summary>
    /// The aircraft forms as a browser posts them: MVC's binder makes the model from the form fields (and checks it),
    /// the action reads the uploaded files from the request (WebRequestFakes).
    /// </summary>
    public class AircraftRegistrationTests
    {
        /// <summary>The form and files posted to the controller (made by WebRequestFakes.Controller); returns the model
        /// MVC's binder makes of the form, of the fields the action's [Bind] lets through when given.</summary>
        internal static T Post<T>(Controller controller, string form, params FakeFile[] files) { return Post<T>(controller, null, form, files); }

        /// <summary>
        /// The form is split on '&amp;' and each pair at its first '=', so a value may contain '='
        /// but not '&amp;'. Nothing is URL-decoded, so "notes=Photos missing" keeps its space as it
        /// is. Empty segments are skipped, and a pair with no '=' makes Substring throw.
        /// </summary>
        internal static T Post<T>(Controller controller, BindAttribute bind, string form, params FakeFile[] files)
        {
            var request = controller.Http().request;
            foreach (var pair in form.Split('&').Where(p => p.Length > 0))
                request.form.Add(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
            // Files are keyed "[0].File", "[1].File" and so on, in argument order;
            // UploadedFilesFillTheDocumentSlotsInTheirOrder shows how the actions match these keys
            // to document slots.
            for (int i = 0; i < files.Length; i++)
                request.files["[" + i + "].File"] = files[i];
            // Values are read with the invariant culture, so "189" or "7" parse the same on any
            // machine. Errors go straight into the controller's ModelState, and when a Bind
            // attribute is given, its IsPropertyAllowed decides which properties get bound.
            var binding = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ValueProvider = new NameValueCollectionValueProvider(request.form, CultureInfo.InvariantCulture),
                ModelState = controller.ModelState,
                PropertyFilter = bind == null ? null : (Predicate<string>)bind.IsPropertyAllowed
            };
            // Binding records validation errors such as a missing Type Name in ModelState before
            // the action runs, and the "shown again" tests rely on that.
            return (T)new DefaultModelBinder().BindModel(controller.ControllerContext, binding);
        }

        /// <summary>
        /// The Guid keeps its hyphens and is upper-cased, giving 36 characters.
        /// </summary>
        internal static string NewId() { return Guid.NewGuid().ToString().ToUpper(); }

        /// <summary>
        /// The shared aircraft fields, named by nested view-model paths; tests append a type name
        /// and other fields, or swap the sop type code with Replace.
        /// </summary>
        const string Aircraft = "TrxAircraftViewModel.id_manufacturer=MFR01&TrxAircraftViewModel.id_product_type=PA01&TrxAircraftViewModel.id_category_type=CAT01"
            + "&TrxAircraftViewModel.id_sop_type_aircraft=WL05&MstAircraftDetailsViewModel.TotEng=2&MstAircraftDetailsViewModel.NumOfSeat=189";

        [Fact]
        public async Task NewAircraftIsRegisteredWithItsDocumentsAndDisposedToTheLicensingGroup()
        {
            string user = NewId(), org = NewId();
            var form = Aircraft + "&TrxAircraftViewModel.type_name=B737-8&TrxAircraftDocViewModel[0].id_doc_category=ADOC01&TrxAircraftDocViewModel[1].id_doc_category=ADOC02"
                + "&TrxAircraftOtherDocViewModel[0].doc_file_name=Delivery note";
            var controller = Controller<ISNUAAircraftController>(user, org);
            // The first two files fill the two TrxAircraftDocViewModel slots in order, and the
            // third becomes the other-document row, as the checks below on owner.pdf, sale.pdf and
            // delivery.pdf show.
            var result = await controller.Register(Post<ISNUAViewModel>(controller, form, new FakeFile("owner.pdf", "owner"), new FakeFile("sale.pdf", "sale"), new FakeFile("delivery.pdf", "delivery")));

            Assert.Equal("IndexAircraft", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            string id;
            using (var db = new DbEntities())
            {
                var aircraft = db.t_trx_aircraft.Single(a => a.created_by == user);
                id = aircraft.id_trx_aircraft;
                // One array comparison checks the organization, sop type, type name and the status
                // right after registration.
                Assert.Equal(new[] { org, "WL05", "B737-8", "WFS01" }, new[] { aircraft.id_org, aircraft.id_sop_type_aircraft, aircraft.type_name, aircraft.id_wf_status });
                Assert.Equal(new[] { "owner.pdf", "sale.pdf" }, db.t_trx_aircraft_doc.Where(d => d.id_trx_aircraft == id).OrderBy(d => d.id_doc_category).Select(d => d.doc_file_name).ToArray());
                Assert.Equal(189, db.t_trx_aircraft_details.Single(d => d.id_trx_aircraft == id).number_of_seats);
                Assert.Equal("delivery.pdf", db.t_trx_aircraft_doc_other.Single(d => d.id_trx_aircraft == id).doc_file_name);
            }

            // The licensing group approves: the page's disposition row names the member the registration goes to.
            string doc = DocIds(id)[0];
            // A new controller with its own fake request, so none of the applicant's posted values
            // carry over into the approval.
            var approval = Controller<ISNUAAircraftController>("admin", "ORG-PELDAREN");
            // TrxWfViewModel.sn is posted empty; the one document row is marked satisfied with a
            // remark; the disposition row carries the approval group and a user id.
            var model = Post<ISNUAViewModel>(approval, Aircraft + "&TrxAircraftViewModel.type_name=B737-8&TrxAircraftViewModel.id_trx_aircraft=" + id
                + "&TrxAircraftViewModel.approved_code=PEL&TrxWfViewModel.sn=&notes=Checked&action_Y=Y"
                + "&MstMappingAircraftApprovalDtlViewModel[0].id_approval_group=AG01&MstMappingAircraftApprovalDtlViewModel[0].group_code=PEL"
                + "&MstMappingAircraftApprovalDtlViewModel[0].TrxAircraftApprovalViewModel.id_user=33333333-0000-0000-0000-000000000001"
                + "&TrxAircraftDocViewModel[0].id_trx_aircraft_doc=" + doc + "&TrxAircraftDocViewModel[0].is_satisfied=true&TrxAircraftDocViewModel[0].doc_remark=Verified");
            Assert.IsType<RedirectToRouteResult>(await approval.ApprovalAct01(model));
            using (var db = new DbEntities())
            {
                // approved_by takes the user id from the disposition row, not the signed-in
                // admin's name.
                Assert.Equal("33333333-0000-0000-0000-000000000001", db.t_trx_aircraft.Single(a => a.id_trx_aircraft == id).approved_by);
                Assert.Equal("AG01", db.t_trx_aircraft_approval.Single(a => a.id_trx_aircraft == id).id_approval_group);
                Assert.True(db.t_trx_aircraft_doc.Single(d => d.id_trx_aircraft_doc == doc).is_satisfied);
                Assert.Equal("Checked", db.t_trx_aircraft_notes.Single(n => n.id_trx_aircraft == id).notes);
            }
        }

        [Fact]
        public async Task ACheckedOutIsnuApplicationOpensItsApprovalFromTheStaffAircraftList()
        {
            string user = NewId(), org = NewId(), id, regNo, sn;
            var controller = Controller<ISNUAAircraftController>(user, org);
            // No files are posted, and the other-document name is posted empty.
            await controller.Register(Post<ISNUAViewModel>(controller, Aircraft.Replace("WL05", "WL48") + "&TrxAircraftViewModel.type_name=ATR 72-600"
                + "&TrxAircraftDocViewModel[0].id_doc_category=ADOC01&TrxAircraftOtherDocViewModel[0].doc_file_name="));

            // The applicant's checkout assigns the registration number and opens an active
            // t_trx_wf row whose id_tx is the aircraft id; its sn is read below.
            Controller<HomeController>(user, org).StartWorkflow();
            using (var db = new DbEntities())
            {
                var aircraft = db.t_trx_aircraft.Single(a => a.created_by == user);
                id = aircraft.id_trx_aircraft;
                regNo = aircraft.aircraft_registration_number;
                sn = db.t_trx_wf.Single(w => w.id_tx == id && w.is_active == true).sn;
            }
            // A second checkout finds it submitted: it keeps its number.
            Controller<HomeController>(user, org).StartWorkflow();
            // The number is read again and compared with the one from the first checkout.
            using (var db = new DbEntities())
                Assert.Equal(regNo, db.t_trx_aircraft.Single(a => a.id_trx_aircraft == id).aircraft_registration_number);

            // The staff's list links the open step's page; the applicant's list shows the aircraft without it.
            var staff = (List<SpWfSelectTrxAircraftViewModel>)((ViewResult)Controller<AJAXController>("admin").GetAircraftByWfStatusInternal("", srcValue: regNo)).Model;
            // The staff link points to ISNUAAircraft/ApprovalAct01 with the open step's sn and the
            // aircraft id as query parameters.
            Assert.Equal("http://127.0.0.1:8080/ISNUAAircraft/ApprovalAct01?p_sn=" + sn + "&p_id_trx_aircraft=" + id, staff.Single().FormUrl);
            var own = (List<SpWfSelectTrxAircraftViewModel>)((ViewResult)Controller<AJAXController>(user).GetAircraftByWfStatusExternal("", srcValue: regNo)).Model;
            Assert.Null(own.Single().FormUrl);

            // The GET overload loads the page by sn and aircraft id; its model carries the stored
            // type name.
            var page = (ViewResult)await Controller<ISNUAAircraftController>("admin", "ORG-PELDAREN").ApprovalAct01(sn, id);
            Assert.Equal("ATR 72-600", ((ISNUAViewModel)page.Model).TrxAircraftViewModel.type_name);

            // Revise with no disposition chosen: the page's step is closed with R and the aircraft is Revised.
            var approval = Controller<ISNUAAircraftController>("admin", "ORG-PELDAREN");
            // The sn is taken from the loaded page's model, and approved_code is posted empty.
            await approval.ApprovalAct01(Post<ISNUAViewModel>(approval, Aircraft + "&TrxAircraftViewModel.type_name=ATR 72-600&TrxAircraftViewModel.id_trx_aircraft=" + id
                + "&TrxAircraftViewModel.approved_code=&TrxWfViewModel.sn=" + ((ISNUAViewModel)page.Model).TrxWfViewModel.sn
                + "&notes=Photos missing&action_R=R&TrxAircraftDocViewModel[0].id_trx_aircraft_doc=" + DocIds(id)[0]));
            using (var db = new DbEntities())
            {
                Assert.Equal("WFS03", db.t_trx_aircraft.Single(a => a.id_trx_aircraft == id).id_wf_status);
                Assert.Equal("R", db.t_trx_wf.Single(w => w.sn == sn).action_name);
            }
        }

        [Fact]
        public void APppAircraftIsStoredWithItsSopTypeManufacturerCategoryAndTypeName()
        {
            string user = NewId();
            var controller = Controller<PPPAircraftController>(user, NewId());
            // PPP's Register is synchronous, and WL05 is swapped for WL04 so the stored sop type
            // shows which form it came from.
            controller.Register(Post<PPPAircraftRegisterFormViewModel>(controller, Aircraft.Replace("WL05", "WL04") + "&TrxAircraftViewModel.type_name=ACT-C172"));

            using (var db = new DbEntities())
            {
                var aircraft = db.t_trx_aircraft.Single(a => a.created_by == user);
                Assert.Equal(new[] { "WL04", "MFR01", "PA01", "CAT01", "ACT-C172" },
                    new[] { aircraft.id_sop_type_aircraft, aircraft.id_manufacturer, aircraft.id_product_type, aircraft.id_category_type, aircraft.type_name });
            }
        }

        [Fact]
        public void TheMajorAlterationAndRvsmApprovalPagesShowTheirApplication()
        {
            string user = NewId();
            // These fields carry no view-model prefix. The same form is reused for RVSM with "stc"
            // replaced by "rvsm", which renames the posted file but leaves MFR02 as it is.
            const string form = "id_manufacturer=MFR02&MstDocUploadViewModel[0].id_doc_category=ADOC01&MstDocUploadViewModel[0].doc_file_name=stc.pdf";
            var alteration = Controller<AlterationMajorAirCraftController>(user, NewId());
            alteration.Register(Post<AlterationMajorRegisterViewModel>(alteration, form, new FakeFile("stc.pdf", "stc")));
            var rvsm = Controller<PPRVSMInitialAircraftController>(user, NewId());
            rvsm.Register(Post<PPRVSMAircarftViewModel>(rvsm, form.Replace("stc", "rvsm"), new FakeFile("rvsm.pdf", "rvsm")));
            string alterationId, rvsmId;
            using (var db = new DbEntities())
            {
                // The two rows are told apart by manufacturer: the alteration keeps MFR02, while
                // the RVSM row is stored with none, even though the same id_manufacturer was
                // posted.
                alterationId = db.t_trx_aircraft.Single(a => a.created_by == user && a.id_manufacturer == "MFR02").id_trx_aircraft;
                rvsmId = db.t_trx_aircraft.Single(a => a.created_by == user && a.id_manufacturer == null).id_trx_aircraft;
            }

            // No sn is passed; the approval page is loaded by aircraft id alone.
            var shown = (AlterationMajorApprovalViewModel)((ViewResult)Controller<AlterationMajorAirCraftController>("admin", "ORG-PELDAREN").ApprovalAct01(null, alterationId)).Model;
            Assert.Equal("MFR02", shown.AlterationMajorRegisterViewModel.id_manufacturer);
            Assert.Equal("stc.pdf", shown.MstDocUploadViewModel.Single().doc_file_name);
            var rvsmShown = (PPRVSMAircarftViewModel)((ViewResult)Controller<PPRVSMInitialAircraftController>("admin", "ORG-PELDAREN").ApprovalAct01(null, rvsmId)).Model;
            Assert.Equal(rvsmId, rvsmShown.id_trx_aircraft);
            // The label was never posted, so the page fills it in itself; the file name is the
            // uploaded one.
            Assert.Equal(new[] { "Certificate of Ownership", "rvsm.pdf" }, new[] { rvsmShown.MstDocUploadViewModel.Single().label_name, rvsmShown.MstDocUploadViewModel.Single().doc_file_name });
        }

        /// <summary>
        /// Ordered by document category, so index 0 is the lowest category code, ADOC01 in these
        /// tests.
        /// </summary>
        static string[] DocIds(string id)
        {
            using (var db = new DbEntities())
                return db.t_trx_aircraft_doc.Where(d => d.id_trx_aircraft == id).OrderBy(d => d.id_doc_category).Select(d => d.id_trx_aircraft_doc).ToArray();
        }

        [Fact]
        public async Task AnAircraftWithoutTypeNameIsShownAgainWithTheMessage()
        {
            var controller = Controller<ISNUAAircraftController>(NewId(), NewId());
            // Seeds the data Register reads back from TempData when it shows the form again;
            // AnIstuaFormPostedAfterItsTempDataExpiredIsShownAgain covers the case where it is
            // missing.
            controller.TempData["register_data"] = new ISNUAViewModel { MstOrganizationViewModel = new MstOrganizationViewModel() };

            var result = await controller.Register(Post<ISNUAViewModel>(controller, Aircraft + "&TrxAircraftOtherDocViewModel[0].doc_file_name="));

            Assert.IsType<ViewResult>(result);
            // The error key is the full prefixed property path, and the text is MVC's default
            // Required message built from the display name "Type Name".
            Assert.Equal("The Type Name field is required.", controller.ModelState["TrxAircraftViewModel.type_name"].Errors.Single().ErrorMessage);
        }

        [Fact]
        public void UploadedFilesFillTheDocumentSlotsInTheirOrder()
        {
            string user = NewId();
            var controller = Controller<PSPPUAircraftController>(user, NewId());
            // The slots are posted out of category order: slot 0 is ADOC04 with a posted file
            // name, and slot 1 is ADOC01 with a posted size of 7.
            var form = "MstDocUploadViewModel[0].id_doc_category=ADOC04&MstDocUploadViewModel[0].doc_file_name=inspection.pdf"
                + "&MstDocUploadViewModel[1].id_doc_category=ADOC01&MstDocUploadViewModel[1].doc_file_size=7";

            // "first" goes with slot 0 and "second!" (7 bytes) with slot 1.
            controller.Register(Post<PSPPURegisterFormViewModel>(controller, form, new FakeFile("a.pdf", "first"), new FakeFile("b.pdf", "second!")));

            using (var db = new DbEntities())
            {
                var id = db.t_trx_aircraft.Single(a => a.created_by == user).id_trx_aircraft;
                var docs = db.t_trx_aircraft_doc.Where(d => d.id_trx_aircraft == id).OrderBy(d => d.id_doc_category).ToList();
                // Ordered by category, docs[0] is slot 1 (ADOC01) and docs[1] is slot 0 (ADOC04).
                Assert.Equal(new[] { "ADOC01", "ADOC04" }, docs.Select(d => d.id_doc_category).ToArray());
                Assert.Equal("second!", Encoding.UTF8.GetString(docs[0].doc_file_data));
                // 7 is both the posted size and the byte length of "second!", so this check alone
                // doesn't show which one was stored.
                Assert.Equal(7, docs[0].doc_file_size);
                // Slot 0 is stored under the uploaded file's name "a.pdf", not the posted
                // "inspection.pdf".
                Assert.Equal("a.pdf", docs[1].doc_file_name);
            }
        }

        [Fact]
        public void APkpuDocumentIsStoredUnderTheUploadedFilesNameAndSize()
        {
            string user = NewId();
            var controller = Controller<PKPUAircraftController>(user, NewId());
            // PKPU fields are unprefixed, and no file name or size is posted, so both must come
            // from the upload.
            var form = "id_manufacturer=MFR01&id_product_type=PA01&id_category_type=CAT01&type_name=B737-8&MstDocUploadViewModel[0].id_doc_category=ADOC01";

            controller.Register(Post<PKPUAircraftFormViewModel>(controller, form, new FakeFile("bill of sale.pdf", "sold")));

            using (var db = new DbEntities())
            {
                var id = db.t_trx_aircraft.Single(a => a.created_by == user).id_trx_aircraft;
                var doc = db.t_trx_aircraft_doc.Single(d => d.id_trx_aircraft == id);
                // The extension keeps its leading dot.
                Assert.Equal(new[] { "bill of sale.pdf", ".pdf" }, new[] { doc.doc_file_name, doc.doc_file_extension });
                // 4 is the byte length of the uploaded content "sold".
                Assert.Equal(4, doc.doc_file_size);
            }
        }

        [Fact]
        public void APenggantianFormWithoutTypeNameIsShownAgainAndNothingIsSaved()
        {
            string user = NewId();
            var controller = Controller<PenggantianSPPUAircraftController>(user, NewId());

            var result = controller.Register(Post<PenggantianSPPURegisterFormViewModel>(controller, "id_manufacturer=MFR01&id_product_type=PA01&id_category_type=CAT01"));

            Assert.IsType<ViewResult>(result);
            Assert.Equal("The Type Name field is required.", controller.ModelState["type_name"].Errors.Single().ErrorMessage);
            // No aircraft row exists for this user after the refusal.
            using (var db = new DbEntities())
                Assert.False(db.t_trx_aircraft.Any(a => a.created_by == user));
        }

        [Fact]
        public async Task AnIstuaFormPostedAfterItsTempDataExpiredIsShownAgain()
        {
            // Unlike the ISNUA test, no TempData is seeded before posting.
            var controller = Controller<ISTUAAircraftController>(NewId(), NewId());

            var result = await controller.Register(Post<ISTUAViewModel>(controller, Aircraft));

            // Even without TempData, the redisplayed model has its document slots rebuilt, with
            // ADOC01 first.
            Assert.Equal("ADOC01", ((ISTUAViewModel)Assert.IsType<ViewResult>(result).Model).TrxAircraftDocViewModel.First().id_doc_category);
        }

        [Fact]
        public void TheMajorAlterationFormBinds()
        {
            var controller = Controller<AlterationMajorAirCraftController>(NewId(), NewId());
            var model = Post<AlterationMajorRegisterViewModel>(controller, "date=1 May 2027&place=Jakarta&id_manufacturer=MFR02");

            // The date is kept as the posted text, without parsing.
            Assert.Equal("1 May 2027", model.date);
            Assert.Equal("MFR02", model.id_manufacturer);
        }
    }
}
