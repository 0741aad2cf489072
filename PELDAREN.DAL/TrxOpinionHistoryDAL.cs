using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxOpinionHistoryDAL
    {
        /// <summary>
        /// The opinions given on a licence application in one approval step: its log rows
        /// (t_trx_log) whose log type is that step's code (TrxActionLogType), oldest first. The
        /// task is already complete when returned.
        /// </summary>
        public static Task<List<TrxLogViewModel>> GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(string id_trx_license, string action_log_type)
        {
            List<TrxLogViewModel> list;
            using (var db = new DbEntities())
            {
                list = db.t_trx_log.Where(a => a.id_tx == id_trx_license && a.log_type == action_log_type)
                    .OrderBy(a => a.created_dt)
                    .Select(a => new TrxLogViewModel
                    {
                        id = a.id,
                        id_tx = a.id_tx,
                        user_name = a.created_by,
                        message = a.message,
                        createdDate = a.created_dt
                    }).ToList();
            }
            foreach (var item in list)
            {
                item.date = DateHelper.Display(item.createdDate);
            }
            return Task.FromResult(list);
        }
    }
}
