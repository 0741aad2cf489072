/*
 * Master entry for an aircraft type, with its ICAO code, manufacturer, category and rating fields,
 * plus collections of the aircraft and organization links that point to this type.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public partial class t_mst_aircraft_type
    {
        /// <summary>
        /// Starting both collections as empty HashSets lets code add to or enumerate them right
        /// after construction without a null check, and a set ignores a second add of the same
        /// instance.
        /// </summary>
        public t_mst_aircraft_type()
        {
            this.t_trx_aircraft = new HashSet<t_trx_aircraft>();
            this.t_trx_organization_aircraft_type = new HashSet<t_trx_organization_aircraft_type>();
        }
    
        public string id_mst_aircraft_type { get; set; }
        public string aircraft_type { get; set; }
        public string icao_code { get; set; }
        public string id_manufacturer { get; set; }
        public string description { get; set; }
        /// <summary>
        /// is_active is a nullable int here, while the log classes use a nullable bool.
        /// </summary>
        public Nullable<int> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> creation_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public string aircraft_category { get; set; }
        public string pilot_foo_rating { get; set; }
        public string fa_rating { get; set; }
        public string ame_rating { get; set; }
        public string group_category { get; set; }
    
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft { get; set; }
        public virtual ICollection<t_trx_organization_aircraft_type> t_trx_organization_aircraft_type { get; set; }
        public virtual t_mst_manufacturer t_mst_manufacturer { get; set; }
    }
}
