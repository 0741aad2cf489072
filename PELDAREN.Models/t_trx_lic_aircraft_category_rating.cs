/*
 * Records a class rating id issued on a license transaction, with an issued date, history and
 * active flags, audit fields and references to a lookup row and the license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_aircraft_category_rating
    {
        public string id_trx_category_rating { get; set; }
        public string id_class_rating { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> issued_date { get; set; }
        /// <summary>
        /// is_history and is_active are separate nullable flags, so a row can be both history and
        /// active, and each of true, false and null must be handled.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
