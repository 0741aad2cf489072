/*
 * Records one basic certificate exam under a license: certificate id, exam number, date and place,
 * a selected flag, a pass flag, a score, an active flag, audit fields, and references to the
 * license and a lookup row.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_lic_exam_basic_certificate
    {
        public string id_mst_lic_basic_certificate { get; set; }
        public string id_mst_license { get; set; }
        public string id_basic_certificate { get; set; }
        public string exam_number { get; set; }
        public Nullable<System.DateTime> exam_date { get; set; }
        public string exam_place { get; set; }
        /// <summary>
        /// A plain bool, unlike the nullable flags around it, so it defaults to false and is never
        /// null.
        /// </summary>
        public bool is_selected { get; set; }
        public Nullable<bool> is_passed { get; set; }
        /// <summary>
        /// Kept as a string, so any numeric comparison or sum must parse it first.
        /// </summary>
        public string total_score { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
