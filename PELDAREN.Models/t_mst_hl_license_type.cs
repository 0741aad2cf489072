/*
 * Places a license type id under a row named by id_hl_lic_category, with a nullable active flag
 * and audit fields. Its own id_hl_lic_type name also appears in t_mst_hl_sop_type and
 * t_mst_job_access.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_hl_license_type
    {
        public string id_hl_lic_type { get; set; }
        public string id_hl_lic_category { get; set; }
        public string id_license_type { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
