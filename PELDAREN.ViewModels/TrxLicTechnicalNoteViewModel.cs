/*
 * Records one technical note attached to a license. It carries the note text, a satisfied flag, an
 * active flag and audit fields. Each property reads and writes its own private field unchanged.
 */
using System;

namespace PELDAREN.ViewModels {

    public class TrxLicTechnicalNoteViewModel {
        private string idTrxTechnicalNote;

        private string idTrxLicense;

        private string technicalNotes;

        /// <summary>
        /// Nullable, so an assessment that has not been made can be told apart from an explicit
        /// false.
        /// </summary>
        private bool? isSatisfied;

        /// <summary>
        /// Null until set. It does not default to true or false.
        /// </summary>
        private bool? isActive;

        private string createdBy;

        /// <summary>
        /// Audit dates stay null unless a caller fills them. This class never stamps them.
        /// </summary>
        private DateTime? createdDate;

        private string updatedBy;

        private DateTime? updatedDate;

        public string id_trx_technical_note {
            get => idTrxTechnicalNote;
            set => idTrxTechnicalNote = value;
        }

        public string id_trx_license {
            get => idTrxLicense;
            set => idTrxLicense = value;
        }

        public string technical_notes {
            get => technicalNotes;
            set => technicalNotes = value;
        }

        public bool? is_satisfied {
            get => isSatisfied;
            set => isSatisfied = value;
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
    }

}
