/*
 * Groups in one object the data a single organization view works with: identifiers and license
 * fields, an applicant, uploaded documents, instructor and medical records, the RegisterPSORBO
 * form, lists of authorized persons and employees, and organization data with its documents and
 * notes. It holds no logic, and no property has an initializer, so every list stays null until it
 * is assigned.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PSORBOrganizationViewModel
    {
        public string Id { get; set; }
        /// <summary>
        /// Display supplies the label text that label and display helpers show instead of the
        /// property name.
        /// </summary>
        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public string idtrxlicense { get; set; }
        public RegisterPSORBO RegisterPSORBO { get; set; }
        public List<AuthorizedPerson> AuthorizedPerson { get; set; }
        public List<FollowingEmployees> FollowingEmployees { get; set; }
        public TrxOrganizationViewModel TrxOrganizationViewModel { get; set; }
        public List<MstOrganizationDocumentViewModel> MstOrganizationDocumentViewModel { get; set; }
        public List<TrxOrganizationNotesViewModel> TrxOrganizationNotesViewModel { get; set; }
    }
}
