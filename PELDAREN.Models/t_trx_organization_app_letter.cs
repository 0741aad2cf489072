/*
 * An application letter for an organisation at a given phase, holding contact and operation
 * details as text and an AOC file as raw bytes with its name, extension and size. It links to its
 * organisation and to one lookup row.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_organization_app_letter
    {
        public string id_trx_org_app_letter { get; set; }
        public string id_phase { get; set; }
        public string id_trx_org { get; set; }
        /// <summary>
        /// Stored as text rather than a date, so sorting or comparing it goes by characters; for
        /// example, "10" sorts before "9".
        /// </summary>
        public string desire_date_for_operation { get; set; }
        public string email_address { get; set; }
        public byte[] file_AOC { get; set; }
        public string file_extension_AOC { get; set; }
        public string file_name_AOC { get; set; }
        public Nullable<int> file_size_AOC { get; set; }
        public string nature_porposed_operation { get; set; }
        public string official_name { get; set; }
        public string primary_operating_base { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
