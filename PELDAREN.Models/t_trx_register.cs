/*
 * Holds a registration id, a sop type and a workflow status with audit fields. It has no
 * navigation properties, so the registration behind id_reg is found only by querying on it.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_register
    {
        public string id_register { get; set; }
        public string id_reg { get; set; }
        public string id_sop_type { get; set; }
        public string id_wf_status { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
