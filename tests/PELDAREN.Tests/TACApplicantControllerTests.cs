using System;
using System.Linq;
using PELDAREN.Models;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The temporary airman certificate (TAC, WL23): the print page's button issues its number.
    public class TACApplicantControllerTests
    {
        [Fact]
        public void ThePrintButtonIssuesTheTacNumberOnTheLicence()
        {
            string tac = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = tac, id_license_type = "LC14", id_sop_type = "WL23", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS05", is_active = true, created_by = "pilot", created_date = DateTime.Now });
                db.t_trx_lic_tac.Add(new t_trx_lic_tac { id_trx_lic_tac = Guid.NewGuid().ToString().ToUpper(), id_trx_license = tac, id_license_type = "TAC02", is_active = true });
                db.SaveChanges();
            }
            var ajax = WebRequestFakes.Controller<AJAXController>("officer");

            var number = (string)ajax.GenerateTACLicenseNumber(tac).Data;

            Assert.Matches("^TAC-CPL-[0-9]{6}$", number);
            Assert.Equal(number, ajax.GenerateTACLicenseNumber(tac).Data);
            using (var db = new DbEntities())
            {
                var licence = db.t_trx_license.Find(tac);
                Assert.Equal(number, licence.license_no);
                Assert.NotNull(licence.delivery_code);
                Assert.NotNull(licence.lic_issued_date);
                Assert.Equal(number, db.t_mst_license.Single(a => a.id_trx_license == tac).license_no);
            }
        }
    }
}
