/*
 * Loads exam lists for internal users from stored procedures and returns one sorted page plus a
 * total row count. Each method calls a procedure with the user and filter arguments and maps each
 * row to a view model. It then sorts the mapped objects in memory by a property chosen by name
 * through reflection, and applies Skip/Take paging. A second call to the same procedure with the
 * same arguments counts every matching row for totalRow. The methods share no state, and each
 * opens and disposes its own DbEntities context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds only static methods and no instance state, so each call stands on its own.
    /// </summary>
    public class SpWfSelectExamByStatusForUserInternalDAL
    {
        /// <summary>
        /// Returns the requested page of exam print records for the given workflow and sets
        /// totalRow to the unpaged count. propertyOrder must be the exact, case-sensitive name of a
        /// public property of SpWfSelectTrxLicenseViewModel, because GetProperty looks it up by
        /// that name and the result is the sort key.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataPrintExamUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            var data = new List<SpWfSelectTrxLicenseViewModel>();

            // get value of property "CreateDate"
            var propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);
            // The context is disposed at the end of this block, so the page is materialized with
            // ToList and the count is taken before it closes.
            using (var db = new DbEntities())
            {
                // Both branches call the same procedure and page the same way. They differ in sort
                // direction and in which fields they fill.
                if (isDescending)
                {
                    // Sorting uses PropertyInfo.GetValue on the mapped objects, so it runs in
                    // memory over the full procedure result, not in SQL. Paging is one-based: page
                    // 3 with pageSize 10 skips 20 rows and takes 10. Page 0 and page 1 both start
                    // at the first row, because Skip treats a negative count as zero.
                    var result = db.sp_wf_select_exam_by_status_for_user_internal(username, id_wf, srcValue);
                    // A null lic_expired_date formats to an empty string. Otherwise the date shows
                    // a two-digit day, an abbreviated English month and a four-digit year. The
                    // literal placeholder prefix in form_link, scheme and trailing slash included,
                    // is replaced whole by hostUrl, so hostUrl must supply its own scheme and
                    // trailing slash. A null is_passed reads as "Failed".
                    data = result.Select(a => new SpWfSelectTrxLicenseViewModel
                    {
                        id_trx_license = a.id_trx_license,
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
                        ExpiredDate =
                            string.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                        WorkflowStatus = a.id_wf_status,
                        FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                        CreateDate = a.created_date,
                        sn = a.sn,
                        result_passed = (a.is_passed ?? false) ? "Passed": "Failed"
                    }).OrderByDescending(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }
                else
                {
                    // Uses the same procedure call and paging rules as the descending branch,
                    // sorted ascending instead.
                    var result = db.sp_wf_select_exam_by_status_for_user_internal(username, id_wf, srcValue);
                    data = result.Select(a => new SpWfSelectTrxLicenseViewModel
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
                        ExpiredDate =
                            string.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                        WorkflowStatus = a.id_wf_status,
                        FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                        CreateDate = a.created_date
                    }).OrderBy(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }

                // Runs the procedure again with identical arguments so the count covers every
                // matching row, not just the page taken above. If the data changes between the two
                // calls, the count and the page can disagree.
                totalRow = db.sp_wf_select_exam_by_status_for_user_internal(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }
            return data;
        }

        /// <summary>
        /// Follows the same flow as the print-exam list, but for exam groups awaiting scan upload,
        /// filtered by wfStatus. The default sort key here is created_date, matching this view
        /// model's property naming.
        /// </summary>
        public static Task<List<SpWfSelectTrxGroupExamUploadScanViewModel>> GetDataUploadScanUsingSp(out int totalRow, string hostUrl, string username, string wfStatus, int page, int pageSize, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            // All work below runs synchronously, and SetResult completes the task before it is
            // returned. Awaiting it never waits, and totalRow is already set when the method
            // returns.
            var data = new TaskCompletionSource<List<SpWfSelectTrxGroupExamUploadScanViewModel>>();
            var result = new List<SpWfSelectTrxGroupExamUploadScanViewModel>();

            // If propertyOrder names no property of SpWfSelectTrxGroupExamUploadScanViewModel,
            // GetProperty returns null and the sort lambda fails when the query is enumerated.
            var propertyInfo = typeof(SpWfSelectTrxGroupExamUploadScanViewModel).GetProperty(propertyOrder);
            using (var db = new DbEntities())
            {
                if (isDescending)
                {
                    var getData = db.sp_wf_select_trx_group_exam_upload_scan(username, wfStatus, srcValue);
                    result = getData.Select(a => new SpWfSelectTrxGroupExamUploadScanViewModel
                    {
                        id_group_exam = a.id_group_exam,
                        group_name = a.group_name,
                        is_finish = a.is_finish,
                        created_date = a.created_date,
                        total = a.total
                    }).OrderByDescending(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }
                else
                {
                    var getData = db.sp_wf_select_trx_group_exam_upload_scan(username, wfStatus, srcValue);
                    result = getData.Select(a => new SpWfSelectTrxGroupExamUploadScanViewModel
                    {
                        id_group_exam = a.id_group_exam,
                        group_name = a.group_name,
                        is_finish = a.is_finish,
                        created_date = a.created_date,
                        total = a.total
                    }).OrderBy(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }

                // The display string is filled after paging, so only rows on the returned page get
                // created_date_string. The conversion itself is left to DateHelper.Display.
                foreach (var resultItem in result)
                {
                    resultItem.created_date_string = DateHelper.Display(resultItem.created_date);
                }

                // Counts every group the procedure returns for these arguments, before paging.
                totalRow = db.sp_wf_select_trx_group_exam_upload_scan(username, wfStatus, srcValue).Select(a => a.id_group_exam).Count();
            }

            // Completing the source here hands back the page built above.
            data.SetResult(result);
            return data.Task;
        }

        /// <summary>
        /// Works like the print-exam list, but also filters by job position and exam type through a
        /// different procedure. When those filters are not given, empty strings are passed to the
        /// procedure as they are. Paging, sorting and field mapping follow GetDataPrintExamUsingSp,
        /// except that result_passed is not filled.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataPrintExamOperationsUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string job_postion = "", string exam_type = "", string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            var data = new List<SpWfSelectTrxLicenseViewModel>();

            // get value of property "CreateDate"
            var propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);
            using (var db = new DbEntities())
            {
                if (isDescending)
                {
                    // The sort key must again be an exact public property name of
                    // SpWfSelectTrxLicenseViewModel. Sorting and Skip/Take run in memory after the
                    // procedure returns.
                    var result = db.sp_wf_select_exam_operation_by_status_for_user_internal(username, id_wf, job_postion, exam_type, srcValue);
                    data = result.Select(a => new SpWfSelectTrxLicenseViewModel
                    {
                        id_trx_license = a.id_trx_license,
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
                        ExpiredDate =
                            string.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                        WorkflowStatus = a.id_wf_status,
                        FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                        CreateDate = a.created_date,
                        sn = a.sn
                    }).OrderByDescending(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }
                else
                {
                    var result = db.sp_wf_select_exam_operation_by_status_for_user_internal(username, id_wf, job_postion, exam_type, srcValue);
                    data = result.Select(a => new SpWfSelectTrxLicenseViewModel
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
                        ExpiredDate =
                            string.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                        WorkflowStatus = a.id_wf_status,
                        FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl),
                        CreateDate = a.created_date
                    }).OrderBy(a =>
                        propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }

                // Re-runs the operation procedure with the same five arguments to count every
                // matching row for totalRow.
                totalRow = db.sp_wf_select_exam_operation_by_status_for_user_internal(username, id_wf, job_postion, exam_type, srcValue).Select(a => a.id_trx_license).Count();
            }
            return data;
        }
    }
}
