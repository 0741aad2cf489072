/*
 * Records one approval group's status on an aircraft transaction, with a user id, an active flag,
 * audit fields and references to the user and the aircraft transaction.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_aircraft_approval
    {
        public string id_trx_aircraft_approval { get; set; }
        public string id_approval_group { get; set; }
        public string id_approval_status { get; set; }
        /// <summary>
        /// A string id, while the related user object is reached through the t_mst_user property;
        /// when changing one, keep the other consistent.
        /// </summary>
        public string id_user { get; set; }
        public string id_trx_aircraft { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_user t_mst_user { get; set; }
        public virtual t_trx_aircraft t_trx_aircraft { get; set; }
    }
}
