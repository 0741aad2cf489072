/*
 * Describes one menu entry: its name, title, icon, action and controller names, parameters, flags,
 * audit fields and a count. Entries can refer to another Guid through parent_id, which may be
 * null.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_menu_list_Result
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
        public Nullable<System.Guid> parent_id { get; set; }
        /// <summary>
        /// Because this is a nullable byte, it holds either null or a value from 0 to 255.
        /// </summary>
        public Nullable<byte> menu_order { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// The is_notification flag is a non-null bool, but this count may still be null.
        /// </summary>
        public Nullable<int> count_notification { get; set; }
    }
}
