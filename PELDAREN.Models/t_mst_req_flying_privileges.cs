/*
 * Holds one row for a license id, ordered by the int seq, with a desc_2 text and three condition
 * strings, and no active flag or audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_req_flying_privileges
    {
        public string id_req_flying_privileges { get; set; }
        public string id_mst_license { get; set; }
        public int seq { get; set; }
        public string desc_2 { get; set; }
        public string condition1 { get; set; }
        public string condition2 { get; set; }
        public string condition3 { get; set; }
    }
}
