/*
 * Bundles an organization record with the applicant, licence, document, person and note data that
 * one organization form needs. It inherits the flat TrxOrganizationViewModel fields and also nests
 * a separate instance of that type.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PSOPPOrganizationFormViewModel : TrxOrganizationViewModel
    {
        public string Id { get; set; }
        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// These list properties have no initializer and stay null until assigned, so either views
        /// must check for null or the controller must supply empty lists.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public string idtrxlicense { get; set; }
        public RegisterPSOPP RegisterPSOPP { get; set; }
        public List<AuthorizedPerson> AuthorizedPerson { get; set; }
        public List<FollowingEmployees> FollowingEmployees { get; set; }
        public TrxOrganizationViewModel TrxOrganizationViewModel { get; set; }
        public List<MstOrganizationDocumentViewModel> MstOrganizationDocumentViewModel { get; set; }
        public List<TrxOrganizationNotesViewModel> TrxOrganizationNotesViewModel { get; set; }
    }
}
