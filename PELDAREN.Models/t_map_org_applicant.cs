/*
 * Pairs an applicant id with an organization id; both are plain strings.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_map_org_applicant
    {
        public string id_applicant { get; set; }
        public string id_org { get; set; }
    }
}
