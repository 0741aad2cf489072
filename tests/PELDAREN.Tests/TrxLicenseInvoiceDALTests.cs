/*
 * Seeds five invoices and one invoice detail row, then checks TrxLicenseInvoiceDAL in two ways:
 * per-user paging, counting, sorting and search, and the lookup of one invoice with its details by
 * billing code. The user address and billing code are new GUIDs on every run, so rows left by
 * earlier runs never enter these counts.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicenseInvoiceDALTests
    {
        [Fact]
        public void BillingPagesCountsAndSearchesTheUsersActiveInvoices()
        {
            string user = Guid.NewGuid() + "@example.org", code = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                // Each call adds one invoice. Its key is the number followed by the user, so keys
                // stay unique across runs. Only INV-2 gets the billing code, so the code lookup
                // below can match just that row.
                Action<string, string, bool, int> add = (no, by, active, day) => db.t_trx_license_invoice.Add(new t_trx_license_invoice
                {
                    id_trx_lic_invoice = no + user, invoice_no = no, billing_code = no == "INV-2" ? code : "", total_price = 1250000,
                    created_by = by, is_active = active, created_date = new DateTime(2024, 5, day)
                });
                add("INV-1", user, true, 1);
                add("INV-2", user, true, 2);
                add("INV-3", user, true, 3);
                // INV-4 is inactive and INV-5 belongs to another user, so neither counts. That
                // leaves a total of 3 (INV-1 to INV-3).
                add("INV-4", user, false, 4);
                add("INV-5", "someone@example.org", true, 5);
                db.t_trx_license_invoice_dtl.Add(new t_trx_license_invoice_dtl { id_trx_lic_invoice_dtl = Guid.NewGuid().ToString(), id_trx_lic_invoice = "INV-2" + user, nm_applicant = "Ana", volume = 1, is_active = true });
                db.SaveChanges();
            }

            int total = 0;
            // With the default sort, page 1 of size 2 starts with the newest created_date: INV-3
            // (day 3), then INV-2 (day 2).
            var first = TrxLicenseInvoiceDAL.GetDataByUser(ref total, user, 1, 2);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "INV-3", "INV-2" }, first.Select(a => a.invoice_no));
            // Sorting by invoice_no with false orders the rows INV-1, INV-2, INV-3, so page 2 of
            // size 2 holds only INV-3.
            Assert.Equal(new[] { "INV-3" }, TrxLicenseInvoiceDAL.GetDataByUser(ref total, user, 2, 2, "", "invoice_no", false).Select(a => a.invoice_no));
            // The search text narrows the rows to INV-1. Each call overwrites the ref total, so it
            // now reads 1.
            TrxLicenseInvoiceDAL.GetDataByUser(ref total, user, 1, 10, "INV-1");
            Assert.Equal(1, total);
            var detail = TrxLicenseInvoiceDAL.GetDataByBillingCode(code);
            // The stored total_price of 1250000 comes back formatted with thousands separators.
            Assert.Equal("1,250,000", detail.Invoice.total_price_string);
            Assert.Equal("Ana", detail.InvoiceDetail.Single().nm_applicant);
        }
    }
}
