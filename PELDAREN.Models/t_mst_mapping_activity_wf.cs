/*
 * Holds the action_y, action_n and action_r labels for one id_wf_activity, with an active flag,
 * audit fields and a reference to a related lookup row.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_mapping_activity_wf
    {
        public string id_mapping_activity_wf { get; set; }
        public string id_wf_activity { get; set; }
        public string action_y_label { get; set; }
        public string action_n_label { get; set; }
        public string action_r_label { get; set; }
        /// <summary>
        /// The update timestamp here is named updated_dated, while the other classes shown use
        /// updated_date, so code that reads it by name must use this spelling.
        /// </summary>
        public Nullable<System.DateTime> updated_dated { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
