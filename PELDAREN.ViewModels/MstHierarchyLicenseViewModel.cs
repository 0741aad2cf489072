/*
 * Carries one license category together with a license type and an SOP type. Each id has a second
 * string beside it. Every property is a direct pass-through to its private field, so nothing is
 * validated or derived.
 */
namespace PELDAREN.ViewModels {

    public class MstHierarchyLicenseViewModel {
        private string idLicenseCategory;

        private string idLicenseType;

        private string idSopType;

        /// <summary>
        /// Nothing here ties this value to idLicenseType. The two are set separately and can
        /// disagree if a caller updates only one.
        /// </summary>
        private string idLicenseTypeValue;

        private string idSopTypeValue;

        public string id_license_category {
            get => idLicenseCategory;
            set => idLicenseCategory = value;
        }

        public string id_license_type {
            get => idLicenseType;
            set => idLicenseType = value;
        }

        public string id_sop_type {
            get => idSopType;
            set => idSopType = value;
        }

        public string id_license_type_value {
            get => idLicenseTypeValue;
            set => idLicenseTypeValue = value;
        }

        public string id_sop_type_value {
            get => idSopTypeValue;
            set => idSopTypeValue = value;
        }
    }

}
