 /*
  * Returns one page of aircraft workflow rows for a group code, workflow id and search value, plus
  * the total number of matching rows. The stored procedure runs twice: once to count all matches
  * and once to map, sort and page them. Sorting uses reflection on the view-model property named
  * by propertyOrder, so it happens in memory on the procedure's results rather than in SQL.
  */
 using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PELDAREN.DAL
{
    public class SpWfSelectTrxAircraftForUserExternalDAL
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
        public static List<SpWfSelectTrxAircraftViewModel> GetAllData(out int totalRow, string hostUrl, string group_code,string id_wf,int page, int pageSize
            , string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            List<SpWfSelectTrxAircraftViewModel> listResult = new List<SpWfSelectTrxAircraftViewModel>();

            // GetProperty returns null when propertyOrder names no public property, and the sort
            // below then throws as soon as it reads a key from a returned row.
            var propertyInfo = typeof(SpWfSelectTrxAircraftViewModel).GetProperty(propertyOrder);

            using (var dbContext = new DbEntities())
            {
                // The count covers every row matching the filters, independent of page and
                // pageSize, so callers can work out how many pages there are.
                totalRow = dbContext.sp_wf_select_trx_aircraft_for_user_external(group_code, id_wf,srcValue)
                                    .Select(a => a.id_trx_aircraft)
                                    .ToList().Count;

                // Both branches are identical except for the sort direction.
                if (isDescending)
                {
                    listResult = dbContext.sp_wf_select_trx_aircraft_for_user_external(group_code, id_wf, srcValue)
                        .Select(a => new SpWfSelectTrxAircraftViewModel()
                        {
                            id_trx_aircraft = a.id_trx_aircraft,
                            aircraft_registration_number = a.aircraft_registration_number,
                            org_name = a.org_name,
                            sop_name = a.sop_name,
                            created_date = a.created_date,
                            FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl)
                        })
                        .OrderByDescending(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize)
                        .ToList();
                }
                else
                {
                    // Ascending variant of the same mapping, sort and page steps.
                    listResult = dbContext.sp_wf_select_trx_aircraft_for_user_external(group_code, id_wf, srcValue)
                            .Select(a => new SpWfSelectTrxAircraftViewModel()
                            {
                                id_trx_aircraft = a.id_trx_aircraft,
                                aircraft_registration_number = a.aircraft_registration_number,
                                org_name = a.org_name,
                                sop_name = a.sop_name,
                                created_date = a.created_date,
                                FormUrl = a.form_link == null ? null : a.form_link.Replace("http://{0}/", hostUrl)
                            })
                        .OrderBy(a => propertyInfo.GetValue(a, null))
                        .Skip((page - 1) * pageSize)
                        .Take(pageSize)
                        .ToList();
                }
            }

            // Returns an empty list when the page lies beyond the last matching row.
            return listResult;
        }
    }
}
