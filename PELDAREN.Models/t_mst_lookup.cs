/*
 * Holds one lookup entry along with one collection per kind of record that refers back to it. The
 * entry itself is a string id, a group, an abbreviation and a value, plus an optional active flag
 * and created/updated audit stamps. No logic runs here: the constructor only gives each collection
 * an empty HashSet, and every other member is an auto-property with a public getter and setter.
 * Several collections share an element type and differ only by a numeric suffix, so the property a
 * caller picks is the only thing that tells those references apart.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Has no base class or interfaces and keeps no private state. Every member is public, so any
    /// code holding an instance can change any field or replace any collection.
    /// </summary>
    public class t_mst_lookup
    {
        /// <summary>
        /// Gives each of the 85 collection properties its own new, empty HashSet, so a fresh
        /// instance can be enumerated or added to at once without null checks. For example, new
        /// t_mst_lookup().t_mst_user.Count is 0 rather than throwing. This holds only until a
        /// caller assigns a property, because each setter accepts any ICollection, null included.
        /// </summary>
        public t_mst_lookup()
        {
            // Each line is independent, so their order has no effect. What matters is that every
            // collection property below has exactly one matching line here. A property added
            // without one starts as null, and the first Add on it throws NullReferenceException.
            this.t_log_mst_applicant = new HashSet<t_log_mst_applicant>();
            this.t_log_mst_user = new HashSet<t_log_mst_user>();
            this.t_log_registration = new HashSet<t_log_registration>();
            this.t_log_wf_activity = new HashSet<t_log_wf_activity>();
            // Same element type as the line above but a separate set. A t_log_wf_activity added to
            // t_log_wf_activity does not show up in t_log_wf_activity1, and one record can sit in
            // both.
            this.t_log_wf_activity1 = new HashSet<t_log_wf_activity>();
            // Five sets of t_mst_applicant are created one after another: the plain name and
            // suffixes 1 to 4. Each is its own HashSet, so code must add to and read from the one
            // it means, since nothing here links or merges them.
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_applicant1 = new HashSet<t_mst_applicant>();
            this.t_mst_applicant2 = new HashSet<t_mst_applicant>();
            this.t_mst_applicant3 = new HashSet<t_mst_applicant>();
            this.t_mst_applicant4 = new HashSet<t_mst_applicant>();
            this.t_mst_applicant_doc = new HashSet<t_mst_applicant_doc>();
            this.t_mst_lic_aircraft_category_rating = new HashSet<t_mst_lic_aircraft_category_rating>();
            this.t_mst_lic_exam_basic_certificate = new HashSet<t_mst_lic_exam_basic_certificate>();
            this.t_mst_lic_exam_basic_training = new HashSet<t_mst_lic_exam_basic_training>();
            this.t_mst_lic_validation = new HashSet<t_mst_lic_validation>();
            this.t_mst_license = new HashSet<t_mst_license>();
            this.t_mst_license1 = new HashSet<t_mst_license>();
            this.t_mst_license2 = new HashSet<t_mst_license>();
            this.t_mst_license3 = new HashSet<t_mst_license>();
            this.t_mst_mapping_activity_wf = new HashSet<t_mst_mapping_activity_wf>();
            this.t_mst_mapping_aircraft_approval = new HashSet<t_mst_mapping_aircraft_approval>();
            this.t_mst_mapping_basic_sertificate = new HashSet<t_mst_mapping_basic_sertificate>();
            this.t_mst_mapping_basic_sertificate1 = new HashSet<t_mst_mapping_basic_sertificate>();
            this.t_mst_mapping_org_approval = new HashSet<t_mst_mapping_org_approval>();
            this.t_mst_mapping_org_approval1 = new HashSet<t_mst_mapping_org_approval>();
            this.t_mst_mapping_org_type_job = new HashSet<t_mst_mapping_org_type_job>();
            this.t_mst_mapping_req_license_type = new HashSet<t_mst_mapping_req_license_type>();
            this.t_mst_mapping_req_license_type1 = new HashSet<t_mst_mapping_req_license_type>();
            this.t_mst_mapping_req_license_type2 = new HashSet<t_mst_mapping_req_license_type>();
            this.t_mst_mapping_req_license_type3 = new HashSet<t_mst_mapping_req_license_type>();
            this.t_mst_mapping_role_wf = new HashSet<t_mst_mapping_role_wf>();
            this.t_mst_mapping_role_wf1 = new HashSet<t_mst_mapping_role_wf>();
            this.t_mst_mapping_skill_less_time = new HashSet<t_mst_mapping_skill_less_time>();
            this.t_mst_mapping_skill_less_time1 = new HashSet<t_mst_mapping_skill_less_time>();
            this.t_mst_mapping_sop_document = new HashSet<t_mst_mapping_sop_document>();
            this.t_mst_mapping_sop_document1 = new HashSet<t_mst_mapping_sop_document>();
            this.t_mst_mapping_sop_medical_class = new HashSet<t_mst_mapping_sop_medical_class>();
            this.t_mst_mapping_sop_medical_class1 = new HashSet<t_mst_mapping_sop_medical_class>();
            this.t_mst_mapping_sop_subject = new HashSet<t_mst_mapping_sop_subject>();
            this.t_mst_mapping_sop_subject1 = new HashSet<t_mst_mapping_sop_subject>();
            this.t_mst_mapping_sop_wf = new HashSet<t_mst_mapping_sop_wf>();
            this.t_mst_menu = new HashSet<t_mst_menu>();
            this.t_mst_organization_certificate = new HashSet<t_mst_organization_certificate>();
            this.t_mst_organization_doc = new HashSet<t_mst_organization_doc>();
            this.t_mst_organization = new HashSet<t_mst_organization>();
            this.t_mst_uploaded_document = new HashSet<t_mst_uploaded_document>();
            this.t_mst_user_doc = new HashSet<t_mst_user_doc>();
            this.t_mst_user = new HashSet<t_mst_user>();
            this.t_mst_user1 = new HashSet<t_mst_user>();
            this.t_trx_registration_doc = new HashSet<t_trx_registration_doc>();
            this.t_trx_registration = new HashSet<t_trx_registration>();
            this.t_trx_aircraft_doc_other = new HashSet<t_trx_aircraft_doc_other>();
            this.t_trx_aircraft = new HashSet<t_trx_aircraft>();
            this.t_trx_aircraft1 = new HashSet<t_trx_aircraft>();
            this.t_trx_aircraft2 = new HashSet<t_trx_aircraft>();
            this.t_trx_applicant_mutation = new HashSet<t_trx_applicant_mutation>();
            this.t_trx_lic_aircraft_category_rating = new HashSet<t_trx_lic_aircraft_category_rating>();
            this.t_trx_lic_exam_basic_certificate = new HashSet<t_trx_lic_exam_basic_certificate>();
            this.t_trx_lic_exam_basic_training = new HashSet<t_trx_lic_exam_basic_training>();
            this.t_trx_lic_ppc = new HashSet<t_trx_lic_ppc>();
            this.t_trx_lic_validation = new HashSet<t_trx_lic_validation>();
            this.t_trx_lic_validation1 = new HashSet<t_trx_lic_validation>();
            this.t_trx_lic_written_exam_result = new HashSet<t_trx_lic_written_exam_result>();
            this.t_trx_license = new HashSet<t_trx_license>();
            this.t_trx_license1 = new HashSet<t_trx_license>();
            this.t_trx_license2 = new HashSet<t_trx_license>();
            this.t_trx_license3 = new HashSet<t_trx_license>();
            this.t_trx_organization_cer_team = new HashSet<t_trx_organization_cer_team>();
            this.t_trx_organization_airline_type = new HashSet<t_trx_organization_airline_type>();
            this.t_trx_organization_app_letter = new HashSet<t_trx_organization_app_letter>();
            this.t_trx_organization_approval = new HashSet<t_trx_organization_approval>();
            this.t_trx_organization_demontration_job = new HashSet<t_trx_organization_demontration_job>();
            this.t_trx_organization_demontration_job1 = new HashSet<t_trx_organization_demontration_job>();
            this.t_trx_organization_doc_certification = new HashSet<t_trx_organization_doc_certification>();
            this.t_trx_organization_doc_certification1 = new HashSet<t_trx_organization_doc_certification>();
            this.t_trx_organization_doc = new HashSet<t_trx_organization_doc>();
            this.t_trx_organization = new HashSet<t_trx_organization>();
            this.t_trx_organization1 = new HashSet<t_trx_organization>();
            this.t_trx_organization2 = new HashSet<t_trx_organization>();
            this.t_trx_organization_initial_cer = new HashSet<t_trx_organization_initial_cer>();
            this.t_trx_organization_management = new HashSet<t_trx_organization_management>();
            this.t_trx_organization_management1 = new HashSet<t_trx_organization_management>();
            // Set up apart from its siblings t_trx_organization, t_trx_organization1 and
            // t_trx_organization2 above, yet initialized all the same. So the fourth
            // t_trx_organization collection is never null on a new instance.
            this.t_trx_organization3 = new HashSet<t_trx_organization>();
            this.t_trx_uploaded_document = new HashSet<t_trx_uploaded_document>();
            // Last of the sets, placed after the t_trx_ group though its name starts with t_mst_.
            // Its position changes nothing; it still gets its own empty HashSet.
            this.t_mst_lic_written_exam_result = new HashSet<t_mst_lic_written_exam_result>();
        }
    
        /// <summary>
        /// Kept as a plain string, so any text or null is accepted. This class checks neither
        /// format nor uniqueness.
        /// </summary>
        public string id_lookup { get; set; }
        /// <summary>
        /// lookup_group, lookup_abbr and lookup_value are three independent strings, and no link
        /// between them is enforced here. One can be set or changed without the others, and each
        /// may be null.
        /// </summary>
        public string lookup_group { get; set; }
        public string lookup_abbr { get; set; }
        public string lookup_value { get; set; }
        /// <summary>
        /// Three-state flag: true, false or null. A test such as is_active == true counts null as
        /// not active, while is_active != false counts null as active, so every reader must pick
        /// one treatment and apply it alike. Reading is_active.Value throws
        /// InvalidOperationException when the flag is null.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        /// <summary>
        /// The audit stamps are plain properties that nothing in this class fills. created_by and
        /// updated_by are free strings and both dates may be null, so a new instance carries none
        /// of them until a caller sets them.
        /// </summary>
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        /// <summary>
        /// updated_date is not compared with created_date here. An update time earlier than the
        /// creation time, or either stamp without the other, is not rejected.
        /// </summary>
        public Nullable<System.DateTime> updated_date { get; set; }
    
        /// <summary>
        /// The collection properties are virtual, so a subclass can override their getters and
        /// setters. They are typed as ICollection rather than HashSet, so a caller may assign a
        /// List or another collection, which then decides whether duplicates are allowed. While the
        /// constructor's HashSet is in place, adding an element that compares equal to one already
        /// held leaves the set unchanged.
        /// </summary>
        public virtual ICollection<t_log_mst_applicant> t_log_mst_applicant { get; set; }
        public virtual ICollection<t_log_mst_user> t_log_mst_user { get; set; }
        public virtual ICollection<t_log_registration> t_log_registration { get; set; }
        public virtual ICollection<t_log_wf_activity> t_log_wf_activity { get; set; }
        public virtual ICollection<t_log_wf_activity> t_log_wf_activity1 { get; set; }
        /// <summary>
        /// t_mst_applicant through t_mst_applicant4 share one element type. The property used is
        /// the only thing that decides which of them a record belongs in, so the same applicant can
        /// appear in more than one at once.
        /// </summary>
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual ICollection<t_mst_applicant> t_mst_applicant1 { get; set; }
        public virtual ICollection<t_mst_applicant> t_mst_applicant2 { get; set; }
        public virtual ICollection<t_mst_applicant> t_mst_applicant3 { get; set; }
        public virtual ICollection<t_mst_applicant> t_mst_applicant4 { get; set; }
        public virtual ICollection<t_mst_applicant_doc> t_mst_applicant_doc { get; set; }
        public virtual ICollection<t_mst_lic_aircraft_category_rating> t_mst_lic_aircraft_category_rating { get; set; }
        public virtual ICollection<t_mst_lic_exam_basic_certificate> t_mst_lic_exam_basic_certificate { get; set; }
        public virtual ICollection<t_mst_lic_exam_basic_training> t_mst_lic_exam_basic_training { get; set; }
        public virtual ICollection<t_mst_lic_validation> t_mst_lic_validation { get; set; }
        /// <summary>
        /// Same pattern as the applicant sets: four t_mst_license collections kept apart by suffix
        /// only, each starting empty from the constructor.
        /// </summary>
        public virtual ICollection<t_mst_license> t_mst_license { get; set; }
        public virtual ICollection<t_mst_license> t_mst_license1 { get; set; }
        public virtual ICollection<t_mst_license> t_mst_license2 { get; set; }
        public virtual ICollection<t_mst_license> t_mst_license3 { get; set; }
        public virtual ICollection<t_mst_mapping_activity_wf> t_mst_mapping_activity_wf { get; set; }
        public virtual ICollection<t_mst_mapping_aircraft_approval> t_mst_mapping_aircraft_approval { get; set; }
        public virtual ICollection<t_mst_mapping_basic_sertificate> t_mst_mapping_basic_sertificate { get; set; }
        public virtual ICollection<t_mst_mapping_basic_sertificate> t_mst_mapping_basic_sertificate1 { get; set; }
        public virtual ICollection<t_mst_mapping_org_approval> t_mst_mapping_org_approval { get; set; }
        public virtual ICollection<t_mst_mapping_org_approval> t_mst_mapping_org_approval1 { get; set; }
        public virtual ICollection<t_mst_mapping_org_type_job> t_mst_mapping_org_type_job { get; set; }
        /// <summary>
        /// Four t_mst_mapping_req_license_type sets: the plain one plus suffixes 1 to 3. As with
        /// the other numbered groups, a record added to one is not seen through the others.
        /// </summary>
        public virtual ICollection<t_mst_mapping_req_license_type> t_mst_mapping_req_license_type { get; set; }
        public virtual ICollection<t_mst_mapping_req_license_type> t_mst_mapping_req_license_type1 { get; set; }
        public virtual ICollection<t_mst_mapping_req_license_type> t_mst_mapping_req_license_type2 { get; set; }
        public virtual ICollection<t_mst_mapping_req_license_type> t_mst_mapping_req_license_type3 { get; set; }
        public virtual ICollection<t_mst_mapping_role_wf> t_mst_mapping_role_wf { get; set; }
        public virtual ICollection<t_mst_mapping_role_wf> t_mst_mapping_role_wf1 { get; set; }
        public virtual ICollection<t_mst_mapping_skill_less_time> t_mst_mapping_skill_less_time { get; set; }
        public virtual ICollection<t_mst_mapping_skill_less_time> t_mst_mapping_skill_less_time1 { get; set; }
        public virtual ICollection<t_mst_mapping_sop_document> t_mst_mapping_sop_document { get; set; }
        public virtual ICollection<t_mst_mapping_sop_document> t_mst_mapping_sop_document1 { get; set; }
        public virtual ICollection<t_mst_mapping_sop_medical_class> t_mst_mapping_sop_medical_class { get; set; }
        public virtual ICollection<t_mst_mapping_sop_medical_class> t_mst_mapping_sop_medical_class1 { get; set; }
        public virtual ICollection<t_mst_mapping_sop_subject> t_mst_mapping_sop_subject { get; set; }
        public virtual ICollection<t_mst_mapping_sop_subject> t_mst_mapping_sop_subject1 { get; set; }
        public virtual ICollection<t_mst_mapping_sop_wf> t_mst_mapping_sop_wf { get; set; }
        /// <summary>
        /// Like every collection here, this starts empty rather than null, so a foreach over it on
        /// a new lookup runs zero times instead of throwing.
        /// </summary>
        public virtual ICollection<t_mst_menu> t_mst_menu { get; set; }
        public virtual ICollection<t_mst_organization_certificate> t_mst_organization_certificate { get; set; }
        public virtual ICollection<t_mst_organization_doc> t_mst_organization_doc { get; set; }
        public virtual ICollection<t_mst_organization> t_mst_organization { get; set; }
        public virtual ICollection<t_mst_uploaded_document> t_mst_uploaded_document { get; set; }
        public virtual ICollection<t_mst_user_doc> t_mst_user_doc { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user1 { get; set; }
        public virtual ICollection<t_trx_registration_doc> t_trx_registration_doc { get; set; }
        public virtual ICollection<t_trx_registration> t_trx_registration { get; set; }
        public virtual ICollection<t_trx_aircraft_doc_other> t_trx_aircraft_doc_other { get; set; }
        /// <summary>
        /// Three t_trx_aircraft sets are kept apart by suffix. To count aircraft for this lookup, a
        /// caller must choose one set or combine them, since no property here merges them. An
        /// aircraft held in two of the sets is counted twice by a plain sum of their Counts, for
        /// example 2 + 1 + 0 = 3 for only two distinct aircraft.
        /// </summary>
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft { get; set; }
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft1 { get; set; }
        public virtual ICollection<t_trx_aircraft> t_trx_aircraft2 { get; set; }
        public virtual ICollection<t_trx_applicant_mutation> t_trx_applicant_mutation { get; set; }
        public virtual ICollection<t_trx_lic_aircraft_category_rating> t_trx_lic_aircraft_category_rating { get; set; }
        public virtual ICollection<t_trx_lic_exam_basic_certificate> t_trx_lic_exam_basic_certificate { get; set; }
        public virtual ICollection<t_trx_lic_exam_basic_training> t_trx_lic_exam_basic_training { get; set; }
        public virtual ICollection<t_trx_lic_ppc> t_trx_lic_ppc { get; set; }
        public virtual ICollection<t_trx_lic_validation> t_trx_lic_validation { get; set; }
        public virtual ICollection<t_trx_lic_validation> t_trx_lic_validation1 { get; set; }
        public virtual ICollection<t_trx_lic_written_exam_result> t_trx_lic_written_exam_result { get; set; }
        public virtual ICollection<t_trx_license> t_trx_license { get; set; }
        public virtual ICollection<t_trx_license> t_trx_license1 { get; set; }
        public virtual ICollection<t_trx_license> t_trx_license2 { get; set; }
        public virtual ICollection<t_trx_license> t_trx_license3 { get; set; }
        public virtual ICollection<t_trx_organization_cer_team> t_trx_organization_cer_team { get; set; }
        public virtual ICollection<t_trx_organization_airline_type> t_trx_organization_airline_type { get; set; }
        public virtual ICollection<t_trx_organization_app_letter> t_trx_organization_app_letter { get; set; }
        public virtual ICollection<t_trx_organization_approval> t_trx_organization_approval { get; set; }
        public virtual ICollection<t_trx_organization_demontration_job> t_trx_organization_demontration_job { get; set; }
        public virtual ICollection<t_trx_organization_demontration_job> t_trx_organization_demontration_job1 { get; set; }
        public virtual ICollection<t_trx_organization_doc_certification> t_trx_organization_doc_certification { get; set; }
        public virtual ICollection<t_trx_organization_doc_certification> t_trx_organization_doc_certification1 { get; set; }
        public virtual ICollection<t_trx_organization_doc> t_trx_organization_doc { get; set; }
        /// <summary>
        /// t_trx_organization, t_trx_organization1 and t_trx_organization2 are declared together
        /// here, while t_trx_organization3 sits further down. All four hold the same type and are
        /// independent sets.
        /// </summary>
        public virtual ICollection<t_trx_organization> t_trx_organization { get; set; }
        public virtual ICollection<t_trx_organization> t_trx_organization1 { get; set; }
        public virtual ICollection<t_trx_organization> t_trx_organization2 { get; set; }
        public virtual ICollection<t_trx_organization_initial_cer> t_trx_organization_initial_cer { get; set; }
        public virtual ICollection<t_trx_organization_management> t_trx_organization_management { get; set; }
        public virtual ICollection<t_trx_organization_management> t_trx_organization_management1 { get; set; }
        /// <summary>
        /// Fourth t_trx_organization collection, declared after t_trx_organization_management1
        /// rather than beside the other three. Where it appears in the class does not affect how it
        /// behaves.
        /// </summary>
        public virtual ICollection<t_trx_organization> t_trx_organization3 { get; set; }
        public virtual ICollection<t_trx_uploaded_document> t_trx_uploaded_document { get; set; }
        /// <summary>
        /// Last collection property, matched by the constructor's final line. Any collection added
        /// after it also needs its own initializer there to start non-null.
        /// </summary>
        public virtual ICollection<t_mst_lic_written_exam_result> t_mst_lic_written_exam_result { get; set; }
    }
}
