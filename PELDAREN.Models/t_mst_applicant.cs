/*
 * Holds one applicant's record: identity, physical description, location codes, contact details, a
 * photo and audit stamps. Most values are plain strings or nullable numbers and dates, so any
 * field can be left unset. Related rows hang off the applicant either as collections (logs,
 * documents, mutations, licenses) or as single references to lookup, job, location and
 * organization records.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_mst_applicant
    {

        /// <summary>
        /// The constructor fills every collection with an empty HashSet, so callers can add or
        /// enumerate related rows without a null check; the single-record references below are not
        /// set here and stay null until assigned.
        /// </summary>
        public t_mst_applicant()
        {
            this.t_log_mst_applicant = new HashSet<t_log_mst_applicant>();
            this.t_mst_applicant_doc = new HashSet<t_mst_applicant_doc>();
            this.t_mst_applicant_mutation = new HashSet<t_mst_applicant_mutation>();
            this.t_trx_applicant_mutation = new HashSet<t_trx_applicant_mutation>();
            this.t_trx_license = new HashSet<t_trx_license>();
        }
    
        public string id_applicant { get; set; }
        public string id_org_type { get; set; }
        public string id_org { get; set; }
        public string fullname { get; set; }
        public string applicant_nik { get; set; }
        public string emp_no { get; set; }
        public string id_job { get; set; }
        public string id_identity_type { get; set; }
        public string identity_number { get; set; }
        public string place_of_birth { get; set; }
        /// <summary>
        /// Nullable, so a missing birth date is null rather than DateTime.MinValue; any age
        /// calculation has to handle that case.
        /// </summary>
        public Nullable<System.DateTime> birth_date { get; set; }
        public string id_gender { get; set; }
        public string id_hair_color { get; set; }
        public string id_eyes_color { get; set; }
        /// <summary>
        /// Height and weight are whole numbers with no unit kept in this class; null means not
        /// given.
        /// </summary>
        public Nullable<int> height { get; set; }
        public Nullable<int> weight { get; set; }
        public string id_nationality { get; set; }
        public string id_state { get; set; }
        public string id_district { get; set; }
        public string id_subdist { get; set; }
        public string id_village { get; set; }
        public string address { get; set; }
        public string address_rt { get; set; }
        public string address_rw { get; set; }
        public string pos_code { get; set; }
        public string phone_number { get; set; }
        public string npwp_number { get; set; }
        public string email_address { get; set; }
        public string radio_telephone_number { get; set; }
        /// <summary>
        /// The photo is kept inline as raw bytes, so loading an applicant carries the whole image
        /// with it.
        /// </summary>
        public byte[] photo_file { get; set; }
        public Nullable<bool> is_active { get; set; }
        /// <summary>
        /// Two sets of audit fields exist, created_by/created_date here and
        /// id_user_created/dt_created_utc further down; nothing in this class keeps them in step,
        /// so set whichever pair the calling code reads.
        /// </summary>
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; } 
        public string email { get; set; }
        public string name { get; set; }
        public Nullable<int> is_email_verified { get; set; }
        public string id_user_created { get; set; }
        public Nullable<System.DateTime> dt_created_utc { get; set; }
        public string id_user_modified { get; set; }
        public Nullable<System.DateTime> dt_modified_utc { get; set; }
        public string radio_phone_number { get; set; }
        /// <summary>
        /// Declared virtual, so a derived type can override how related rows are fetched.
        /// </summary>
        public virtual ICollection<t_log_mst_applicant> t_log_mst_applicant { get; set; }
        public virtual ICollection<t_mst_applicant_doc> t_mst_applicant_doc { get; set; }
        /// <summary>
        /// Five separate t_mst_lookup references sit on this class, told apart only by their
        /// numeric suffix.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual ICollection<t_mst_applicant_mutation> t_mst_applicant_mutation { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_job t_mst_job { get; set; }
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual t_mst_loc_district t_mst_loc_district { get; set; }
        public virtual t_mst_loc_state t_mst_loc_state { get; set; }
        public virtual t_mst_loc_subdistrict t_mst_loc_subdistrict { get; set; }
        public virtual t_mst_loc_village t_mst_loc_village { get; set; }
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual t_mst_lookup t_mst_lookup2 { get; set; }
        public virtual t_mst_lookup t_mst_lookup3 { get; set; }
        public virtual t_mst_lookup t_mst_lookup4 { get; set; }
        public virtual ICollection<t_trx_applicant_mutation> t_trx_applicant_mutation { get; set; }
        public virtual ICollection<t_trx_license> t_trx_license { get; set; }
    }
}
