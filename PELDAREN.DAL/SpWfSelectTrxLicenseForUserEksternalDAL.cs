using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELDAREN.DAL
{
    public class SpWfSelectTrxLicenseForUserEksternalDAL
    {
        /// <summary>
        /// Returns all rows for the user and workflow id with no paging. srcValue is matched
        /// case-sensitively against FullName after mapping. With the default empty srcValue,
        /// Contains("") is true for every non-null name, so nothing is filtered out.
        /// </summary>
        public static List<SpWfSelectTrxLicenseForUserEksternalViewModel> GetAllData(string hostUrl, string username, string id_wf, string srcValue = "")
        {
            var result = new List<SpWfSelectTrxLicenseForUserEksternalViewModel>();
            using (var entities = new DbEntities())
            {
                result = entities.sp_wf_select_trx_license_for_user_external(username, id_wf).Select(a => new SpWfSelectTrxLicenseForUserEksternalViewModel
                {
                    RegNo = a.RegNo,
                    NIK = a.NIK,
                    IdentityType = a.IdentityType,
                    IdCard = a.IdCard,
                    FullName = a.FullName,
                    LicenseName = a.LicenseName,
                    Job = a.Job,
                    Nationality = a.Nationality,
                    PaymentStatus = a.PaymentStatus,
                    InvoiceNumber = a.InvoiceNumber,
                    ExpiredDate = a.ExpiredDate,
                    WorkflowStatus = a.WorkflowStatus,
                     FormUrl = a.FormUrl != null ? a.FormUrl.Replace("http://{0}/", hostUrl) : null
                }).Where(a => a.FullName.Contains(srcValue)).ToList();
            }
            // An empty list comes back when the procedure yields no rows or none pass the name
            // filter.
            return result;
        }

        /// <summary>
        /// page is 1-based: page 3 with pageSize 10 skips 20 rows and takes 10. propertyOrder must
        /// exactly match a public property name of SpWfSelectTrxLicenseViewModel. If it does not,
        /// GetProperty returns null and the sort cannot run.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdWfStatusUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            var data = new List<SpWfSelectTrxLicenseViewModel>();
            // The property is looked up once and then read by reflection from every mapped row
            // during ordering. Sorting therefore uses view-model values, such as CreateDate, not
            // raw procedure columns.
            var propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);


            using (var entities = new DbEntities())
            {
                // Both branches build the same projection and differ only in sort direction. A
                // change to the mapping must be made in both.
                if (isDescending)
                {
                    // Unlike GetAllData, srcValue goes to the procedure, so search filtering
                    // happens there. ExpiredDate becomes text in the form day-abbreviated
                    // month-year. A null expiry date formats to an empty string. Because of this,
                    // sorting by ExpiredDate compares these strings, not dates.
                    data = entities.sp_wf_select_trx_license_by_status_for_user_external(username, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxLicenseViewModel
                        {
                            RegNo = a.reg_no,
                            NIK = a.applicant_nik,
                            IdentityType = a.val_identity_type,
                            IdCard = a.identity_number,
                            FullName = a.fullname,
                            LicenseName = a.lookup_value,
                            Job = a.job_name,
                            Nationality = a.country_name,
                            PaymentStatus = a.payment_status,
                            InvoiceNumber = a.invoice_number,
                            ExpiredDate = String.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                            WorkflowStatus = a.id_wf_status,
                            FormUrl = a.form_link != null ? a.form_link.Replace("http://{0}/", hostUrl) : null,
                            CreateDate = a.created_date
                        }).OrderByDescending(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize).ToList();
                }
                else
                {
                    // Ascending branch. It uses the same projection, Skip and Take as the
                    // descending one, so both give the same page sizes.
                    data = entities.sp_wf_select_trx_license_by_status_for_user_external(username, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxLicenseViewModel
                        {
                            RegNo = a.reg_no,
                            NIK = a.applicant_nik,
                            IdentityType = a.val_identity_type,
                            IdCard = a.identity_number,
                            FullName = a.fullname,
                            LicenseName = a.lookup_value,
                            Job = a.job_name,
                            Nationality = a.country_name,
                            PaymentStatus = a.payment_status,
                            InvoiceNumber = a.invoice_number,
                            ExpiredDate = String.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                            WorkflowStatus = a.id_wf_status,
                            FormUrl = a.form_link != null ? a.form_link.Replace("http://{0}/", hostUrl) : null,
                            CreateDate = a.created_date
                        })
                        .OrderBy(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize).ToList();
                }

                // Runs the procedure a second time with the same arguments to count all matching
                // rows before paging. Callers can then compute the page count: 45 rows with
                // pageSize 10 gives 5 pages. This costs a second database round-trip.
                totalRow = entities.sp_wf_select_trx_license_by_status_for_user_external(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();

            }

            return data;
        }

        /// <summary>
        /// Works the same way as GetDataLicenseByIdWfStatusUsingSp, with the same paging, sorting
        /// and search rules. The only difference is that it reads from the technical-license
        /// procedure.
        /// </summary>
        public static List<SpWfSelectTrxLicenseViewModel> GetDataLicenseByIdTechnicalStatusUsingSp(out int totalRow, string hostUrl, string username, string id_wf, int page, int pageSize, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            var data = new List<SpWfSelectTrxLicenseViewModel>();
            var propertyInfo = typeof(SpWfSelectTrxLicenseViewModel).GetProperty(propertyOrder);

            using (var entities = new DbEntities())
            {
                if (isDescending)
                {
                    // The projection matches the non-technical method field for field. This lets
                    // both methods share SpWfSelectTrxLicenseViewModel and its sortable property
                    // names.
                    data = entities.sp_wf_select_trx_licensetechnical_by_status_for_user_external(username, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxLicenseViewModel
                        {
                            RegNo = a.reg_no,
                            NIK = a.applicant_nik,
                            IdentityType = a.val_identity_type,
                            IdCard = a.identity_number,
                            FullName = a.fullname,
                            LicenseName = a.lookup_value,
                            Job = a.job_name,
                            Nationality = a.country_name,
                            PaymentStatus = a.payment_status,
                            InvoiceNumber = a.invoice_number,
                            ExpiredDate = String.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                            WorkflowStatus = a.id_wf_status,
                            FormUrl = a.form_link != null ? a.form_link.Replace("http://{0}/", hostUrl) : null,
                            CreateDate = a.created_date
                        })
                        .OrderByDescending(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize).ToList();
                }
                else
                {
                    data = entities.sp_wf_select_trx_licensetechnical_by_status_for_user_external(username, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxLicenseViewModel
                        {
                            RegNo = a.reg_no,
                            NIK = a.applicant_nik,
                            IdentityType = a.val_identity_type,
                            IdCard = a.identity_number,
                            FullName = a.fullname,
                            LicenseName = a.lookup_value,
                            Job = a.job_name,
                            Nationality = a.country_name,
                            PaymentStatus = a.payment_status,
                            InvoiceNumber = a.invoice_number,
                            ExpiredDate = String.Format(CultureInfo.CreateSpecificCulture("en-EN"), "{0:dd-MMM-yyyy}", a.lic_expired_date),
                            WorkflowStatus = a.id_wf_status,
                            FormUrl = a.form_link != null ? a.form_link.Replace("http://{0}/", hostUrl) : null,
                            CreateDate = a.created_date
                        })
                        .OrderBy(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize).ToList();
                }


                // Total for the technical procedure, computed from a fresh call so the count
                // ignores Skip and Take.
                totalRow = entities.sp_wf_select_trx_licensetechnical_by_status_for_user_external(username, id_wf, srcValue).Select(a => a.id_trx_license).Count();
            }

            // The page may hold fewer than pageSize rows on the last page. It is empty when page
            // goes beyond the available rows.
            return data;
        }
    }
}
