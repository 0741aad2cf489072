/*
 * Gathers exam data for one form: a list of exam records of the BCEFormViewModel type plus a
 * single LastExam of that type, the same exam fields at top level, and three training lists, along
 * with the license, applicant, workflow, upload and notes data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class BCIFormViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        /// <summary>
        /// Unlike exam_date on BCEFormViewModel, this one has no DisplayFormat attribute, so no
        /// day/month/year format is applied here.
        /// </summary>
        public DateTime? exam_date { get; set; }
        public bool? is_passed { get; set; }
        public string exam_number { get; set; }
        public string exam_attandance_number { get; set; }
        
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public List<BCEFormViewModel> BasicCertificateExam { get; set; }
        public BCEFormViewModel LastExam { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicExamBasicCertificateViewModel> TrxLicExamBasicCertificateViewModel { get; set; }
        /// <summary>
        /// All three training lists share TrxLicExamBasicTrainingViewModel, so only the property a
        /// row sits in tells which kind of training it is.
        /// </summary>
        public List<TrxLicExamBasicTrainingViewModel> BasicKnowladgeTraining { get; set; }
        public List<TrxLicExamBasicTrainingViewModel> AircraftTypeRatingTraining { get; set; }
        public List<TrxLicExamBasicTrainingViewModel> RecurrentTraining { get; set; }
    }
}
