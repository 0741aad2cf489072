/*
 * A per-licence record keyed by id_trx_lic_tac, carrying two link strings and text for privilege,
 * issuance, validity and remarks, linked back to its licence through t_trx_license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_tac
    {
        public string id_trx_lic_tac { get; set; }
        public string id_license_type { get; set; }
        public string id_trx_license { get; set; }
        public string link_tac { get; set; }
        public string link_tac_ro { get; set; }
        public string exercise_previllege { get; set; }
        public string original_issuance { get; set; }
        public string reissuace_sequal { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// Free text rather than a date, so no expiry can be compared or computed from it without
        /// parsing.
        /// </summary>
        public string valid_for { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
