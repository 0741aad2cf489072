/*
 * Holds one user's record as an Entity Framework entity: scalar properties carry the stored
 * columns, and virtual properties link the user to locations, lookups, organization, role, login,
 * registration and six related row sets. The class has no logic beyond its constructor, so every
 * rule about which fields belong together or what values mean is left to the code that reads and
 * writes it. Several facts appear under two names, and nothing here keeps those pairs in step.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public class t_mst_user
    {
        /// <summary>
        /// Six collections start empty so new users can take related rows before saving; Entity
        /// Framework replaces them when the entity is loaded.
        /// </summary>
        public t_mst_user()
        {
            this.t_log_sla = new HashSet<t_log_sla>();
            this.t_mst_approval_group_member = new HashSet<t_mst_approval_group_member>();
            this.t_mst_user_doc = new HashSet<t_mst_user_doc>();
            this.t_trx_aircraft_approval = new HashSet<t_trx_aircraft_approval>();
            this.t_trx_organization_cer_team = new HashSet<t_trx_organization_cer_team>();
            this.t_trx_organization_approval = new HashSet<t_trx_organization_approval>();
        }
    
        /// <summary>
        /// Nothing in this class assigns id_user, so the caller must set any value it needs before
        /// the row is saved.
        /// </summary>
        public string id_user { get; set; }
        /// <summary>
        /// Nullable, so a profile can exist without a login; t_mst_user_login is then null.
        /// </summary>
        public Nullable<System.Guid> id_login { get; set; }
        public string id_reg { get; set; }
        public string id_org_type { get; set; }
        public string id_org { get; set; }
        /// <summary>
        /// Kept beside id_org, so an organization can be recorded as free text as well as by key;
        /// callers must check both.
        /// </summary>
        public string id_org_other_value { get; set; }
        public Nullable<System.Guid> id_role { get; set; }
        public string fullname { get; set; }
        /// <summary>
        /// id_gender and gender are separate columns, as are place_of_birth and birth_place,
        /// date_of_birth and birth_date, npwp_number and npwp, and email_address and email; setting
        /// one of a pair leaves the other unchanged.
        /// </summary>
        public string id_gender { get; set; }
        public string place_of_birth { get; set; }
        public Nullable<System.DateTime> date_of_birth { get; set; }
        public string id_nationality { get; set; }
        public string id_state { get; set; }
        public string id_district { get; set; }
        public string id_subdist { get; set; }
        public string id_village { get; set; }
        public string address { get; set; }
        public string address_rt { get; set; }
        public string address_rw { get; set; }
        public string pos_code { get; set; }
        public string employee_number { get; set; }
        public string npwp_number { get; set; }
        public string phone_number { get; set; }
        public string mobile_number { get; set; }
        public string fax_number { get; set; }
        public string extension_number { get; set; }
        public string email_address { get; set; }
        public string id_card_number { get; set; }
        /// <summary>
        /// These three byte arrays hold whole files on the row, so loading any user reads them all
        /// unless the query leaves them out.
        /// </summary>
        public byte[] image_user { get; set; }
        public byte[] id_card_number_file { get; set; }
        public byte[] letter_of_assignment_file { get; set; }
        /// <summary>
        /// Nullable gives three states. A test such as is_active == true treats null as inactive,
        /// while is_active != false treats it as active, so callers must pick one reading and use
        /// it everywhere.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// username, email and first_name live on the same row as the profile fields, so one entity
        /// covers both identity data and personal details.
        /// </summary>
        public string username { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        /// <summary>
        /// The class does no hashing; whoever sets hashed_password and salt must supply values
        /// already computed, and any change to one usually needs the matching change to the other.
        /// </summary>
        public string hashed_password { get; set; }
        public string salt { get; set; }
        public string id_user_created { get; set; }
        public string nrp { get; set; }
        public string birth_place { get; set; }
        public string gender { get; set; }
        public string education { get; set; }
        public string home_address { get; set; }
        public string home_telp { get; set; }
        public string home_city { get; set; }
        public string office_address { get; set; }
        public string office_telp { get; set; }
        public string rank { get; set; }
        public string position { get; set; }
        public string providers_code { get; set; }
        public string providers_name { get; set; }
        public string religion { get; set; }
        public string maritalstatus { get; set; }
        public string status { get; set; }
        public string corps_code { get; set; }
        /// <summary>
        /// The stored name is used as it stands; no logic here reads or limits it.
        /// </summary>
        public string status_ketika_annevklas { get; set; }
        public string title_depan { get; set; }
        public string title_belakang { get; set; }
        public string satker_code { get; set; }
        public string satker_name { get; set; }
        public string satker_parent_code { get; set; }
        public string satker_parent_name { get; set; }
        public string agency { get; set; }
        public string agencyCode { get; set; }
        public string home_province { get; set; }
        public string home_county { get; set; }
        public string home_dorp { get; set; }
        public string home_village { get; set; }
        public string home_zipcode { get; set; }
        public string office_province { get; set; }
        public string office_county { get; set; }
        public string office_dorp { get; set; }
        public string office_village { get; set; }
        public string office_zipcode { get; set; }
        public string npwp { get; set; }
        public string nama_bank { get; set; }
        public string no_rek_bank { get; set; }
        public Nullable<System.DateTime> birth_date { get; set; }
        /// <summary>
        /// Both dates are nullable with no check between them, so nothing here stops tgl_pensiun
        /// from being earlier than tgl_pengangkatan.
        /// </summary>
        public Nullable<System.DateTime> tgl_pengangkatan { get; set; }
        public Nullable<System.DateTime> tgl_pensiun { get; set; }
        public Nullable<bool> isDophiDho { get; set; }
        public Nullable<bool> is_external { get; set; }
        /// <summary>
        /// This is an int rather than a bool, so it can hold any integer or null, and nothing in
        /// this class restricts the range.
        /// </summary>
        public Nullable<int> is_email_verified { get; set; }
        /// <summary>
        /// This column sits beside created_date, and neither property sets the other, so a writer
        /// that fills only one leaves the other null.
        /// </summary>
        public Nullable<System.DateTime> dt_created_utc { get; set; }
    
        /// <summary>
        /// Navigation properties are virtual so Entity Framework can load them through proxies when
        /// lazy loading is on. The setters are public, so a caller can still replace a collection,
        /// or set it to null, after the constructor has run.
        /// </summary>
        public virtual ICollection<t_log_sla> t_log_sla { get; set; }
        public virtual ICollection<t_mst_approval_group_member> t_mst_approval_group_member { get; set; }
        /// <summary>
        /// Single references start as null. With lazy loading off, they stay null until the query
        /// includes them or code assigns them, even when the matching key property holds a value.
        /// </summary>
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual t_mst_loc_district t_mst_loc_district { get; set; }
        public virtual t_mst_loc_state t_mst_loc_state { get; set; }
        public virtual t_mst_loc_subdistrict t_mst_loc_subdistrict { get; set; }
        public virtual t_mst_loc_village t_mst_loc_village { get; set; }
        /// <summary>
        /// Two navigations to t_mst_lookup; which key each one follows is set in the mapping, not
        /// by the property names.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual t_mst_role t_mst_role { get; set; }
        public virtual ICollection<t_mst_user_doc> t_mst_user_doc { get; set; }
        public virtual t_mst_user_login t_mst_user_login { get; set; }
        /// <summary>
        /// Like the other single references, this stays null unless it is loaded or assigned, so
        /// code that follows it must handle null.
        /// </summary>
        public virtual t_trx_registration t_trx_registration { get; set; }
        public virtual ICollection<t_trx_aircraft_approval> t_trx_aircraft_approval { get; set; }
        public virtual ICollection<t_trx_organization_cer_team> t_trx_organization_cer_team { get; set; }
        public virtual ICollection<t_trx_organization_approval> t_trx_organization_approval { get; set; }
    }
}
