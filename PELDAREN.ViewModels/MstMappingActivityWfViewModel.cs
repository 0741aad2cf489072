/*
 * Holds the captions a workflow activity shows for its actions, plus an active flag and audit
 * fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstMappingActivityWfViewModel
    {
        public string id_mapping_activity_wf { get; set; }
        public string id_wf_activity { get; set; }
        /// <summary>
        /// Caption for the y action; the n and r labels below follow the same pattern.
        /// </summary>
        public string action_y_label { get; set; }
        public string action_n_label { get; set; }
        public string action_r_label { get; set; }
        /// <summary>
        /// A plain bool, so an unset record reads as inactive.
        /// </summary>
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_dated { get; set; }
    }
}
