/*
 * Builds billing view models from licence invoice rows. Invoice maps one header row and formats
 * its total. GetDataByUser filters a user's invoices in the database, then counts, sorts and pages
 * them in memory. GetDataByBillingCode and GetDataById each find one header in a new DbEntities
 * and pass it, with that still-open context, to Detail, which loads the active lines before the
 * context is disposed.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the invoices (t_trx_license_invoice) made when a user checks out licence
    /// applications, and their lines (t_trx_license_invoice_dtl), for the billing pages.
    /// </summary>
    public class TrxLicenseInvoiceDAL
    {
        /// <summary>
        /// Runs in memory on rows already loaded, since callers apply it after ToList. The
        /// invariant N0 format groups thousands with commas and drops decimals: a total_price of
        /// 1500000 becomes "1,500,000".
        /// </summary>
        static TrxLicenseInvoiceViewModel Invoice(t_trx_license_invoice a)
        {
            return new TrxLicenseInvoiceViewModel
            {
                id_trx_lic_invoice = a.id_trx_lic_invoice,
                invoice_no = a.invoice_no,
                total_price = a.total_price,
                total_price_string = string.Format(CultureInfo.InvariantCulture, "{0:N0}", a.total_price),
                billing_code = a.billing_code,
                billing_code_count = a.billing_code_count,
                billing_form_url = a.billing_form_url,
                pic_name = a.pic_name,
                is_paid = a.is_paid,
                is_active = a.is_active,
                created_by = a.created_by,
                created_date = a.created_date,
                updated_by = a.updated_by,
                updated_date = a.updated_date
            };
        }

        /// <summary>
        /// One page of the active invoices the user made, searched by invoice number, billing code
        /// or PIC name and sorted by the property named in propertyOrder (an exact
        /// TrxLicenseInvoiceViewModel property name); totalRow is the count of all that match.
        /// page is 1-based.
        /// </summary>
        public static List<TrxLicenseInvoiceViewModel> GetDataByUser(ref int totalRow, string username, int page, int pageSize, string srcValue = "",
            string propertyOrder = "created_date", bool isDescending = true)
        {
            // propertyOrder must match a public property name exactly, case included; otherwise
            // propertyInfo is null and reading a sort key fails.
            PropertyInfo propertyInfo = typeof(TrxLicenseInvoiceViewModel).GetProperty(propertyOrder);
            List<TrxLicenseInvoiceViewModel> list;
            // A null or empty srcValue turns the search off, so only the user and is_active tests
            // remain.
            bool all = string.IsNullOrEmpty(srcValue);
            using (var db = new DbEntities())
            {
                // Filtering runs in SQL, and is_active == true drops null as well as false. ToList
                // then loads every match, and Invoice maps them in memory before paging.
                list = db.t_trx_license_invoice
                    .Where(a => a.created_by == username && a.is_active == true
                             && (all || a.invoice_no.Contains(srcValue) || a.billing_code.Contains(srcValue) || a.pic_name.Contains(srcValue)))
                    .ToList().Select(Invoice).ToList();
            }
            // Counted before paging, so totalRow is the full number of matches, not the size of
            // the returned page.
            totalRow = list.Count;
            var sorted = isDescending ? list.OrderByDescending(a => propertyInfo.GetValue(a, null)) : list.OrderBy(a => propertyInfo.GetValue(a, null));
            // page is 1-based: page 3 with pageSize 10 skips 20 rows and returns rows 21 to 30. A
            // page past the end gives an empty list.
            return sorted.Skip((page - 1) * pageSize).Take(pageSize).ToList();
        }

        /// <summary>
        /// Uses the caller's open context, so the line query runs before that context is disposed.
        /// Lines are loaded with ToList first, and the projection with its formatted prices runs in
        /// memory.
        /// </summary>
        static TrxBillingDetailViewModel Detail(DbEntities db, t_trx_license_invoice invoice)
        {
            if (invoice == null)
            {
                return null;
            }
            return new TrxBillingDetailViewModel
            {
                Invoice = Invoice(invoice),
                InvoiceDetail = db.t_trx_license_invoice_dtl.Where(a => a.id_trx_lic_invoice == invoice.id_trx_lic_invoice && a.is_active == true)
                    .OrderBy(a => a.nm_applicant).ToList()
                    .Select(a => new TrxLicenseInvoiceDtlViewModel
                    {
                        id_trx_lic_invoice_dtl = a.id_trx_lic_invoice_dtl,
                        id_trx_lic_invoice = a.id_trx_lic_invoice,
                        id_mst_lic_price = a.id_mst_lic_price,
                        nm_applicant = a.nm_applicant,
                        simponi_code = a.simponi_code,
                        pnbp_price = a.pnbp_price,
                        pnbp_price_string = string.Format(CultureInfo.InvariantCulture, "{0:N0}", a.pnbp_price),
                        volume = (byte?)a.volume,
                        lic_unit = a.lic_unit,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).ToList()
            };
        }

        /// <summary>
        /// The invoice with this billing code and its lines; null when there is none.
        /// </summary>
        public static TrxBillingDetailViewModel GetDataByBillingCode(string billing_code)
        {
            using (var db = new DbEntities())
            {
                // Matches a header whether or not it is active; only the lines are filtered by
                // is_active. There is no ordering, so if several headers share a code, which one
                // is returned is not fixed.
                return Detail(db, db.t_trx_license_invoice.FirstOrDefault(a => a.billing_code == billing_code));
            }
        }

        /// <summary>
        /// Works like GetDataByBillingCode but finds the header by its id. Returns null when no
        /// header has that id.
        /// </summary>
        public static TrxBillingDetailViewModel GetDataById(string id_trx_lic_invoice)
        {
            using (var db = new DbEntities())
            {
                return Detail(db, db.t_trx_license_invoice.FirstOrDefault(a => a.id_trx_lic_invoice == id_trx_lic_invoice));
            }
        }
    }
}
