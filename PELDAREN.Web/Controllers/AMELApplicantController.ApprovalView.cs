/*
 * Serves a GET request for approval: it sets display flags, loads an AMEL renewal record by serial
 * number and license transaction ID, and renders it in the Approval view.
 */
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        //GET for Approval
        public async Task<ActionResult> ApprovalView(string p_sn,
            string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            AMELFormViewModel amelApplicant = await GetLicenseAMELRenewalDetailBySnAndId(p_sn, p_id_trx_license);

            // Replaces whatever activity name came with the loaded record, so the view always
            // receives "ACTV".
            amelApplicant.wf_activity_name = "ACTV";

            return View("Approval", amelApplicant);
        }
    }
}
