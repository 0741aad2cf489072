/*
 * A licence row carrying workflow status, applicant, sop type, licence type and category ids, the
 * licence and radio numbers, flying hours and draft notes. It has no navigation properties, so
 * every related row is fetched by its id.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_license_technical
    {
        public string id_trx_license { get; set; }
        public string id_wf_status { get; set; }
        public string id_applicant { get; set; }
        public string id_sop_type { get; set; }
        public string id_license_type { get; set; }
        public string id_license_category { get; set; }
        public string license_no { get; set; }
        public string radio_phone_no { get; set; }
        /// <summary>
        /// null and 0 are different values here, and a LINQ Sum over int? skips the null rows.
        /// </summary>
        public Nullable<int> total_flying_hours { get; set; }
        public Nullable<bool> is_draft { get; set; }
        public string notes { get; set; }
        public string aircraft_category_rating { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
