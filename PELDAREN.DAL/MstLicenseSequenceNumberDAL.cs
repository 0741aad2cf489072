/*
 * Gets newly generated license, LOA and TAC numbers from database stored procedures, each method
 * opening and disposing its own context, and turns a missing result into a single space.
 */
using System.Linq;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Data.Entity.Core.Objects;
using PELDAREN.Services;

namespace PELDAREN.DAL
{
    public class MstLicenseSequenceNumberDAL
    {
        public static string GetGenerateLicenseNumber(string id_trx_license)
        {
            string genNum = "";
            using (DbEntities db = new DbEntities())
            {
                // FirstOrDefault takes the first row the procedure returns, giving null when it
                // returns none.
                genNum = db.sp_generate_new_license_number(id_trx_license).FirstOrDefault();
            }
            // Callers get a single space, not null, when no number was produced.
            return genNum == null ? " " : genNum; 
        }

        public static string GetGenerateLOALicenseNumber(string id_trx_license,string id_mst_license_his)
        {
            string genNum = "";
            using (DbEntities db = new DbEntities())
            {
                // Unlike the other two, the LOA number also depends on the license history id
                // passed with the transaction id.
                genNum = db.sp_generate_new_loa_number(id_trx_license, id_mst_license_his).FirstOrDefault();
            }
            return genNum == null ? " " : genNum;
        }

        public static string GetGenerateTACLicenseNumber(string id_trx_license)
        {
            string genNum = "";
            using (DbEntities db = new DbEntities())
            {
                genNum = db.sp_generate_new_tac_number(id_trx_license).FirstOrDefault();
            }
            return genNum == null ? " " : genNum;
        }
    }
}
