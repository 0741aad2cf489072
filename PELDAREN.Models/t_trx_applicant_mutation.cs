/*
 * Describes one move of an applicant from an old to a new organization, with its effective date,
 * last license details and two binary documents, plus virtual references to the applicant, a
 * lookup entry and both organizations.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_applicant_mutation
    {
        public System.Guid id_trx_mutation { get; set; }
        public string id_applicant { get; set; }
        public string applicant_name { get; set; }
        public string id_org_old { get; set; }
        public string id_org_new { get; set; }
        public System.DateTime actived_date { get; set; }
        public string id_last_mst_license { get; set; }
        public string last_license_number { get; set; }
        public byte[] last_license_doc { get; set; }
        public byte[] letter_recruitment { get; set; }
        public string id_wf_status { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_applicant t_mst_applicant { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        /// <summary>
        /// Both references have the organization type, and nothing in this class says which one
        /// matches id_org_old or id_org_new.
        /// </summary>
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual t_mst_organization t_mst_organization1 { get; set; }
    }
}
