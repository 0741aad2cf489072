/*
 * Registers a BCE application through the controller's Register action, GET then POST, and checks
 * which basic certificates it selected. It then starts the BCEApplicant-WL27 workflow and posts
 * the first step twice as the officer. The tellToUser post keeps the same step open, and the
 * action_Y post stores the exam details on the selected certificate and opens ACT02.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The AMEL basic certificate exam (BCE, WL27) through BCEApplicantController: the exam forms' shape (BCI, RLE)
    // with the certificates of the SOP type, over the workflow service stand-in.
    public class BCEApplicantControllerTests
    {
        [Fact]
        public void TheExamIsToldToTheApplicantOnItsStepAndItsResultMovesItOn()
        {
            // The applicant is fresh, so the Single lookup below finds only the licence this
            // registration creates.
            string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Agus Salim", is_active = true });
                db.SaveChanges();
            }
            var register = WebRequestFakes.Controller<BCEApplicantController>(user);
            // The GET builds the form for the applicant and SOP type WL27, and posting that model
            // back unchanged creates the licence.
            register.Register((BCEFormViewModel)((ViewResult)register.Register(applicant, "WL27")).Model);
            string licence, selected;
            using (var db = new DbEntities())
            {
                licence = db.t_trx_license.Single(a => a.id_applicant == applicant).id_trx_license;
                // The certificate whose abbreviation is the SOP type comes selected (seed: EBC01 of WL27, beside EBC02).
                Assert.Equal(new[] { "EBC01:True", "EBC02:False" }, db.t_trx_lic_exam_basic_certificate.Where(a => a.id_trx_license == licence)
                    .OrderBy(a => a.id_basic_certificate).ToList().Select(a => a.id_basic_certificate + ":" + a.is_selected));
                // The selected certificate's id is kept, so its exam row can be found once the
                // steps are posted.
                selected = db.t_trx_lic_exam_basic_certificate.Single(a => a.id_trx_license == licence && a.is_selected == true).id_trx_lic_basic_certificate;
            }
            string sn = ServiceInterface.StartWorkflow("BCEApplicant-WL27", licence, user);

            using (WebRequestFakes.Current("officer"))
            {
                // Each button gets a new controller and a freshly loaded model, so the second post
                // does not carry the first request's form fields.
                foreach (string button in new[] { "tellToUser", "action_Y" })
                {
                    var controller = WebRequestFakes.Controller<BCEApplicantController>("officer", appCode: "PEL");
                    var model = (BCEFormViewModel)((ViewResult)controller.ApprovalAct01(sn, licence)).Model;
                    model.exam_place = "Jakarta";
                    model.exam_number = "E-17";
                    model.is_passed = true;
                    controller.Http().request.form[button] = button;
                    controller.ApprovalAct01(model);
                    // After tellToUser the active step still has the first serial number, so the
                    // workflow did not move.
                    if (button == "tellToUser")
                        using (var db = new DbEntities())
                            Assert.Equal(sn, db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn);
                }
            }

            using (var db = new DbEntities())
            {
                var exam = db.t_trx_lic_exam_basic_certificate.Find(selected);
                // The exam place, number and result from the post are stored on the selected
                // certificate row.
                Assert.Equal(new object[] { "Jakarta", "E-17", true }, new object[] { exam.exam_place, exam.exam_number, exam.is_passed });
                Assert.Equal("ACT02", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
            }
        }
    }
}
