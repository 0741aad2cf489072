/*
 * Holds one record of an action on an activity: who acted, the destination user and alternate, a
 * form link, an SLA in hours and audit fields. id_tx with table_name names the record it concerns
 * in another table.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_wf
    {
        #region Properties
        public string sn { get; set; }
        public string id_activity { get; set; }
        public string activity_name { get; set; }
        public string action_name { get; set; }
        public string action_by { get; set; }
        public string dest_user { get; set; }
        public string dest_alt_pic { get; set; }
        public string form_link { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string id_tx { get; set; }
        public string table_name { get; set; }
        public string wf_proc_name { get; set; }
        public Nullable<decimal> sla_in_hour { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Unlike updated_dt this is not nullable, so an instance never assigned it holds
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime created_dt { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_dt { get; set; }
        #endregion 
    }
}
