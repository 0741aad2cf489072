/*
 * One demonstration job for an organisation at a phase, with a completion date, a reference
 * document and cpm text. It links to the organisation and to two t_mst_lookup rows, which can
 * differ.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_organization_demontration_job
    {
        public string id_trx_organization_dem_job { get; set; }
        public string id_subject_demonstration { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        /// <summary>
        /// Null until a date is set, and a comparison with a date gives false for null, so
        /// date-range filters skip those rows.
        /// </summary>
        public Nullable<System.DateTime> complete_date { get; set; }
        public string cpm { get; set; }
        public string refference_document { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
