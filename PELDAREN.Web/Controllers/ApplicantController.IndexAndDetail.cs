/*
 * Lists the signed-in user's applicants a page at a time, shows one applicant's details, renders
 * the competency check partial for a licence, and returns a stored technical document for a
 * licence. Index and Detail compare against the user's organisation; the competency and file
 * actions use the licence id as passed.
 */
using Microsoft.Owin.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.DAL;
using System.Data.Entity;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System.Transactions;
using System.Security.Policy;
using System.Data;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        // GET: MstApplicant ==
        public async Task<ActionResult> Index(int? page)
        {
            // Filled by GetAllData through its out parameter with the total row count, then handed
            // to the pagination helper.
            int RowsCount = 0;
            int PageSize = 10;
            // A missing page number means the first page; with page null and 25 rows, Pagination
            // gets 1, 25 and 10.
            int CurrentPage = page ?? 1;

            List<MstApplicantListViewModel> listApplicant = new List<MstApplicantListViewModel>();
            
            CurrentUserViewModel CurrentUser = UserManagementDAL.GetCurrentUser(User.Identity.Name);
            if (CurrentUser == null) return RedirectToAction("Logout", "Account");

            // Only rows for the user's organisation are fetched, one page of PageSize rows.
            listApplicant = MstApplicantDAL.GetAllData(CurrentUser.id_org, out RowsCount, PageSize, CurrentPage);
            ViewBag.Pagination = Pagination.CreateLink(CurrentPage, RowsCount, PageSize);
            ViewBag.IdJob = new SelectList(await MstJobDAL.GetAllJobByOrgTypeAsync(CurrentUser.id_org_type), "id_job", "job_name");

            return View(listApplicant);
        }

        // GET: Applicant/Detail/5
        public async Task<ActionResult> Detail(string id)
        {
            if (id == null) return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            MstApplicantFormViewModel mstApplicant =  await ApplicantManageDAL.GetDetailsByIdAsync(id);
            // A missing record and one from another organisation both give not-found.
            if (mstApplicant == null || mstApplicant.id_org != UserManagementDAL.GetCurrentUser(User.Identity.Name).id_org) return HttpNotFound();
            
            return View(mstApplicant);
        }

        //GET TrxLicCompetencyCheck
        public ActionResult GetCompetencyCheck(string idTrxLicense, string isCompetencyCheckReadOnly)
        {
            var listCompetency = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckTechnicalByLicenseId(idTrxLicense);

            ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(),
                                                "id_mst_aircraft_type", "aircraft_type");
            // The flag is passed to the partial as the string it arrived as.
            ViewBag.IsCompetencyCheckReadOnly = isCompetencyCheckReadOnly;

            return View("_LicCompetencyCheckForm", listCompetency);
        }

        public FileContentResult RetrieveWTIFile(string idTrxLicense)
        {
            using (var db = new DbEntities())
            {
                // Only the first uploaded document row for the licence is used.
                var row = db.t_trx_uploaded_document_technical.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();

                if (row != null)
                {

                    // Bytes are sent as image/jpg whatever was stored; a missing row or empty data
                    // gives a null result instead.
                    if (row.doc_file_data != null) return new FileContentResult(row.doc_file_data, "image/jpg");
                    return null;
                }
                return null;
            }
        }
    }
}
