/*
 * Reads transaction log entries through a DbEntities context and shapes them into TrxLogViewModel
 * lists for display. One method runs a stored procedure filtered by date and user name, then sorts
 * and pages the whole result in memory. The other queries the log rows of one licence, oldest
 * first, and splits each message into activity and workflow parts. Each call opens and disposes
 * its own context.
 */
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using PELDAREN.Models;
using PELDAREN.Helpers;

namespace PELDAREN.DAL
{
    public class TrxLogDAL
    {

        /// <summary>
        /// PageIndex is one-based, and propertyOrder must be the exact, case-sensitive name of a
        /// public TrxLogViewModel property, because it is looked up by reflection.
        /// </summary>
        public static List<TrxLogViewModel> GetLogByDateUserNameWithStoredProcedure(out int PageCount, string logDate, string logUserName, int PageIndex, int PageSize, string propertyOrder = "date", bool isDesc=false)
        {
            var data = new List<TrxLogViewModel>();
            TaskCompletionSource<List<TrxLogViewModel>> task = new TaskCompletionSource<List<TrxLogViewModel>>();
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
                // PageCount gets the total row count before paging, not the number of pages.
                PageCount = data.Count();
                if (isDesc)
                {
                    // With PageIndex 3 and PageSize 10, 20 rows are skipped and rows 21 to 30 are
                    // returned.
                    data = data.OrderByDescending(x => propertyInfo.GetValue(x, null)).Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                }
                else
                {
                    data = data.OrderBy(x => propertyInfo.GetValue(x, null)).Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                }
            }
            return data;
        }

        /// <summary>
        /// The log of one licence application, oldest first, with the message split into its
        /// activity and workflow parts (LogStatus.MessageFormat).
        /// </summary>
        public static List<TrxLogViewModel> GetListTrxLogByTrxLicense(string id_trx_license)
        {
            var data = new List<TrxLogViewModel>();
            using (var dbEntity = new DbEntities())
            {
                data = dbEntity.t_trx_log.Where(a => a.id_tx == id_trx_license).OrderBy(a => a.created_dt).Select(a => new TrxLogViewModel
                {
                    id = a.id,
                    id_tx = a.id_tx,
                    user_name = a.created_by,
                    message = a.message,
                    createdDate = a.created_dt
                }).ToList();
            }

            var splitter = new string[] { "|||" };
            foreach (var item in data)
            {
                // A null message becomes empty, so Split still yields one element. "A|||B" gives
                // activity "A" and workflow "B", while text without the separator leaves workflow
                // null.
                string[] split_message = (item.message ?? string.Empty).Split(splitter, StringSplitOptions.None);
                item.activity = split_message[0];
                item.workflow = split_message.Length > 1 ? split_message[1] : null;
                item.date = DateHelper.Display(item.createdDate);
            }
            return data;
        }
    }

}
