/*
 * Posts one CTRP registration form to CTRPApplicantController.Register, then reads the saved rows
 * back through a fresh DbEntities context. The form carries two category ratings, one type rating,
 * one instrument rating, and empty PPC and upload lists. The assertions pin down which of these
 * are stored and how the new licence is linked back to the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // A pilot's conversion type rating (CTRP, WL30) through CTRPApplicantController: the forms that name the current
    // licence the application adds to (CCRP, CFI).
    public class CTRPApplicantControllerTests
    {
        [Fact]
        public void RegisterKeepsTheCurrentLicenceAndOnlyTheMultiEngineLandClass()
        {
            // Fresh GUIDs keep this run's applicant, current licence and user apart from rows
            // other tests leave in the same database, so each Single below can only match what
            // this Register call wrote.
            string applicant = Guid.NewGuid().ToString().ToUpper(), current = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            var model = new CTRPRegisterFormViewModel
            {
                id_license_category = "LCAT01", id_license_type = "LC04", id_sop_type = "WL30", id_applicant = applicant, license_no = "CPL-9", CurrentLicenseNo = current,
                TrxLicMedicalCertificateViewModel = new TrxLicMedicalCertificateViewModel { med_certi_no = "MED-9" },
                TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>
                {
                    new TrxLicAircraftCategoryRatingViewModel { id_class_rating = "ACR01" },
                    new TrxLicAircraftCategoryRatingViewModel { id_class_rating = "ACR02", class_ratting = "ME-LAND" }
                },
                TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel> { new TrxLicAircraftTypeRatingViewModel { type_rating_name = "ATR72" } },
                TrxLicPpcViewModel = new List<TrxLicPpcViewModel>(),
                TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel> { new TrxLicInstrumentRatingViewModel { id_air_sim_type = "AST02" } },
                MstDocUploadViewModel = new List<MstDocUploadViewModel>()
            };

            WebRequestFakes.Controller<CTRPApplicantController>(user).Register(model);

            using (var db = new DbEntities())
            {
                var licence = db.t_trx_license.Single(a => a.id_applicant == applicant);
                Assert.Equal(new object[] { "LC04", "CPL-9" }, new object[] { licence.id_license_type, licence.license_no });
                // The history row ties the new licence to CurrentLicenseNo through
                // id_trx_license_old.
                Assert.Equal(current, db.t_trx_license_his.Single(a => a.id_trx_license == licence.id_trx_license).id_trx_license_old);
                // Two category rows are posted, yet Single expects exactly one stored: the ACR02
                // row that also carries a class_ratting value. A second stored row would make
                // Single throw.
                Assert.Equal("ACR02", db.t_trx_lic_aircraft_category_rating.Single(a => a.id_trx_license == licence.id_trx_license).id_class_rating);
                Assert.Equal("AST02", db.t_trx_lic_instrument_rating.Single(a => a.id_trx_license == licence.id_trx_license).id_air_sim_type);
            }
        }
    }
}
