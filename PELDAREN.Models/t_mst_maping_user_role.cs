/*
 * Holds one link between a user login and a role, keyed by the Guids UserId and RoleId, with an
 * active flag, audit fields and references to the linked role and user login objects.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_maping_user_role
    {
        public System.Guid UserId { get; set; }
        public System.Guid RoleId { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public System.DateTime created_date { get; set; }
        public string updated_by { get; set; }
        public System.DateTime updated_date { get; set; }
    
        public virtual t_mst_role t_mst_role { get; set; }
        public virtual t_mst_user_login t_mst_user_login { get; set; }
    }
}
