/*
 * Links a subject id to an id_sop_type with an optional order_data, an active flag, audit fields
 * and two references to lookup rows, whose numbered names do not say which id each follows.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_mapping_sop_subject
    {
        public string id_mapping_sop_subject { get; set; }
        public string id_sop_type { get; set; }
        public string id_subject { get; set; }
        public Nullable<int> order_data { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
    }
}
