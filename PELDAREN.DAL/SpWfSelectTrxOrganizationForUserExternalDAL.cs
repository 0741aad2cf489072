 /*
  * Returns one page of organization workflow rows for a group code, workflow id and search value,
  * plus the total number of matching rows. The stored procedure runs twice: once to count all
  * matches and once to map, sort and page them. Rows are sorted by main_base, descending by
  * default. Unlike the aircraft listing, url_form is copied exactly as the procedure returns it,
  * with no host substitution.
  */
 using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PELDAREN.DAL
{
    public class SpWfSelectTrxOrganizationForUserExternalDAL
    {
        /// <summary>
        /// This function is used to retrieve list record from database based on parameter name and number of record showed
        /// </summary>
        /// <param name="totalRow">output param for storing number of total row, this is needed for partial pagination</param>
       
        /// <param name="page">parameter for paging</param>
        /// <param name="pageSize">parameter for paging, which indicate number of row shows in each page</param>
        /// <param name="propertyOrder">parameter for paging</param>
        /// <param name="isDescending">parameter for paging</param>
        /// <returns></returns>
        public static List<SpWfSelectTrxOrganizationViewModel> GetAllData(out int totalRow, string hostUrl, string group_code,string id_wf,int page, int pageSize
            , string srcValue = "", string propertyOrder = "main_base", bool isDescending = true)
        {
            List<SpWfSelectTrxOrganizationViewModel> listResult = new List<SpWfSelectTrxOrganizationViewModel>();

            // The ordering key is read by reflection for each row, so propertyOrder must exactly
            // match a public property name of SpWfSelectTrxOrganizationViewModel. Otherwise
            // GetProperty returns null and sorting any non-empty result throws.
            var propertyInfo = typeof(SpWfSelectTrxOrganizationViewModel).GetProperty(propertyOrder);

            using (var dbContext = new DbEntities())
            {
                // Counts every id_trx_org the procedure returns for these filters, independent of
                // paging, so the caller can show the total number of pages.
                totalRow = dbContext.sp_wf_select_trx_organization_for_user_external(group_code, id_wf,srcValue)
                                    .Select(a => a.id_trx_org)
                                    .ToList().Count;

                // The two branches differ only in OrderByDescending versus OrderBy.
                if (isDescending)
                {
                    // Sorting and paging run in memory over the procedure's full result. With page
                    // 2 and pageSize 25, rows 26 to 50 of the sorted list are returned.
                    listResult = dbContext.sp_wf_select_trx_organization_for_user_external(group_code, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxOrganizationViewModel()
                        {
                            id_trx_org = a.id_trx_org,
                            reg_no = a.reg_no,
                            start_date = a.start_date,
                            type_of_operation = a.type_of_operation,
                            aircraft_type_model = a.aircraft_type_model,
                            main_base = a.main_base,
                            payment_status = a.payment_status,
                            invoice_number = a.invoice_number,
                            expire_date = a.expire_date,
                            id_wf_status = a.id_wf_status,
                            url_form = a.url_form
                        })
                        .OrderByDescending(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize)
                        .ToList();
                }
                else
                {
                    // Ascending variant; rows whose sort key is null come first, because LINQ's
                    // default comparer orders null before any value.
                    listResult = dbContext.sp_wf_select_trx_organization_for_user_external(group_code, id_wf, srcValue)
                            .Select(a => new SpWfSelectTrxOrganizationViewModel()
                            {
                                id_trx_org = a.id_trx_org,
                                reg_no = a.reg_no,
                                start_date = a.start_date,
                                type_of_operation = a.type_of_operation,
                                aircraft_type_model = a.aircraft_type_model,
                                main_base = a.main_base,
                                payment_status = a.payment_status,
                                invoice_number = a.invoice_number,
                                expire_date = a.expire_date,
                                id_wf_status = a.id_wf_status,
                                url_form = a.url_form
                            })
                        .OrderBy(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize)
                        .ToList();
                }
            }

            // The list holds at most pageSize rows and is empty when the page is past the end.
            return listResult;
        }
    }
}
