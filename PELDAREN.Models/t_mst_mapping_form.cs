/*
 * Describes a form by its id, the id_hl_sop_type and form_activity_wf it belongs to, its name and
 * title, and the form_controller and form_action strings, with an active flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_mapping_form
    {
        public string id_form { get; set; }
        public string id_hl_sop_type { get; set; }
        public string form_activity_wf { get; set; }
        public string form_name { get; set; }
        public string form_title { get; set; }
        public string form_controller { get; set; }
        public string form_action { get; set; }
        /// <summary>
        /// Nullable, so besides true and false a form may have no active state; is_active == true
        /// skips null rows.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
