/*
 * Holds the data of one exam-related license form. It covers the exam details, the licensing
 * workflow record, the applicant, uploads, notes, and lists such as basic certificates and
 * aircraft type ratings. It has no behavior of its own: callers fill and read its properties.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class RLEFormViewModel
    {
        /// <summary>
        /// The Key attribute marks Id as the identifying member for tools that read data
        /// annotations, such as Entity Framework or MVC scaffolding.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public string Id { get; set; }

        public string Notes { get; set; }
        public string wf_activity_name { get; set; }

        public DateTime? exam_date { get; set; }
      
        public string exam_place { get; set; }
        /// <summary>
        /// Nullable, so it can hold three states: true, false, or not yet set.
        /// </summary>
        public bool? is_passed { get; set; }
        public string exam_number { get; set; }
        public string total_score { get; set; }

        public string exam_attandance_number { get; set; }
        public BCIFormViewModel LastExam { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicExamBasicCertificateViewModel> TrxLicExamBasicCertificateViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }

    }
}
