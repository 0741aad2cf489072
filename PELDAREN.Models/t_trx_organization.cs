/*
 * Holds one organization record as plain properties: string keys to lookup, location and workflow
 * values, address and registration text, draft and active flags and audit stamps, next to object
 * references for some of those keys and collections of child records. Each child class shown
 * carries its own id_trx_org string that matches id_trx_org here, plus a t_trx_organization
 * reference back to this object. Nothing in the class keeps a key string and its matching
 * reference in step, so code that fills an instance must set both consistently.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_trx_organization
    {
        /// <summary>
        /// Starts every child collection as an empty HashSet so records can be added to a new
        /// instance without a null check; the single references are left null, and the public
        /// setters let any collection be replaced, even with null, after construction.
        /// </summary>
        public t_trx_organization()
        {
            this.t_mst_organization = new HashSet<t_mst_organization>();
            this.t_trx_organization_cer_team = new HashSet<t_trx_organization_cer_team>();
            this.t_trx_organization_aircraft_type = new HashSet<t_trx_organization_aircraft_type>();
            this.t_trx_organization_airline_type = new HashSet<t_trx_organization_airline_type>();
            this.t_trx_organization_app_letter = new HashSet<t_trx_organization_app_letter>();
            this.t_trx_organization_approval = new HashSet<t_trx_organization_approval>();
            this.t_trx_organization_demontration_job = new HashSet<t_trx_organization_demontration_job>();
            this.t_trx_organization_doc_certification = new HashSet<t_trx_organization_doc_certification>();
            this.t_trx_organization_doc = new HashSet<t_trx_organization_doc>();
            this.t_trx_organization_initial_cer = new HashSet<t_trx_organization_initial_cer>();
            this.t_trx_organization_management = new HashSet<t_trx_organization_management>();
            this.t_trx_organization_notes = new HashSet<t_trx_organization_notes>();
        }
    
        /// <summary>
        /// String key of the record; nothing here assigns it, so it stays null until set, and child
        /// records match on it through their own id_trx_org.
        /// </summary>
        public string id_trx_org { get; set; }

        public string id_org_type { get; set; }
        public string id_org_parent { get; set; }
        public string id_org_certificate { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_phase { get; set; }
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
        public string registration_number { get; set; }
        public string license_number { get; set; }
        /// <summary>
        /// Null means no validity date is stored, so check HasValue before reading Value, which
        /// throws InvalidOperationException on null.
        /// </summary>
        public Nullable<System.DateTime> license_valid_date { get; set; }
        public string id_wf_status { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// These nullable flags have three states: a test such as is_draft == true treats null like
        /// false, while !is_draft.Value throws when the flag is null.
        /// </summary>
        public Nullable<bool> is_draft { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual t_mst_loc_village t_mst_loc_village { get; set; }
        /// <summary>
        /// The four lookup references differ only by suffix, and nothing in this class ties a
        /// suffix to a particular id_ field.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_lookup t_mst_lookup2 { get; set; }
        public virtual t_mst_lookup t_mst_lookup3 { get; set; }
        /// <summary>
        /// The collection named t_mst_organization and the single reference t_mst_organization1
        /// share an element type but are separate members; only the collection is initialized by
        /// the constructor.
        /// </summary>
        public virtual ICollection<t_mst_organization> t_mst_organization { get; set; }
        public virtual t_mst_organization t_mst_organization1 { get; set; }
        public virtual ICollection<t_trx_organization_cer_team> t_trx_organization_cer_team { get; set; }
        public virtual ICollection<t_trx_organization_aircraft_type> t_trx_organization_aircraft_type { get; set; }
        public virtual ICollection<t_trx_organization_airline_type> t_trx_organization_airline_type { get; set; }
        public virtual ICollection<t_trx_organization_app_letter> t_trx_organization_app_letter { get; set; }
        public virtual ICollection<t_trx_organization_approval> t_trx_organization_approval { get; set; }
        public virtual ICollection<t_trx_organization_demontration_job> t_trx_organization_demontration_job { get; set; }
        public virtual ICollection<t_trx_organization_doc_certification> t_trx_organization_doc_certification { get; set; }
        public virtual ICollection<t_trx_organization_doc> t_trx_organization_doc { get; set; }
        public virtual ICollection<t_trx_organization_initial_cer> t_trx_organization_initial_cer { get; set; }
        public virtual ICollection<t_trx_organization_management> t_trx_organization_management { get; set; }
        public virtual ICollection<t_trx_organization_notes> t_trx_organization_notes { get; set; }
    }
}
