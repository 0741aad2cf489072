/*
 * Loads exam report rows for one exam group from a stored procedure and reshapes them into one
 * group view model that holds a list of per-candidate entries. Rows are grouped by their group id.
 * The group-level fields come from the first group's first row, and each row becomes an entry with
 * pass text and a formatted date added. The work runs synchronously, and the result is wrapped in
 * an already-completed task so callers can await it.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class SpSelectExamReportsDAL
    {
        public static Task<TrxGroupExamViewModel> GetDataPrintExamUsingSpByIdLicense(String id_group_exam)
        {
            TrxGroupExamViewModel Result = new TrxGroupExamViewModel();
            var _Completion = new TaskCompletionSource<TrxGroupExamViewModel>();

            using (var db = new DbEntities())
            {
                // The grouping runs in memory over the procedure's rows. FirstOrDefault keeps only
                // the first group, so when no rows come back Result becomes null.
                Result = (from a in db.sp_select_exam_reports(id_group_exam)
                          group a by a.id_group_exam into c
                          select new TrxGroupExamViewModel
                          {
                              // Each group holds at least one row, so FirstOrDefault here never
                              // returns null.
                              id_group_exam = c.FirstOrDefault().id_group_exam,
                              is_finish = c.FirstOrDefault().is_finish,
                              group_name = c.FirstOrDefault().group_name,
                              SpSelectExamReportsViewModel = c.Select(x => new SpSelectExamReportsViewModel
                              {
                                  id_trx_license =  x.id_trx_license,                                 
                                  fullname = x.fullname,
                                  org_name = x.org_name,
                                  id_sop_type = x.id_sop_type,
                                  id_wf_status = x.id_wf_status,
                                  sop_name = x.sop_name,
                                  is_pass = x.is_pass,
                                  is_pass_value = x.is_pass == true ? "Passed" : "Failed",                              
                                  exam_date = x.exam_date,
                                  exam_date_string = String.Format("{0:dd/MM/yyyy}", x.exam_date), 
                                  place_exam = x.place_exam,
                                  attandance_number = x.exam_attandance_number,
                                  id_org = x.id_org,
                                  Email = x.Email,
                                  job_name = x.job_name,
                                  sn = x.sn,
                                  dest_user = x.dest_user,
                                  created_by = x.created_by
                              }).ToList()
                          }).FirstOrDefault();
                 
            }

            // SetResult completes the task at once, so awaiting it does not suspend, and a null
            // Result is passed through unchanged.
            _Completion.SetResult(Result);
            return _Completion.Task;
        }
    }
}
