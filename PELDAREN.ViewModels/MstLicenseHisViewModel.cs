/*
 * Records a link between a license id and an older license id, keyed by a Guid, with a nullable
 * active flag and created/updated audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstLicenseHisViewModel
    {
        public System.Guid id_mst_license_his { get; set; }
        public string id_mst_license { get; set; }
        public string id_mst_license_old { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
