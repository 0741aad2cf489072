using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using PELDAREN.Models;

namespace PELDAREN.DAL
{
    public class TrxLogDAL
    {

        public static List<TrxLogViewModel> GetLogByDateUserNameWithStoredProcedure(out int PageCount, string logDate, string logUserName, int PageIndex, int PageSize, string propertyOrder = "date", bool isDesc=false)
        {
            var data = new List<TrxLogViewModel>();
            TaskCompletionSource<List<TrxLogViewModel>> task = new TaskCompletionSource<List<TrxLogViewModel>>();
            // propertyOrder must match a TrxLogViewModel property name exactly, including case;
            // otherwise propertyInfo is null and sorting a non-empty list throws.
            var propertyInfo = typeof(TrxLogViewModel).GetProperty(propertyOrder);
            using (var dbEntity = new DbEntities())
            {
                //get data, logDate, logUserName
                data = dbEntity.sp_select_log_list(logDate, logUserName).Select(a => new TrxLogViewModel
                {
                    user_name = a.UserName,
                    organization = a.OrgName,
                    role = a.Title,
                    license = a.LicenseType,
                    message = a.LogMessage,
                    date = a.DateStatus
                }).ToList();
                // PageCount holds the total number of matching rows, not the number of pages, and
                // is counted before paging.
                PageCount = data.Count();
                if (isDesc)
                {
                    // PageIndex is 1-based: page 3 with PageSize 10 skips 20 rows and returns rows
                    // 21 to 30.
                    data = data.OrderByDescending(x => propertyInfo.GetValue(x, null)).Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                }
                else
                {
                    data = data.OrderBy(x => propertyInfo.GetValue(x, null)).Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                }
            }
            return data;
        }




    }

}
