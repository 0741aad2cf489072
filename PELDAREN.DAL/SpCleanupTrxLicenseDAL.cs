 /*
  * Runs sp_cleanup_trx_license_by_id for one license transaction id and turns the procedure's
  * result into a bool with Convert.ToBoolean.
  */
 using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Linq.Expressions;

namespace PELDAREN.DAL
{
    public class SPCleanupTrxLicenseDAL
    {
     public static bool DeleteTrxLicenseById(string p_id_trx_license)
     {
         bool IsSuccess = false;

         using (var dbContext = new DbEntities())
         {
             IsSuccess = Convert.ToBoolean(dbContext.sp_cleanup_trx_license_by_id(p_id_trx_license));
         }

         return IsSuccess;
     }
    }
}
