/*
 * Holds one basic-certificate exam record tied to a license. It carries the certificate id and two
 * further strings that sit beside it, exam number and attendance number, a type rating, flags,
 * exam date, place, result, score and audit fields. A list of the same type lets one record carry
 * nested rating exam records. Every property is a direct pass-through to its field.
 */
using System.Collections.Generic;
using System;

namespace PELDAREN.ViewModels {

    public class TrxLicExamBasicCertificateViewModel {
        private string idTrxLicBasicCertificate;

        private string idTrxLicense;

        private string idBasicCertificate;

        /// <summary>
        /// Stored independently of idBasicCertificate and idBasicCertificateAbbr. Changing the id
        /// does not refresh these.
        /// </summary>
        private string idBasicCertificateValue;

        private string idBasicCertificateAbbr;

        private string examNumber;

        private string examAttandanceNumber;

        private string aircraftTypeRating;

        /// <summary>
        /// Plain bool, so a new instance reads false here. The nullable is_active and is_passed
        /// read null until set.
        /// </summary>
        private bool isSelected;

        private bool isHistory;

        private bool? isActive;

        private string createdBy;

        private DateTime? createdDate;

        private string updatedBy;

        private DateTime? updatedDate;

        private DateTime? examDate;

        private string examPlace;

        /// <summary>
        /// Three states: true, false, and null when no result has been stored.
        /// </summary>
        private bool? isPassed;

        /// <summary>
        /// Kept as a string, so no numeric type or range is enforced here. Any numeric use must
        /// parse it first.
        /// </summary>
        private string totalScore;

        /// <summary>
        /// Holds instances of this same class, so records can nest to any depth. Each level's list
        /// is null until assigned, and code walking it must check every level.
        /// </summary>
        private List<TrxLicExamBasicCertificateViewModel> ratingLicenseExam;

        public string id_trx_lic_basic_certificate {
            get => idTrxLicBasicCertificate;
            set => idTrxLicBasicCertificate = value;
        }

        public string id_trx_license {
            get => idTrxLicense;
            set => idTrxLicense = value;
        }

        public string id_basic_certificate {
            get => idBasicCertificate;
            set => idBasicCertificate = value;
        }

        public string id_basic_certificate_value {
            get => idBasicCertificateValue;
            set => idBasicCertificateValue = value;
        }

        public string id_basic_certificate_abbr {
            get => idBasicCertificateAbbr;
            set => idBasicCertificateAbbr = value;
        }

        public string exam_number {
            get => examNumber;
            set => examNumber = value;
        }

        public string exam_attandance_number {
            get => examAttandanceNumber;
            set => examAttandanceNumber = value;
        }

        public string aircraft_type_rating {
            get => aircraftTypeRating;
            set => aircraftTypeRating = value;
        }

        public bool is_selected {
            get => isSelected;
            set => isSelected = value;
        }

        public bool is_history {
            get => isHistory;
            set => isHistory = value;
        }

        public bool? is_active {
            get => isActive;
            set => isActive = value;
        }

        public string created_by {
            get => createdBy;
            set => createdBy = value;
        }

        public DateTime? created_date {
            get => createdDate;
            set => createdDate = value;
        }

        public string updated_by {
            get => updatedBy;
            set => updatedBy = value;
        }

        public DateTime? updated_date {
            get => updatedDate;
            set => updatedDate = value;
        }

        public DateTime? exam_date {
            get => examDate;
            set => examDate = value;
        }

        public string exam_place {
            get => examPlace;
            set => examPlace = value;
        }

        public bool? is_passed {
            get => isPassed;
            set => isPassed = value;
        }

        public string total_score {
            get => totalScore;
            set => totalScore = value;
        }

        public List<TrxLicExamBasicCertificateViewModel> RatingLicenseExam {
            get => ratingLicenseExam;
            set => ratingLicenseExam = value;
        }
    }

}
