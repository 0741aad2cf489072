/*
 * Carries one license validation record between layers as plain settable properties with no logic
 * of its own. Identifiers are strings, while the check period, active flag and audit timestamps
 * are nullable so they can stay unset.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstLicValidationViewModel
    {
        public string id_mst_lic_validation { get; set; }
        public string id_mst_license { get; set; }
        public string id_validation_type { get; set; }
        public string id_position { get; set; }
        public string state_of_issue { get; set; }
        public string pic_validation { get; set; }
        public string first_officer_validation { get; set; }
        /// <summary>
        /// Together with until_check_date this bounds the check period, and nothing here enforces
        /// that one comes before the other.
        /// </summary>
        public Nullable<System.DateTime> from_check_date { get; set; }
        public Nullable<System.DateTime> until_check_date { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public string id_lic_type_validation { get; set; }
    }
}
