/*
 * Records a link between a license id and an earlier license id under its own Guid key, with an
 * active flag and audit fields but no navigation properties.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_license_his
    {
        public System.Guid id_trx_license_his { get; set; }
        public string id_trx_license { get; set; }
        public string id_trx_license_old { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
