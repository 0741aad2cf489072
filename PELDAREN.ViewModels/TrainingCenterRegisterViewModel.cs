/*
 * Bundles everything one training-center registration view needs into a single object: workflow
 * activity name, free-text notes, an organization record in two forms, a workflow record, and five
 * lists of related records. Every property simply stores or returns the reference it is given. A
 * caller that assigns a list and later changes it will see those changes here too.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels {

    public class TrainingCenterRegisterViewModel {
        private string wfActivityName;

        private string notes;

        /// <summary>
        /// The two organization view models are held side by side. Neither is filled from the
        /// other.
        /// </summary>
        private TrxOrganizationViewModel trxOrganizationViewModel;

        private MstOrganizationViewModel mstOrganizationViewModel;

        private TrxWfViewModel trxWfViewModel;

        /// <summary>
        /// None of the list fields is created by this class, so each reads as null until assigned.
        /// Code that loops over them must check for null first.
        /// </summary>
        private List<TrxOrganizationAirlineTypeViewModel> trxOrganizationAirlineTypeViewModel;

        private List<MstOrganizationDocumentViewModel> mstOrganizationDocumentViewModel;

        private List<TrxOrganizationDocViewModel> trxOrganizationDocViewModel;

        /// <summary>
        /// Lookup entries stored under an operation-type name, kept apart from the organization's
        /// own data.
        /// </summary>
        private List<MstLookupViewModel> operationTypeMstLookupViewModel;

        private List<TrxOrganizationNotesViewModel> trxOrganizationNotesViewModel;

        public string wf_activity_name {
            get => wfActivityName;
            set => wfActivityName = value;
        }

        /// <summary>
        /// A single string, held separately from the list of note records below. Setting one leaves
        /// the other unchanged.
        /// </summary>
        public string Notes {
            get => notes;
            set => notes = value;
        }

        public TrxOrganizationViewModel TrxOrganizationViewModel {
            get => trxOrganizationViewModel;
            set => trxOrganizationViewModel = value;
        }

        public MstOrganizationViewModel MstOrganizationViewModel {
            get => mstOrganizationViewModel;
            set => mstOrganizationViewModel = value;
        }

        public TrxWfViewModel TrxWfViewModel {
            get => trxWfViewModel;
            set => trxWfViewModel = value;
        }

        public List<TrxOrganizationAirlineTypeViewModel> TrxOrganizationAirlineTypeViewModel {
            get => trxOrganizationAirlineTypeViewModel;
            set => trxOrganizationAirlineTypeViewModel = value;
        }

        public List<MstOrganizationDocumentViewModel> MstOrganizationDocumentViewModel {
            get => mstOrganizationDocumentViewModel;
            set => mstOrganizationDocumentViewModel = value;
        }

        public List<TrxOrganizationDocViewModel> TrxOrganizationDocViewModel {
            get => trxOrganizationDocViewModel;
            set => trxOrganizationDocViewModel = value;
        }

        public List<MstLookupViewModel> OperationTypeMstLookupViewModel {
            get => operationTypeMstLookupViewModel;
            set => operationTypeMstLookupViewModel = value;
        }

        public List<TrxOrganizationNotesViewModel> TrxOrganizationNotesViewModel {
            get => trxOrganizationNotesViewModel;
            set => trxOrganizationNotesViewModel = value;
        }
    }

}
