/*
 * Grants the menu id_menu to the role id_role; unlike most mapping rows shown, it has no active
 * flag or audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_mapping_role_menu
    {
        public System.Guid id_maping_role_id { get; set; }
        public System.Guid id_role { get; set; }
        public System.Guid id_menu { get; set; }
    
        public virtual t_mst_role t_mst_role { get; set; }
    }
}
