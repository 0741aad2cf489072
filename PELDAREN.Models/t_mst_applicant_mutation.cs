/*
 * Records an applicant's move from one organization to another, with the date it takes effect and
 * the last license details and files carried over.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_applicant_mutation
    {
        /// <summary>
        /// Unlike the string keys on the other records, this key is a Guid.
        /// </summary>
        public System.Guid id_mutation { get; set; }
        public string id_applicant { get; set; }
        public string applicant_name { get; set; }
        public string id_org_old { get; set; }
        public string id_org_new { get; set; }
        /// <summary>
        /// Non-nullable, so if it is never set it holds DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime actived_date { get; set; }
        public string id_last_mst_license { get; set; }
        public string last_license_number { get; set; }
        public byte[] last_license_doc { get; set; }
        public byte[] letter_recruitment { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_applicant t_mst_applicant { get; set; }
        /// <summary>
        /// Two organization references exist, one each for the old and new organization ids above.
        /// </summary>
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual t_mst_organization t_mst_organization1 { get; set; }
    }
}
