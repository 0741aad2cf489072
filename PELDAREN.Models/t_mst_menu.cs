/*
 * Describes a menu entry with its type, name, title, icon, controller, action and params strings,
 * a notification flag, an optional parent, an order, an is_sa flag, an active flag, audit fields
 * and a lookup reference.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_menu
    {
        public System.Guid id_menu { get; set; }
        public string menu_type { get; set; }
        public string menu_name { get; set; }
        public string menu_title { get; set; }
        public string menu_icon { get; set; }
        public string menu_action { get; set; }
        public string menu_controller { get; set; }
        public string menu_params { get; set; }
        public bool is_notification { get; set; }
        /// <summary>
        /// A nullable Guid matching another menu's id_menu; a null parent_id gives an entry no
        /// parent, and the tree is held only through this id, with no parent or children object
        /// references.
        /// </summary>
        public Nullable<System.Guid> parent_id { get; set; }
        /// <summary>
        /// A nullable byte, so orders run from 0 to 255, and entries with no order need their own
        /// place when sorted.
        /// </summary>
        public Nullable<byte> menu_order { get; set; }
        public bool is_sa { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
