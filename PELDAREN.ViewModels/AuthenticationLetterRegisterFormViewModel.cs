/*
 * Extends the license view model with an applicant and its document uploads. Id is redeclared with
 * new and marked as the key, so it is a separate property from the inherited Id, and code holding
 * the object as TrxLicenseViewModel sees the base one.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace PELDAREN.ViewModels
{
    public class AuthenticationLetterRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public new string Id { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
