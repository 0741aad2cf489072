/*
 * Tracks one dispatch resource management entry for a license. It holds nullable recurrent and
 * expiry dates, a nullable active flag, creator and updater names and times, and a reference to
 * the owning license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_lic_dispatch_resource_management
    {
        public string id_mst_dispatch_rsc_mgt { get; set; }
        public string id_mst_license { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
    }
}
