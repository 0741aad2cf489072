/*
 * Holds one exam record's fields (date, place, pass result, score and the two exam numbers) next
 * to the license, applicant, workflow, uploads and notes they belong with, plus a list of
 * basic-certificate exam entries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class BCEFormViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        /// <summary>
        /// The date is shown and edited as day/month/year under the label From, and the nullable
        /// type lets the field stay empty when no date is given.
        /// </summary>
        [Display(Name = "From")]
        [DataType(DataType.DateTime), DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? exam_date { get; set; }
        public string exam_place { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from both a pass and a fail.
        /// </summary>
        public bool? is_passed { get; set; }
        public string total_score { get; set; }
        public string exam_number { get; set; }
        public string exam_attandance_number { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicExamBasicCertificateViewModel> TrxLicExamBasicCertificateViewModel { get; set; }
    }
}
