/*
 * Describes an aircraft manufacturer with a code, name, contact details and a nationality id. It
 * carries audit fields, a country reference, and collections of aircraft type and aircraft rows
 * that refer to it.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_manufacturer
    {
        /// <summary>
        /// Starts both collections as empty HashSets, so a new manufacturer never holds null
        /// collections and ignores adding the same object twice.
        /// </summary>
        public t_mst_manufacturer()
        {
            this.t_mst_aircraft_type = new HashSet<t_mst_aircraft_type>();
            this.t_trx_aircraft = new HashSet<t_trx_aircraft>();
        }
    
        public string id_manufacturer { get; set; }
        public string id_nationality { get; set; }
        public string manufacturer_code { get; set; }
        public string manufacturer_name { get; set; }
        public string address { get; set; }
        public string telp_no { get; set; }
        public string fax_no { get; set; }
        public string email { get; set; }
        public string website { get; set; }
        /// <summary>
        /// The audit names differ from the other types here: creation_date and update_by instead of
        /// created_date and updated_by, and is_active is a nullable int instead of a nullable bool.
        /// </summary>
        public Nullable<System.DateTime> creation_date { get; set; }
        public string update_by { get; set; }
        public Nullable<int> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual ICollection<t_mst_aircraft_type> t_mst_aircraft_type { get; set; }
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft { get; set; }
    }
}
