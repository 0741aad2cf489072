using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the workflow steps (t_trx_wf) the workflow service keeps: one row per step, keyed by
    /// its serial number, with the record it moves in id_tx.
    /// </summary>
    public class TrxWfDAL
    {
        static IQueryable<TrxWfViewModel> Steps(IQueryable<t_trx_wf> steps)
        {
            return steps.Select(a => new TrxWfViewModel
            {
                sn = a.sn,
                activity_name = a.activity_name,
                action_name = a.action_name,
                action_by = a.action_by,
                dest_user = a.dest_user,
                dest_alt_pic = a.dest_alt_pic,
                form_link = a.form_link,
                is_active = a.is_active,
                id_tx = a.id_tx,
                table_name = a.table_name,
                created_by = a.created_by,
                created_dt = a.created_dt,
                updated_by = a.updated_by,
                updated_dt = a.updated_dt
            });
        }

        /// <summary>
        /// Null when no step has this serial number.
        /// </summary>
        public static TrxWfViewModel GetTrxWfBySn(string sn)
        {
            using (var db = new DbEntities())
            {
                return Steps(db.t_trx_wf.Where(a => a.sn == sn)).FirstOrDefault();
            }
        }

        public static TrxWfViewModel GetTableTrxWfBySn(string sn)
        {
            return GetTrxWfBySn(sn);
        }

        /// <summary>
        /// The latest step of a licence application's workflow; null when it has none.
        /// </summary>
        public static TrxWfViewModel GetTableTrxWfByIdTrxLicense(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return Steps(db.t_trx_wf.Where(a => a.id_tx == id_trx_license).OrderByDescending(a => a.created_dt)).FirstOrDefault();
            }
        }
    }
}
