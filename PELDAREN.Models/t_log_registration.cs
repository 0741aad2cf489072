/*
 * Records one action on a registration, with audit fields and references to the registration and
 * to a lookup entry.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_log_registration
    {
        public string id_log_reg { get; set; }
        public string id_reg { get; set; }
        public string id_action { get; set; }
        /// <summary>
        /// Here notes is free text, unlike the int notes of the user and applicant logs.
        /// </summary>
        public string notes { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    
        public virtual t_trx_registration t_trx_registration { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
