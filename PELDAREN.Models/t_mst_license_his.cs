/*
 * Records a pair of license ids, current and old, with an active flag and audit stamps. It holds
 * data only.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_license_his
    {
        public string id_mst_license_his { get; set; }
        public string id_mst_license { get; set; }
        /// <summary>
        /// Nothing here stops this from equalling id_mst_license.
        /// </summary>
        public string id_mst_license_old { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
