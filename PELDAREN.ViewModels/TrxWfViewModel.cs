/*
 * One workflow step record: serial, activity, action, actor, destination users and form link. It
 * points to the record it concerns through id_tx and table_name.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxWfViewModel
    {
        public string sn { get; set; }
        public string activity_name { get; set; }
        public string action_name { get; set; }
        public string action_by { get; set; }
        public string dest_user { get; set; }
        public string dest_alt_pic { get; set; }
        public string form_link { get; set; }
        public bool? is_active { get; set; }
        public string id_tx { get; set; }
        public string table_name { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Not nullable, unlike updated_dt, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime created_dt { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_dt { get; set; }
        public string oss_ref_no { get; set; }
    }
}
