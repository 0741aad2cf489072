/*
 * Maps an id_sop_type_aircarft value to an approval group with an integer disposition, an active
 * flag, audit fields and a lookup reference; t_mst_mapping_aircraft_approval_dtl rows carry this
 * Guid key in a field of the same name.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_mapping_aircraft_approval
    {
        public System.Guid id_mst_mapping_aircraft_approval { get; set; }
        public string id_sop_type_aircarft { get; set; }
        public string id_approval_group { get; set; }
        /// <summary>
        /// A plain int, so a new instance starts with disposition 0 until it is set.
        /// </summary>
        public int disposition { get; set; }
        /// <summary>
        /// Nullable, so null is a third state; a test such as is_active == true treats null rows as
        /// inactive.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
