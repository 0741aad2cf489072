/*
 * Checks CheckoutDAL.GetCheckoutBySP against rows written directly through DbEntities. A draft
 * licence of an active applicant in the caller's organisation appears as one checkout item for its
 * creator, and it leaves the list once an invoice detail row references it. The organisation
 * argument filters the list, so an unknown organisation id returns nothing.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class CheckoutListTests
    {
        static string NewId() { return Guid.NewGuid().ToString().ToUpper(); }

        [Fact]
        public void ARegisteredLicenceWaitsInTheCheckoutUntilItIsSubmitted()
        {
            string org = NewId(), applicant = NewId(), licence = NewId(), user = NewId() + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, id_org = org, fullname = "Alice", is_active = true });
                // As PPLApplicantController.Register saves it.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant,
                    id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }

            var item = CheckoutDAL.GetCheckoutBySP(org, user).Single();
            Assert.Equal(licence, item.id_trx_license);
            // The amount and description are what GetCheckoutBySP yields for the seeded licence
            // type and SOP type codes, so changing those codes changes both expected values.
            Assert.Equal(250000m, item.amount);
            Assert.Equal("Alice- (LC02) - PPL Initial (Aircraft Category Rating)", item.description);
            Assert.Empty(CheckoutDAL.GetCheckoutBySP(NewId(), user));

            // HomeController.StartWorkflow bills it: an invoice line for the licence.
            using (var db = new DbEntities())
            {
                db.t_trx_license_invoice_dtl.Add(new t_trx_license_invoice_dtl { id_trx_lic_invoice_dtl = NewId(), id_trx_lic_invoice = NewId(),
                    id_trx_license = licence, id_mst_lic_price = "PRC-WL03", pnbp_price = 250000m, volume = 1, is_active = true });
                db.SaveChanges();
            }

            // Only the invoice detail row was added since the first call, so that row alone
            // removes the licence from the checkout.
            Assert.Empty(CheckoutDAL.GetCheckoutBySP(org, user));
        }
    }
}
