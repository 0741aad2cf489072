using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace PELDAREN.Services
{
    /// <summary>
    /// The applicant's steps of an AMEL renewal. activity is the workflow activity the applicant acts
    /// in and nextActivity the one the application goes on to; both are written to the licence log.
    /// </summary>
    public static class AMELApplicantService
    {
        /// <summary>Sends a renewal on to its next step.</summary>
        public static Task<bool> AMELApplicantRenew(string activity, string nextActivity, AMELFormViewModel model, SPLApprovalViewModel approval)
        {
            return Task.FromResult(SendOn(activity, nextActivity, model, approval));
        }

        /// <summary>Sends a renewal returned for revision on again.</summary>
        public static Task<bool> ApplicantResubmitRenewAMEL(string activity, string nextActivity, AMELFormViewModel model, SPLApprovalViewModel approval)
        {
            return Task.FromResult(SendOn(activity, nextActivity, model, approval));
        }

        /// <summary>
        /// Passes the workflow step; only when the workflow service answers "1" is the licence put
        /// back in progress with the applicant's notes and the step logged.
        /// </summary>
        private static bool SendOn(string activity, string nextActivity, AMELFormViewModel model, SPLApprovalViewModel approval)
        {
            string user = HttpContext.Current.User.Identity.Name;
            if (ServiceInterface.DoActionWorkflow(WorkflowAction.OK, approval.TrxWfViewModel.sn, user) != "1")
                return false;

            using (DbEntities db = new DbEntities())
            {
                string id_trx_license = approval.TrxLicenseViewModel.id_trx_license;
                t_trx_license license = db.t_trx_license.FirstOrDefault(a => a.id_trx_license == id_trx_license);
                license.id_wf_status = WorkflowStatus.INPROGRESS;
                license.updated_by = user;
                license.updated_date = DateTime.Now;

                db.t_trx_license_notes.Add(new t_trx_license_notes
                {
                    id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                    id_trx_license = id_trx_license,
                    wf_sn = approval.TrxWfViewModel.sn,
                    notes = model.Notes,
                    is_draft = false,
                    is_active = true,
                    created_by = user,
                    created_date = DateTime.Now,
                    updated_by = user,
                    updated_date = DateTime.Now
                });

                db.t_trx_log.Add(new t_trx_log
                {
                    id = Guid.NewGuid().ToString().ToUpper(),
                    id_tx = id_trx_license,
                    origin_table = string.Empty,
                    log_type = LogStatus.LOGTYPE,
                    message = LogStatus.MessageFormat(activity, nextActivity),
                    status = LogStatus.SUCCESS,
                    created_by = user,
                    created_dt = DateTime.Now
                });

                db.SaveChanges();
            }
            return true;
        }
    }
}
