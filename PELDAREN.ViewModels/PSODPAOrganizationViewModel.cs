/*
 * This is the form data for an organization application. The derived model adds the applicant,
 * uploaded documents, flight instructor and medical certificate details. A nested RegisterPSODPA
 * record carries the registration form fields and audit columns. Authorized persons and nominated
 * employees appear both as free-text strings in RegisterPSODPA and as typed lists on the outer
 * model, and nothing here keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class PSODPAOrganizationViewModel : TrxOrganizationViewModel
    { 
        public string Id { get; set; }
        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public string idtrxlicense { get; set; }
        public RegisterPSODPA RegisterPSODPA { get; set; }

        public List<AuthorizedPerson> AuthorizedPerson { get; set; }
        public List<FollowingEmployees> FollowingEmployees { get; set; }
    }
    public class RegisterPSODPA
    {
        [Display(Name = "Certificated Name")]
        public string Certificated_Name { get; set; }
        [Display(Name = "Location of Premises")]
        public string Location_Premises { get; set; }
        [Display(Name = "A.General Description")]
        public string General_Description { get; set; }
        [Display(Name = "Authorized Person")]
        public string Authorized_Person { get; set; }
        [Display(Name = "THe Following Fulltime employess are nominated for approval")]
        public string Following_Nominated { get; set; }
        [Display(Name = "Maximum number of student expects to teach at any one time")]
        public string Maximum_Number { get; set; }
        /// <summary>
        /// Dates render as day/month/year with two-digit day and month, and ApplyFormatInEditMode
        /// applies the same format in edit fields, so the fifth of March shows as 05/03 followed by
        /// the four-digit year.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// A new record starts with is_history false, while is_active and the audit fields stay
        /// null until assigned.
        /// </summary>
        public RegisterPSODPA()
        {
            this.is_history = false;
        }

    }
}
