/*
 * Reads license transaction rows for internal users through database stored procedures and turns
 * each row into a SpWfSelectTrxLicenseViewModel for display. Every method opens its own DbEntities
 * context in a using block, so no state is shared between calls and each context is disposed
 * before the list is returned. The paging methods project the rows, sort them by a view-model
 * property chosen by name through reflection, and cut out one page. They then run the same
 * procedure a second time to count all matching rows into totalRow. One overload can first write a
 * menu history entry before reading.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds only static methods and no fields, so callers need no instance and calls do not affect
    /// one another.
    /// </summary>
    public class SpWfSelectTrxLicenseForUserInternalDAL
    {
        /// <summary>
        /// Returns the rows the procedure yields for group_code and id_wf, unpaged and in the order
        /// the procedure gives them, keeping only rows whose FullName contains srcValue. With the
        /// default empty srcValue every row with a non-null FullName passes.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetAllData(string hostUrl, string group_code, string id_wf, string srcValue = "")
        {
            List<SpWfSelectTrxLicenseViewModel> vm = new List<SpWfSelectTrxLicenseViewModel>();

            using (var db = new DbEntities())
            {
                vm = db.sp_wf_select_trx_license_for_user_internal(group_code, id_wf)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.RegNo,
                           NIK = a.NIK,
                           IdentityType = a.IdentityType,
                           IdCard = a.IdCard,
                           FullName = a.FullName,
                           LicenseName = a.LicenseName,
                           Job = a.Job,
                           OrgName = a.OrgName,
                           Nationality = a.Nationality,
                           PaymentStatus = a.PaymentStatus,
                           InvoiceNumber = a.InvoiceNumber,
                           ExpiredDate = a.ExpiredDate,
                           WorkflowStatus = a.WorkflowStatus,
                           FormUrl = a.FormUrl == null ? null : a.FormUrl.Replace("http://{0}/", hostUrl)
                       })
                       .Where(a => a.FullName.Contains(srcValue)).ToList();
            }

            // The list is filled before the context is disposed, so callers can use it after
            // return.
            return vm;
        }


        #region paging

        /// <summary>
        /// Returns one page of rows from the status procedure for username, id_wf and srcValue,
        /// sorted by the property named in propertyOrder. totalRow reports how many rows the
        /// procedure yields before paging. page is 1-based: page 3 with pageSize 10 skips 20 rows
        /// and keeps rows 21 to 30.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdWfStatusUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string srcValue = "",
            string propertyOrder = "InvoiceDate", bool isDescending = false)
        {
            List<SpWfSelectTrxLicenseViewModel> list = new List<SpWfSelectTrxLicenseViewModel>();
            // propertyOrder must match a public property name of the view model exactly, including
            // case, because GetProperty returns null for anything else. The default, InvoiceDate,
            // is filled from invoice_date below.
            PropertyInfo propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);

            using (var db = new DbEntities())
            {
                // Both branches build identical rows and differ only in sort direction, so any
                // change to the mapping has to be made in both.
                if (isDescending)
                {
                    // Each sort key is read by reflection and compared as an object with the
                    // default comparer, so null keys sort lowest. Because ExpiredDate is built as
                    // formatted text, sorting by it compares strings, not dates. is_exam becomes
                    // true only when the column equals 1; any other value maps to false.
                    list = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderByDescending(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }
                else
                {
                    // ExpiredDate uses the dd-MMM-yyyy pattern under the en-EN culture: a
                    // two-digit day, an abbreviated month name and a four-digit year joined by
                    // hyphens. Sorting runs on the projected view-model values, and Skip and Take
                    // apply only after the whole result is sorted.
                    list = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderBy(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }

                // The procedure runs again with the same arguments and its rows are counted.
                // totalRow is therefore the size of the whole filtered result, not of the page. A
                // page past the end returns an empty list while totalRow stays nonzero.
                totalRow = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }

            return list;
        }

        /// <summary>
        /// Performs the same paging and counting as the overload above, with an optional history
        /// write first. createdBy is used only for that write.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdWfStatusUsingSp(out int totalRow, int totalData, string hostUrl, string username, string createdBy, string id_wf, int page, int pageSize, string srcValue = "",
            string propertyOrder = "InvoiceDate", bool isDescending = false)
        {
            List<SpWfSelectTrxLicenseViewModel> list = new List<SpWfSelectTrxLicenseViewModel>();
            PropertyInfo propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);

            using (var db = new DbEntities())
            {
                // A totalData of -1 or lower skips the history write. Zero and above is passed
                // through as the count to record.
                if (totalData > -1)
                {
                    // The write happens before the read, in the same context. If it throws, the
                    // exception leaves the method before any rows are read.
                    db.sp_insert_trx_menu_history(id_wf, totalData, createdBy);
                }
                // As in the overload above, the two branches share one mapping and differ only in
                // sort direction.
                if (isDescending)
                {
                    list = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderByDescending(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }
                else
                {
                    // This is the ascending path, with OrderBy in place of OrderByDescending and
                    // the page cut the same way.
                    list = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderBy(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }

                // The page and the count come from two separate procedure calls, so totalRow
                // reflects the data as of the second call.
                totalRow = db.sp_wf_select_trx_license_by_status_for_user_internal(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }

            // The returned list holds at most pageSize rows.
            return list;
        }

        /// <summary>
        /// Same contract as the general paging overload, but reads the technical procedure. Its
        /// rows have the same column names, so the same mapping and host substitution apply.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdTechnicalStatusUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string srcValue = "",
            string propertyOrder = "InvoiceDate", bool isDescending = false)
        {
            List<SpWfSelectTrxLicenseViewModel> list = new List<SpWfSelectTrxLicenseViewModel>();
            // The property is resolved once, before the query, and reused for every comparison.
            // The same exact-name rule applies as in the general methods.
            PropertyInfo propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);

            using (var db = new DbEntities())
            {
                // Only the sort direction depends on isDescending. Filtering by srcValue is left
                // to the procedure itself.
                if (isDescending)
                {
                    // Technical rows map field by field as in the general methods, including the
                    // dd-MMM-yyyy text for ExpiredDate and the 1-to-true rule for is_exam.
                    list = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderByDescending(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }
                else
                {
                    // This is the ascending counterpart of the branch above, with the identical
                    // projection.
                    list = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderBy(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }

                // The technical procedure runs again only to count id_trx_license values, giving
                // the total before paging.
                totalRow = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }

            return list;
        }

        /// <summary>
        /// Builds the page and the count exactly as the overload above does, from the technical
        /// procedure with username, id_wf and srcValue.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdTechnicalStatusUsingSp(out int totalRow, int totalData, string hostUrl, string username, string createdBy, string id_wf, int page, int pageSize, string srcValue = "",
            string propertyOrder = "InvoiceDate", bool isDescending = false)
        {
            List<SpWfSelectTrxLicenseViewModel> list = new List<SpWfSelectTrxLicenseViewModel>();
            PropertyInfo propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);

            using (var db = new DbEntities())
            {
                // The sort direction is picked here, and the projection in each branch matches the
                // general methods.
                if (isDescending)
                {
                    // Descending order by the reflected property is applied before Skip and Take,
                    // so each page comes from the fully sorted result.
                    list = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderByDescending(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }
                else
                {
                    // This is the ascending path. page 1 with pageSize 25 keeps the first 25
                    // sorted rows.
                    list = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue)
                       .Select(a => new SpWfSelectTrxLicenseViewModel
                       {
                           RegNo = a.reg_no,
                           NIK = a.applicant_nik,
                           IdentityType = a.val_identity_type,
                           IdCard = a.identity_number,
                           FullName = a.fullname,
                           LicenseName = a.lookup_value,
                           OrgName = a.org_name,
                           Job = a.job_name,
                           Nationality = a.country_name,
                           PaymentStatus = a.payment_status,
                           InvoiceNumber = a.invoice_number,
                           InvoiceDate = a.invoice_date,
                           is_exam = a.is_exam == 1 ? true : false,
                           ExpiredDate = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                           WorkflowStatus = a.id_wf_status,
                           FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                           CreateDate = a.created_date
                       })
                       .OrderBy(key => propertyInfo.GetValue(key, null)).Skip((page - 1) * pageSize).Take(pageSize).ToList();
                }

                // The count comes from a fresh call with the same three arguments, so it ignores
                // page and pageSize.
                totalRow = db.sp_wf_select_trx_licensetechnical_by_status_for_user_internal(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }

            // totalRow is always assigned before this return, as the out parameter requires.
            return list;
        }

        #endregion paging

    }
}
