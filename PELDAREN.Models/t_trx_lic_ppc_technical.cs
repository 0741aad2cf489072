/*
 * A proficiency check on a licence, with checked and expiry dates and the type rating held both as
 * an id and as text. It has no navigation properties, so the licence and the rating are reached
 * only by querying on id_trx_license and id_ppc_type_rating.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_lic_ppc_technical
    {
        public string id_trx_lic_ppc { get; set; }
        public string id_air_sim_type { get; set; }
        public string id_ppc_type_rating { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> checked_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public string ppc_pic { get; set; }
        public string ppc_type_rating { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
