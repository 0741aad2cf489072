/*
 * Holds one aircraft record: string identifiers for its organization, licence, type, manufacturer
 * and category, registration and numbering text, four optional dates, workflow status, draft and
 * active flags, approval and audit fields. It links to one aircraft type, one organization, one
 * manufacturer and three lookup objects, and holds five collections of related approval, detail,
 * document and note objects. The constructor sets each collection to an empty HashSet so items can
 * be added straight away.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_trx_aircraft
    {
        public t_trx_aircraft()
        {
            // Each HashSet uses its element type's equality to reject duplicates. The sets start
            // empty, but the public setters can later replace them, including with null.
            this.t_trx_aircraft_approval = new HashSet<t_trx_aircraft_approval>();
            this.t_trx_aircraft_details = new HashSet<t_trx_aircraft_details>();
            this.t_trx_aircraft_doc_other = new HashSet<t_trx_aircraft_doc_other>();
            this.t_trx_aircraft_doc = new HashSet<t_trx_aircraft_doc>();
            this.t_trx_aircraft_notes = new HashSet<t_trx_aircraft_notes>();
        }
    
        public string id_trx_aircraft { get; set; }
        public string id_org { get; set; }
        public string id_license_type_aircraft { get; set; }
        public string id_sop_type_aircraft { get; set; }
        public string id_manufacturer { get; set; }
        public string id_product_type { get; set; }
        public string id_category_type { get; set; }
        public string id_mst_aircraft_type { get; set; }
        public string type_name { get; set; }
        public string aircraft_registration_number { get; set; }
        public string aircraft_deliveri_code { get; set; }
        public string aircraft_number { get; set; }
        public string aircarft_notes { get; set; }
        /// <summary>
        /// Each date is nullable, so a record can lack any of them. This class enforces no ordering
        /// between the dates.
        /// </summary>
        public Nullable<System.DateTime> date_of_applicant { get; set; }
        public Nullable<System.DateTime> date_of_issuance { get; set; }
        public Nullable<System.DateTime> date_of_revision { get; set; }
        public Nullable<System.DateTime> expire_date { get; set; }
        public string id_wf_status { get; set; }
        /// <summary>
        /// Nullable, so null, false and true are three distinct states.
        /// </summary>
        public Nullable<bool> is_draft { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string approved_code { get; set; }
        public string approved_by { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_aircraft_type t_mst_aircraft_type { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        /// <summary>
        /// These are three separate lookup references, and each is assigned independently of the
        /// others.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_lookup t_mst_lookup2 { get; set; }
        public virtual t_mst_manufacturer t_mst_manufacturer { get; set; }
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual ICollection<t_trx_aircraft_approval> t_trx_aircraft_approval { get; set; }
        public virtual ICollection<t_trx_aircraft_details> t_trx_aircraft_details { get; set; }
        public virtual ICollection<t_trx_aircraft_doc_other> t_trx_aircraft_doc_other { get; set; }
        public virtual ICollection<t_trx_aircraft_doc> t_trx_aircraft_doc { get; set; }
        public virtual ICollection<t_trx_aircraft_notes> t_trx_aircraft_notes { get; set; }
    }
}
