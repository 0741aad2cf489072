/*
 * Records whether one approval group has approved under a t_mst_mapping_aircraft_approval row,
 * linked by that row's Guid, with an active flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_mapping_aircraft_approval_dtl
    {
        public System.Guid id_mst_map_aircraft_app_dtl { get; set; }
        public System.Guid id_mst_mapping_aircraft_approval { get; set; }
        public string id_approval_group { get; set; }
        /// <summary>
        /// A plain bool, so an unset record reads as not approved.
        /// </summary>
        public bool is_approved { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
