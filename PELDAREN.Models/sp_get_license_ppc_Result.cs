/*
 * Describes one PPC entry linked to a license through id_trx_license. It keeps ids alongside text
 * fields, check and expiry dates, the ppc_pic value and audit fields, and holds data only.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_license_ppc_Result
    {
        public string id_trx_lic_ppc { get; set; }
        public string id_trx_license { get; set; }
        public string id_ppc_type_rating { get; set; }
        public string ppc_type_rating { get; set; }
        public string id_air_sim_type { get; set; }
        public string air_sim_type_value { get; set; }
        /// <summary>
        /// Either date may be null, and nothing here checks that checked_date falls before
        /// expired_date.
        /// </summary>
        public Nullable<System.DateTime> checked_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public string ppc_pic { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
