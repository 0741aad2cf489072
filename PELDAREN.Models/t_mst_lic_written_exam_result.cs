/*
 * Stores one value for one subject against a license, linking both to the license and to a lookup
 * entry, with audit fields.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_mst_lic_written_exam_result
    {
        public string id_mst_lic_exam_result  { get; set; }
        public string id_mst_license  { get; set; }
        public string id_subject  { get; set; }
        /// <summary>
        /// Not nullable, so a new instance starts at 0 and an unset result cannot be told apart
        /// from a real score of 0.
        /// </summary>
        public short result_value  { get; set; }
        public bool is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
