/*
 * Reads a user's pending license checkout list for an organization through sp_get_checkout_list
 * and either formats it for display or turns it into one invoice. GetCheckoutBySP only reads rows
 * and formats their prices. CheckoutTransaction builds an invoice header and one detail row per
 * checkout item, and starts a workflow for each item. It also runs a registration-number procedure
 * for each item, then saves the invoice entities with one SaveChanges call. Both methods pass
 * username before id_org to the procedure, and each opens and disposes its own DbEntities context.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;

namespace PELDAREN.DAL
{
    public class CheckoutDAL
    {
        // get checkout license by sp
        public static List<CheckoutViewModel> GetCheckoutBySP(string id_org, string username)
        {
            var checkoutLists = new List<CheckoutViewModel>();

            using (var _db = new DbEntities())
            {
                // The procedure takes username first and id_org second, the reverse of this
                // method's parameters; the description is built as "fullname- (type) -
                // description".
                checkoutLists = _db.sp_get_checkout_list(username, id_org)
                    .Select(a => new CheckoutViewModel()
                    {
                        id_trx_license = a.id_trx_license.ToString(),
                        id_license_type = a.id_license_type,
                        description = a.fullname + "- (" + a.id_license_type + ") - " + a.description,
                        amount = a.per_lic_price,
                        wf_name = a.wf_name,
                        id_sop_type = a.id_sop_type
                    }).ToList();
            }

            // counter walks the list in step with the foreach, so each item gets its own formatted
            // amount.
            int counter = 0;

            foreach (var item in checkoutLists)
            {
                // A null amount is shown as 0. When the current culture's currency symbol is "Rp",
                // it is replaced by "IDR "; under other cultures the formatted string keeps that
                // culture's symbol.
                checkoutLists[counter].amount_string = (checkoutLists[counter].amount??0).ToString("C2", System.Globalization.CultureInfo.CurrentCulture).Replace("Rp", "IDR ");
                counter++;
            }

            return checkoutLists;
        }

        /// <summary>
        /// Returns true only when SaveChanges succeeds. A DbEntityValidationException is logged to
        /// the console and gives false; any other exception leaves the method.
        /// </summary>
        public static bool CheckoutTransaction(string username, string id_org)
        {
            bool IsSuccess = false;
            // This one id is the invoice header key and the foreign key of every detail row added
            // in the loop.
            string newTransactionId = Guid.NewGuid().ToString().ToUpper();

            using (var _db = new DbEntities())
            {
                string wfStatus = WorkflowStatus.NEW;

                // get list checkout
                var checkoutlist = _db.sp_get_checkout_list(username, id_org).ToList();

                //generate new invoice number
                string _newInvoiceNumber = _db.sp_generate_new_invoice_number().FirstOrDefault();

                // companyName stays empty when no organization matches id_org, and it is stored as
                // the invoice's pic_name.
                string companyName = "";
                decimal totalInvoiceAmount = 0;

                var orgObj = _db.t_mst_organization.Where(x => x.id_org == id_org).FirstOrDefault();
                if (orgObj != null)
                {
                    companyName = orgObj.org_name;
                }

                //mapping t_trx_license_invoice
                var invoiceHdr = new t_trx_license_invoice()
                {
                    id_trx_lic_invoice = newTransactionId,
                    invoice_no = _newInvoiceNumber,
                    billing_code = "",
                    billing_form_url = "",
                    pic_name = companyName,
                    is_active = true,
                    is_paid = false,
                    created_by = username,
                    created_date = DateTime.Now,
                    updated_by = username,
                    updated_date = DateTime.Now
                };

                // Each checkout row adds one detail row with volume 1. Its price is taken from the
                // first t_mst_license_price row with the same id_sop_type, not from the checkout
                // row. For example, items priced 100000 and 250000 give a total of 350000.
                foreach (var item in checkoutlist)
                {

                    #region Mapping T_TRX_LICENSE_INVOICE_DTL

                    // get id_mst_lic_price, pnbp per lic, lic unit
                    var licPriceObj = _db.t_mst_license_price.Where(x => x.id_sop_type == item.id_sop_type).FirstOrDefault();

                    // If no price row matches id_sop_type, licPriceObj is null and reading its
                    // members here throws, ending the method.
                    _db.t_trx_license_invoice_dtl.Add(new t_trx_license_invoice_dtl()
                    {
                        id_trx_lic_invoice_dtl = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_lic_invoice = newTransactionId,
                        id_mst_lic_price = licPriceObj.id_mst_lic_price,
                        nm_applicant = item.fullname,
                        simponi_code = licPriceObj.id_sub_license,
                        pnbp_price = licPriceObj.per_lic_price,
                        volume = 1,
                        lic_unit = licPriceObj.lic_unit,
                        is_active = true,
                        created_by = username,
                        created_date = DateTime.Now,
                        updated_by = username,
                        updated_date = DateTime.Now
                    });

                    //update total price
                    totalInvoiceAmount += licPriceObj.per_lic_price??0;

                    // start workflow per license

                    ServiceInterface.StartWorkflow(item.wf_name, item.id_trx_license.ToString(), username);

                    // id_application picks which registration-number procedure runs for this
                    // license; any other value runs none, and the procedure's result is discarded.
                    if (item.id_application == "APP01")
                    {
                        _db.sp_generate_reg_personil_number(item.id_trx_license.ToString()).FirstOrDefault();
                    }
                    else if (item.id_application == "APP02")
                    {
                        _db.sp_generate_reg_aircraft_number(item.id_trx_license.ToString()).FirstOrDefault();
                    } else if (item.id_application == "APP03")
                    {
                        _db.sp_generate_reg_organization_number(item.id_trx_license.ToString()).FirstOrDefault();
                    }
                    #endregion

                }

                // The total is set only after every item has been summed, and the header is added
                // last, so all header and detail rows go to the database in the single SaveChanges
                // below.
                invoiceHdr.total_price = totalInvoiceAmount;
                _db.t_trx_license_invoice.Add(invoiceHdr);
                try
                {
                    // IsSuccess turns true only if this call returns without throwing.
                    _db.SaveChanges();
                    IsSuccess = true;
                }
                catch (DbEntityValidationException ex) {

                    // Each failing entity is written with its type name and state, followed by
                    // every property error on it.
                    foreach (var eve in ex.EntityValidationErrors)
                    {
                        Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                            eve.Entry.Entity.GetType().Name, eve.Entry.State);
                        foreach (var ve in eve.ValidationErrors)
                        {
                            Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                                ve.PropertyName, ve.ErrorMessage);
                        }
                    }
                }

            }

            return IsSuccess;
        }
    }
}
