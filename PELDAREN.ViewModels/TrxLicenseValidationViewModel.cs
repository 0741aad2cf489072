/*
 * Describes one validation entry linked to a license. It holds ids for the validation type,
 * position and license-type validation, a state of issue, two validation strings, a check-date
 * window, status flags and audit fields. All properties pass values straight to and from private
 * fields.
 */
using System;

namespace PELDAREN.ViewModels {

    public class TrxLicenseValidationViewModel {
        private string idTrxLicValidation;

        private string idTrxLicense;

        private string idValidationType;

        private string idPosition;

        private string stateOfIssue;

        private string picValidation;

        private string firstOfficerValidation;

        /// <summary>
        /// The from and until dates are independent nullable values. Nothing here requires either
        /// to be set or the from date to come first, so range checks belong to the caller.
        /// </summary>
        private DateTime? fromCheckDate;

        private DateTime? untilCheckDate;

        /// <summary>
        /// Nullable here, unlike the plain bool is_history on TrxLicExamBasicCertificateViewModel.
        /// Code copying between the two must decide how to map null.
        /// </summary>
        private bool? isHistory;

        private bool? isActive;

        private string createdBy;

        private DateTime? createdDate;

        private string updatedBy;

        private DateTime? updatedDate;

        /// <summary>
        /// A separate id from idValidationType. The class keeps both without relating them.
        /// </summary>
        private string idLicTypeValidation;

        public string id_trx_lic_validation {
            get => idTrxLicValidation;
            set => idTrxLicValidation = value;
        }

        public string id_trx_license {
            get => idTrxLicense;
            set => idTrxLicense = value;
        }

        public string id_validation_type {
            get => idValidationType;
            set => idValidationType = value;
        }

        public string id_position {
            get => idPosition;
            set => idPosition = value;
        }

        public string state_of_issue {
            get => stateOfIssue;
            set => stateOfIssue = value;
        }

        public string pic_validation {
            get => picValidation;
            set => picValidation = value;
        }

        public string first_officer_validation {
            get => firstOfficerValidation;
            set => firstOfficerValidation = value;
        }

        public DateTime? from_check_date {
            get => fromCheckDate;
            set => fromCheckDate = value;
        }

        public DateTime? until_check_date {
            get => untilCheckDate;
            set => untilCheckDate = value;
        }

        public bool? is_history {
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

        public string id_lic_type_validation {
            get => idLicTypeValidation;
            set => idLicTypeValidation = value;
        }
    }

}
