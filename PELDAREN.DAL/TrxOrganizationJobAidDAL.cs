/*
 * Reads job aid approval rows from the database into JobAidApproval lists, each method opening its
 * own DbEntities context and materializing results before it is disposed. Two methods list the
 * lookup entries of the phase 4 and phase 5 groups, and one joins an organization's recorded job
 * entries to the phase 4 lookups. All sort by lookup_abbr then id_lookup, so the phase 4 lookup
 * list and the saved phase 4 data come out in the same order.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationJobAidDAL
    {
        public static List<JobAidApproval> GetLookUpForApprovalPhase4()
        {
            // When no rows match, ToList yields an empty list, so callers get an empty list rather
            // than null.
            List<JobAidApproval> data = new List<JobAidApproval>();
            using (DbEntities db = new DbEntities())
            {
                var linq = from a in db.t_mst_lookup
                           where a.lookup_group == "Job Aid Phase 4"
                           orderby a.lookup_abbr, a.id_lookup
                           select new JobAidApproval
                           {
                               id_subject_demontration = a.id_lookup,
                               name = a.lookup_value
                               
                           };
                // ToList runs the query while the context is still open; returning the deferred
                // query would enumerate it after the context is disposed.
                data = linq.ToList();
            }
            return data;
        }

        /// <summary>
        /// Same query as phase 4, differing only in the lookup group it filters on.
        /// </summary>
        public static List<JobAidApproval> GetLookUpForApprovalPhase5()
        {
            List<JobAidApproval> data = new List<JobAidApproval>();
            using (DbEntities db = new DbEntities())
            {
                var linq = from a in db.t_mst_lookup
                           where a.lookup_group == "Job Aid Phase 5"
                           orderby a.lookup_abbr, a.id_lookup
                           select new JobAidApproval
                           {
                               id_subject_demontration = a.id_lookup,
                               name = a.lookup_value

                           };
                data = linq.ToList();
            }
            return data;
        }

        public static List<JobAidApproval> GetJobAidApprovalData4(string id_trx_org)
        {
            List<JobAidApproval> data = new List<JobAidApproval>();
            using (DbEntities db = new DbEntities())
            {
                // Inner join: job rows whose subject has no phase 4 lookup are dropped, and
                // lookups with no job row for this organization are left out.
                var linq = from a in db.t_trx_organization_demontration_job 
                           join b in db.t_mst_lookup on a.id_subject_demonstration equals b.id_lookup
                           where a.id_trx_org == id_trx_org && b.lookup_group == "Job Aid Phase 4"
                           orderby b.lookup_abbr, b.id_lookup
                           select new JobAidApproval
                           {
                               // A null is_history is reported as false.
                               id_subject_demontration = a.id_subject_demonstration,
                               name = b.lookup_value,
                               date_completed = a.complete_date,
                               reference_document = a.refference_document,
                               cpm = a.cpm,
                               is_history = a.is_history??false,
                           };

                data = linq.ToList();
            }
            return data;
        }
    }
}
