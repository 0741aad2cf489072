/*
 * Links one organization record to one aircraft type through two string keys, with a reference
 * object for each side.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_organization_aircraft_type
    {
        public string id_trx_org_aircraft_type { get; set; }

        public string id_trx_org { get; set; }
        public string id_aircraft_type { get; set; }
        /// <summary>
        /// Unlike the airline-type link, is_active here may be null, so null and false are distinct
        /// states.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_aircraft_type t_mst_aircraft_type { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
