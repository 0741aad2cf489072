/*
 * Links a job id to an id_hl_lic_type value as an access record, with a nullable active flag and
 * created/updated audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstJobAccessViewModel
    {
        public string id_access { get; set; }
        public string id_job { get; set; }
        public string id_hl_lic_type { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
