/*
 * Holds the data for one checkout entry as a plain mutable object. Each of its seven public
 * properties reads and writes its own private field with no checks or conversion. Any value a
 * caller assigns, null included, is returned exactly as given.
 */
namespace PELDAREN.ViewModels {
    public class CheckoutViewModel {
        private string idTrxLicense;

        private string idLicenseType;

        private string idSopType;

        private string descriptionValue;

        /// <summary>
        /// Stays null until a caller assigns it, so code reading the amount must handle the missing
        /// case.
        /// </summary>
        private decimal? amountValue;

        /// <summary>
        /// Kept apart from the decimal amount. Setting either one does not update the other, so
        /// callers that fill both must keep them in step.
        /// </summary>
        private string amountString;

        private string wfName;

        public string id_trx_license {
            get => idTrxLicense;
            set => idTrxLicense = value;
        }

        public string id_license_type {
            get => idLicenseType;
            set => idLicenseType = value;
        }

        public string id_sop_type {
            get => idSopType;
            set => idSopType = value;
        }

        public string description {
            get => descriptionValue;
            set => descriptionValue = value;
        }

        public decimal? amount {
            get => amountValue;
            set => amountValue = value;
        }

        public string amount_string {
            get => amountString;
            set => amountString = value;
        }

        public string wf_name {
            get => wfName;
            set => wfName = value;
        }
    }
}
