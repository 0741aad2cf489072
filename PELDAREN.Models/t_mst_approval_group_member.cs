/*
 * Records one user's place in an approval group. It joins a member id, a group id and a user id,
 * and carries a nullable active flag, audit fields and a reference to the user record.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_approval_group_member
    {
        public string id_member { get; set; }
        public string id_approval_group { get; set; }
        public string id_user { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_user t_mst_user { get; set; }
    }
}
