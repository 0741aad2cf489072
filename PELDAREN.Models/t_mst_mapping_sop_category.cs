/*
 * Pairs an id_sop_type with a license category id, with an optional active flag and audit fields,
 * and holds no references to related objects.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_mapping_sop_category
    {
        public string id_mapping_sop_category { get; set; }
        public string id_sop_type { get; set; }
        public string id_license_category { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
