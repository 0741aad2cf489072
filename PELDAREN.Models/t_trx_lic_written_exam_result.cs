/*
 * Stores one subject's score in a license's written exam, linking a license transaction to a
 * lookup entry, with history, active and audit fields.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_lic_written_exam_result
    {
        public string id_trx_lic_exam_result { get; set; }
        public string id_trx_license { get; set; }
        public string id_subject { get; set; }
        /// <summary>
        /// Non-nullable, so an unset score reads as 0 rather than null.
        /// </summary>
        public short result_value { get; set; }
        public bool is_history { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
