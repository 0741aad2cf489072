/*
 * Holds one organization record as plain properties: string keys and codes, name, address and
 * contact text, owner and proposed-operation details, license data, an active flag and audit
 * stamps. Related records hang off it as navigation properties, with single references for lookups
 * and collections for dependents. One collection and one single reference are of
 * t_mst_organization itself, so organizations can point at each other. The constructor is the only
 * logic, and it fills every collection so a new instance can be added to at once.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_mst_organization
    {
        /// <summary>
        /// Only the collections get empty sets here, so code that loops over them or adds to them
        /// needs no null check. Single related records such as t_mst_lookup stay null, so code that
        /// reads them must check for null.
        /// </summary>
        public t_mst_organization()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_applicant_mutation = new HashSet<t_mst_applicant_mutation>();
            // The applicant mutation type appears twice, as t_mst_applicant_mutation and
            // t_mst_applicant_mutation1, so the same type links to an organization through two
            // separate collections, and each needs its own set.
            this.t_mst_applicant_mutation1 = new HashSet<t_mst_applicant_mutation>();
            this.t_mst_organization_doc = new HashSet<t_mst_organization_doc>();
            this.t_mst_organization1 = new HashSet<t_mst_organization>();
            this.t_mst_user = new HashSet<t_mst_user>();
            this.t_trx_registration = new HashSet<t_trx_registration>();
            this.t_trx_aircraft = new HashSet<t_trx_aircraft>();
            this.t_trx_applicant_mutation = new HashSet<t_trx_applicant_mutation>();
            this.t_trx_applicant_mutation1 = new HashSet<t_trx_applicant_mutation>();
            this.t_trx_organization1 = new HashSet<t_trx_organization>();
        }
    
        /// <summary>
        /// Keys and codes are plain strings, and this class sets no format or length rules for
        /// them. The id_ values match the single references below, but nothing here keeps the two
        /// in sync.
        /// </summary>
        public string id_org { get; set; }
        public string id_trx_org { get; set; }
        public string id_org_parent { get; set; }
        public string id_org_certificate { get; set; }
        public string id_org_type { get; set; }
        public string id_sop_type { get; set; }
        public string org_code { get; set; }
        public string org_name { get; set; }
        public string id_country { get; set; }
        public string id_state { get; set; }
        public string id_district { get; set; }
        public string id_subdistrict { get; set; }
        public string id_village { get; set; }
        public string address { get; set; }
        public string address_rt { get; set; }
        public string address_rw { get; set; }
        public string org_npwp_no { get; set; }
        public string org_tdp_no { get; set; }
        public string org_phone_no { get; set; }
        public string org_fax_no { get; set; }
        public string org_website { get; set; }
        public string owner_fullname { get; set; }
        /// <summary>
        /// Dates and is_active are nullable, so null means not set rather than false or a default
        /// date.
        /// </summary>
        public Nullable<System.DateTime> proposed_startup_date { get; set; }
        public string proposed_type_operation { get; set; }
        public string airline_type { get; set; }
        public string aircraft_type_model { get; set; }
        public string main_base { get; set; }
        public string registration_number { get; set; }
        public string license_number { get; set; }
        public Nullable<System.DateTime> license_valid_date { get; set; }
        public string notes { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public string aoc_type { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual ICollection<t_mst_applicant_mutation> t_mst_applicant_mutation { get; set; }
        public virtual ICollection<t_mst_applicant_mutation> t_mst_applicant_mutation1 { get; set; }
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual t_mst_loc_village t_mst_loc_village { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual ICollection<t_mst_organization_doc> t_mst_organization_doc { get; set; }
        public virtual t_mst_organization_certificate t_mst_organization_certificate { get; set; }
        public virtual ICollection<t_mst_organization> t_mst_organization1 { get; set; }
        /// <summary>
        /// This single reference and the t_mst_organization1 collection are both of this same type.
        /// Setting either one here does not update id_org_parent or the other side.
        /// </summary>
        public virtual t_mst_organization t_mst_organization2 { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
        public virtual ICollection<t_trx_registration> t_trx_registration { get; set; }
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft { get; set; }
        public virtual ICollection<t_trx_applicant_mutation> t_trx_applicant_mutation { get; set; }
        public virtual ICollection<t_trx_applicant_mutation> t_trx_applicant_mutation1 { get; set; }
        public virtual ICollection<t_trx_organization> t_trx_organization1 { get; set; }
    }
}
