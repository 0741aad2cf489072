/*
 * Records one aircraft type rating under a license. It keeps both a rating id and a rating name,
 * plus its issue date, a nullable active flag, audit fields and a reference to the owning license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_lic_aircraft_type_rating
    {
        public string id_mst_type_rating { get; set; }
        public string id_mst_license { get; set; }
        public string id_type_rating { get; set; }
        public string type_rating_name { get; set; }
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
    }
}
