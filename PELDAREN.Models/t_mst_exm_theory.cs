/*
 * Holds one theory description for a license id, with a non-nullable integer seq giving its
 * position.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_exm_theory
    {
        public string id_exm_theory { get; set; }
        public string id_mst_license { get; set; }
        public int seq { get; set; }
        public string theory_desc { get; set; }
    }
}
