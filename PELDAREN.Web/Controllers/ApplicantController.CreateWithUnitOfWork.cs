/*
 * Builds and submits the applicant creation form. The GET action loads the current user, the
 * location lists from country down to village, the jobs, and the gender, education and school-type
 * lookups through the shared unit of work into one form view model. The POST action maps the
 * submitted form to an applicant entity and encrypts its NPWP. It then passes the entity, the
 * current user and three uploaded photos to the applicant service and redirects to the resume
 * page.
 */
using AutoMapper;
using PELDAREN.DAL.Abstract;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services.Abstract;
using PELDAREN.ViewModels;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {
        public async Task<ActionResult> Create()
        {
            var model = new MstApplicantFormViewModel();
            // The current user is read here only to fill the full name shown on the form.
            var curuser = await _UoW.CurrentUserRepository.GetAsync();
            var mstcountry = await _UoW.MstLocCountryRepository.GetAllAsync();
            var mststate = await _UoW.MstLocStateRepository.GetAllAsync();
            var mstdistrict = await _UoW.MstLocDistrictRepository.GetAllAsync();
            var mstsubdistrict = await _UoW.MstLocSubdistrictRepository.GetAllAsync();
            var mstvillage = await _UoW.MstLocVillageRepository.GetAllAsync();
            var mstjob = await _UoW.MstJobRepository.GetAllAsync();
            // Gender, education and school type all come from the same lookup repository and are
            // told apart by a lookup-type constant.
            var mstgender = await _UoW.MstLookupRepository.GetAllBasedOnLookupTypeAsync(CommonVariable.LOOKUPTYPE_GENDER);
            var msteducation = await _UoW.MstLookupRepository.GetAllBasedOnLookupTypeAsync(CommonVariable.LOOKUPTYPE_EDUCATION);
            var mstscht = await _UoW.MstLookupRepository.GetAllBasedOnLookupTypeAsync(CommonVariable.LOOKUPTYPE_SCHOOLTYPE);

            // The shared format string receives first, middle and last name in that order.
            model.FullName = String.Format(CommonVariable.FORMAT_FULLNAME, curuser.First_Name, curuser.Middle_Name, curuser.Last_Name);
            model.MstJobViewModels = mstjob;
            model.MstLocCountryViewModels = mstcountry;
            model.MstLocDistrictViewModels = mstdistrict;
            model.MstLocSubdistricViewModels = mstsubdistrict;
            model.MstLocVillageViewModels = mstvillage;
            model.MstLocStateViewModels = mststate;
            model.MstLookupViewModelsSchoolType = mstscht;
            model.MstLookupViewModelsEducation = msteducation;
            model.MstLookupViewModelsGender = mstgender;

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(MstApplicantFormViewModel model, HttpPostedFileBase fotoKTP, HttpPostedFileBase fotoNPWP, HttpPostedFileBase fotoKK)
        {
            CurrentUserViewModel curuser = await _UoW.CurrentUserRepository.GetAsync();
            t_mst_applicant applicant = Mapper.Map<MstApplicantFormViewModel, t_mst_applicant>(model);
            // The NPWP is replaced with its encrypted form before the service call, so the service
            // receives the encrypted value.
            applicant.NPWP = this._UoW.TrxGeneralSubmitionRepository.EncryptNPWP(applicant.NPWP);
            t_mst_applicant applicanttemp = await _Service.MstApplicanSvc.CreateApplicantAsync(curuser, applicant, fotoKTP, fotoNPWP, fotoKK);

            // The redirect key comes from the entity the service returns.
            return RedirectToAction(CommonVariable.ACTIONNAME_RESUME, CommonVariable.CONTROLLERNAME_APPLICANT, new { fKey = applicanttemp.Fkey });
        }
    }
}
