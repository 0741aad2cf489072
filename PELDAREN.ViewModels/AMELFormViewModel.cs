/*
 * Gathers into one object everything a view needs to show or edit an AMEL license application.
 * That covers the license records, exam and training lists, uploaded documents, workflow history
 * and the opinion logs for each activity. The class has no logic and every member is an
 * auto-property. Its collections and nested view models therefore start as null, and the code that
 * builds the page has to fill them. NavigationViewModel is the one member that gets an instance up
 * front, so any code reading a list should expect null when nothing filled it.
 */
using PELDAREN.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class AMELFormViewModel
    {
        /// <summary>
        /// The DataAnnotations Key attribute marks Id as the identifying property for any framework
        /// that reads it. Because it is a string, it stays null until something assigns it.
        /// </summary>
        [Key]
        public string Id { get; set; }

        public string amel_license_no { get; set; }

        public string Notes { get; set; }

        public string wf_activity_name { get; set; }

        /// <summary>
        /// Nullable, so an application with no exam yet carries no date instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? exam_date { get; set; }

        /// <summary>
        /// Has three states: null means no result has been recorded, true means passed and false
        /// means failed.
        /// </summary>
        public bool? is_passed { get; set; }

        public string exam_number { get; set; }

        public string exam_attandance_number { get; set; }

        //LAMPIRAN 2.UPDATE PERMOHONAN ATPL / CPL/AMEL 29
        //1.TrxLicense AMEL License
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        //2.TrxLicense ATPL/CPL License
        public TrxLicenseViewModel TrxLicenseViewModelAMEL { get; set; }
        //3.Basic Certificate Exam
        public List<BCEFormViewModel> BasicCertificateExam { get; set; }
        //4.Last Radio Exam
        public RLEFormViewModel LastExam { get; set; }
        //5.Wf History 
        public TrxWfViewModel TrxWfViewModel { get; set; }
        //6.Pemohon
        public MstApplicantViewModel Applicant { get; set; }
        //7.Certifying Staff DNF, DNT
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        //7.TrxLisenseUploadDoc
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        //8.TrxLicenseNotes
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        //9.TrxLicExamBasic
        public List<TrxLicExamBasicCertificateViewModel> TrxLicExamBasicCertificateViewModel { get; set; }
        //10.TrxLicExamBasic Basic Knowladge Training
        public List<TrxLicExamBasicTrainingViewModel> BasicKnowladgeTraining { get; set; }
        //10.TrxLicExamBasic Aircraft Type Rating Training
        public List<TrxLicExamBasicTrainingViewModel> AircraftTypeRatingTraining { get; set; }
        //10.TrxLicExamBasic Recurrent Training
        public List<TrxLicExamBasicTrainingViewModel> RecurrentTraining { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public string license_no { get; set; }
        /// <summary>
        /// This is a third TrxLicenseViewModel slot, separate from the two earlier ones. Approval
        /// data can fill it without overwriting the AMEL or ATPL/CPL license entries.
        /// </summary>
        public TrxLicenseViewModel ApproveApplicantViewModel { get; set; }
        public List<TrxLicExamBasicCertificateViewModel> BasicKnowladgeCertificate { get; set; }
        public List<TrxLicExamBasicCertificateViewModel> AircraftTypeRatingCertificate { get; set; }
        public LicenseExamCertificateViewModel LicenseExamCertificateViewModel { get; set; }
        public TrxLicenseMeasurementViewModel TrxLicenseMeasurementViewModel { get; set; }
        /// <summary>
        /// Each OpinionHistory list holds the TrxLogViewModel entries for the activity its name
        /// refers to. Keeping them in separate lists lets a view show each history without
        /// filtering a shared list.
        /// </summary>
        public List<TrxLogViewModel> OpinionHistoryAct01ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryAct03ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryRespAct04ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryAct061ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryAct062ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryRespAct071ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryAct072ViewModel { get; set; }
        public List<TrxLogViewModel> OpinionHistoryRespAct09ViewModel { get; set; }
        public string LastDescription { get; set; }
        public string LastAmendment { get; set; }
        /// <summary>
        /// Nullable like exam_date, so a missing earlier exam stays null instead of holding a
        /// default date.
        /// </summary>
        public DateTime? LastExamDate { get; set; }
        public List<TheoryOfFlightViewModel> TheoryOfFlight { get; set; }
        public string RequirementFlyingPrivileges2Desc { get; set; }
        public List<RequirementFlyingPrivilegesViewModel> RequirementFlyingPrivileges3 { get; set; }
        /// <summary>
        /// Initialized here, so a newly built instance can read its navigation data with no null
        /// check unless a caller later assigns null.
        /// </summary>
        public NavigationViewModel NavigationViewModel { get; set; } = new NavigationViewModel();
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
    }
}
