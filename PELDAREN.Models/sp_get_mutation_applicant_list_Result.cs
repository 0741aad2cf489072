/*
 * Plain data holder for one mutation applicant record, with auto-properties only and no logic.
 * Organisation, type, license and status fields each come as an id string plus a separate *_value
 * string, and nothing here keeps a pair in step.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_mutation_applicant_list_Result
    {
        /// <summary>
        /// A non-nullable Guid, so an unset instance carries Guid.Empty rather than null.
        /// </summary>
        public System.Guid id_trx_mutation { get; set; }
        public string applicant_name { get; set; }
        public string id_applicant { get; set; }
        public string id_org_old { get; set; }
        public string id_org_old_value { get; set; }
        public string id_org_old_type { get; set; }
        public string id_org_old_type_value { get; set; }
        public string id_org_new { get; set; }
        public string id_org_new_value { get; set; }
        public string id_org_new_type { get; set; }
        public string id_org_new_type_value { get; set; }
        public string id_last_mst_license { get; set; }
        public string last_license_number { get; set; }
        /// <summary>
        /// Unlike created_date and updated_date, this is a non-nullable DateTime, so a missing
        /// value shows up as DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime actived_date { get; set; }
        public string id_wf_status { get; set; }
        public string id_wf_status_value { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
