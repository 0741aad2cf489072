/*
 * Counts the workflow rows recorded against one license transaction whose action name is "R",
 * opening and disposing its own database context for the single query.
 */
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Web.Mvc;

namespace PELDAREN.DAL
{
    public class MstWfActifityDAL
    {
        public static int GetCountReviseLicenseForEmail(string id_trx_license)
        {
            var count = 0;
            using (var context = new DbEntities())
            {
                // The Select does not change the count; zero results when no rows match or the id
                // is null.
                count = context.t_trx_wf.Where(a => a.id_tx == id_trx_license && a.action_name == "R").Select(a => a.id_activity).Count();
            }
            return count;
        }
    }
}
