/*
 * Links a user to an organization under a user group, with default and active flags kept as
 * integers rather than booleans.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_map_user_org
    {
        public string id_user { get; set; }
        public string id_org { get; set; }
        public string id_user_group { get; set; }
        public int is_default_org { get; set; }
        public int is_active { get; set; }
    }
}
