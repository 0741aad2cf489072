/*
 * Holds one log entry as separate fields: an id, a second id, user name, organization, role,
 * license, activity, workflow, a date, a message and a creation timestamp. Each property reads and
 * writes a private field with no checks, so every value is kept exactly as given.
 */
using System;

namespace PELDAREN.ViewModels {

    public class TrxLogViewModel {
        private string idValue;

        private string idTx;

        private string userName;

        private string organizationValue;

        private string roleValue;

        private string licenseValue;

        private string activityValue;

        private string workflowValue;

        /// <summary>
        /// The date is a string with no format enforced, while createdDateValue is a nullable
        /// DateTime. Neither is derived from the other, and they can differ.
        /// </summary>
        private string dateValue;

        private string messageValue;

        /// <summary>
        /// Stays null unless assigned. The class never fills it with the current time.
        /// </summary>
        private DateTime? createdDateValue;

        public string id {
            get => idValue;
            set => idValue = value;
        }

        public string id_tx {
            get => idTx;
            set => idTx = value;
        }

        public string user_name {
            get => userName;
            set => userName = value;
        }

        public string organization {
            get => organizationValue;
            set => organizationValue = value;
        }

        public string role {
            get => roleValue;
            set => roleValue = value;
        }

        public string license {
            get => licenseValue;
            set => licenseValue = value;
        }

        public string activity {
            get => activityValue;
            set => activityValue = value;
        }

        public string workflow {
            get => workflowValue;
            set => workflowValue = value;
        }

        public string date {
            get => dateValue;
            set => dateValue = value;
        }

        public string message {
            get => messageValue;
            set => messageValue = value;
        }

        /// <summary>
        /// The only camelCase property name in this class. Its backing field keeps the same Value
        /// suffix as the others.
        /// </summary>
        public DateTime? createdDate {
            get => createdDateValue;
            set => createdDateValue = value;
        }
    }

}
