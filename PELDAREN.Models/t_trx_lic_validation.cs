/*
 * A validation record for a licence, with from and until check dates, position and validation-type
 * ids, state of issue, and PIC and first-officer text. It links to its licence and to two separate
 * t_mst_lookup rows.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_validation
    {
        public string id_trx_lic_validation { get; set; }
        public string id_lic_type_validation { get; set; }
        public string id_position { get; set; }
        public string id_validation_type { get; set; }
        public string id_trx_license { get; set; }
        public string first_officer_validation { get; set; }
        public Nullable<System.DateTime> from_check_date { get; set; }
        public string pic_validation { get; set; }
        public string state_of_issue { get; set; }
        public Nullable<System.DateTime> until_check_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        /// <summary>
        /// A second navigation of the same type as t_mst_lookup. The two are distinct properties
        /// and can hold different lookup rows.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
