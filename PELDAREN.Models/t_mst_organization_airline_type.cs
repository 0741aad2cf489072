/*
 * Records one link between an organization id and an airline type id, keyed by a Guid, with an
 * active flag and audit stamps, and declares no navigation properties.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_organization_airline_type
    {
        public System.Guid id_mst_org_airline_type { get; set; }
        public string id_mst_org { get; set; }
        public string id_airline_type { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
