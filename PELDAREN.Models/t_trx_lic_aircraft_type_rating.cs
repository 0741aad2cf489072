/*
 * Records a type rating on a license transaction: type rating id and name, issued date, a
 * work_experience string, history and active flags, audit fields and a reference to the license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_aircraft_type_rating
    {
        public string id_trx_type_rating { get; set; }
        public string id_type_rating { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> issued_date { get; set; }
        /// <summary>
        /// Stored beside id_type_rating, so the name can differ from what the id refers to unless
        /// both are set together.
        /// </summary>
        public string type_rating_name { get; set; }
        public string work_experience { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
