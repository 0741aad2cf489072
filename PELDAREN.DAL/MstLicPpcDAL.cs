/*
 * Turns the proficiency checks of issued licences into history rows for a new application. Each
 * public read builds a licence filter and ToTrx joins the checks to it. The deferred query is
 * materialised inside the using, so the rows are read while the context lives.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Proficiency checks of issued licences, as history rows for a new application (the row id is
    /// the issued check's id).
    /// </summary>
    public class MstLicPpcDAL
    {
        public static List<TrxLicPpcViewModel> GetDataByLicenseIdToTrx(string id_mst_license)
        {
            List<TrxLicPpcViewModel> list = new List<TrxLicPpcViewModel>();
            using (var db = new DbEntities())
            {
                // ToList here runs the query composed by ToTrx before db is disposed.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// As GetDataByLicenseIdToTrx, when the licence is the applicant's; empty otherwise.
        /// </summary>
        public static List<TrxLicPpcViewModel> GetDataByLicenseIdAndIdApplicantToTrx(string id_mst_license, string id_applicant)
        {
            List<TrxLicPpcViewModel> list = new List<TrxLicPpcViewModel>();
            using (var db = new DbEntities())
            {
                // Adding the applicant to the filter makes a licence of another applicant yield no
                // rows at all.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license && l.id_applicant == id_applicant)).ToList();
            }
            return list;
        }

        /// <summary>
        /// db is shared with the caller so the filter and the join form one SQL query.
        /// </summary>
        static IQueryable<TrxLicPpcViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            // An inner join with no lookup: licences without checks give no rows, and the checks
            // come in checked_date order.
            return from l in licenses
                   join a in db.t_mst_lic_ppc on l.id_mst_license equals a.id_mst_license
                   orderby a.checked_date
                   select new TrxLicPpcViewModel
                   {
                       // The row id takes the issued check's id_mst_lic_ppc. Unlike the other
                       // history readers, neither id_trx_license nor is_active is set here, only
                       // is_history.
                       id_trx_lic_ppc = a.id_mst_lic_ppc,
                       id_ppc_type_rating = a.id_ppc_type_rating,
                       ppc_type_rating = a.ppc_type_rating,
                       id_air_sim_type = a.id_air_sim_type,
                       checked_date = a.checked_date,
                       expired_date = a.expired_date,
                       ppc_pic = a.ppc_pic,
                       is_history = true
                   };
        }
    }
}
