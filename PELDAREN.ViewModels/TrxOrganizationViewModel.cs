/*
 * A flat organization record whose keys are all strings and whose flags and audit dates are
 * nullable, so an unset value stays null instead of becoming false or DateTime.MinValue.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationViewModel
    {
        public string id_trx_org { get; set; }
        public string id_org_parent { get; set; }
        public string id_org_certificate { get; set; }
        public string id_org_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_phase { get; set; }
        public string id_country { get; set; }
        public string id_wf_status { get; set; }
        /// <summary>
        /// Null means not set, which is distinct from false.
        /// </summary>
        public bool? is_draft { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
