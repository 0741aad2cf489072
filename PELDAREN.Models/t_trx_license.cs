/*
 * Holds one license record as plain properties: string keys linking it to an applicant, license
 * category and type, workflow status and other rows, plus optional counts, flags, dates and audit
 * fields. Child records such as ratings, exams, certificates, uploads, invoices, notes and
 * workflow logs hang off it as collections, while single related records are exposed as reference
 * properties. The class is partial, so other declarations of t_trx_license in the same namespace
 * can add members without editing this one.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_license
    {
        /// <summary>
        /// Starts every collection property as an empty HashSet, so a new instance can take
        /// children straight away without null checks; a HashSet keeps each element once by the
        /// element type's equality, so adding the same child object twice leaves one entry.
        /// </summary>
        public t_trx_license()
        {
            // Reference properties such as t_mst_applicant and the t_mst_lookup ones are not set
            // here and stay null until assigned.
            this.t_log_sla = new HashSet<t_log_sla>();
            this.t_log_wf_activity = new HashSet<t_log_wf_activity>();
            this.t_mst_license = new HashSet<t_mst_license>();
            this.t_trx_group_exam_dtl = new HashSet<t_trx_group_exam_dtl>();
            this.t_trx_lic_aircraft_category_rating = new HashSet<t_trx_lic_aircraft_category_rating>();
            this.t_trx_lic_aircraft_type_rating = new HashSet<t_trx_lic_aircraft_type_rating>();
            this.t_trx_lic_aviation_security = new HashSet<t_trx_lic_aviation_security>();
            this.t_trx_lic_competency_check = new HashSet<t_trx_lic_competency_check>();
            this.t_trx_lic_crew_emergency_training = new HashSet<t_trx_lic_crew_emergency_training>();
            this.t_trx_lic_crew_resource_management = new HashSet<t_trx_lic_crew_resource_management>();
            this.t_trx_lic_dangerous_goods = new HashSet<t_trx_lic_dangerous_goods>();
            this.t_trx_lic_dispatch_resource_management = new HashSet<t_trx_lic_dispatch_resource_management>();
            this.t_trx_lic_exam_basic_certificate = new HashSet<t_trx_lic_exam_basic_certificate>();
            this.t_trx_lic_exam_basic_training = new HashSet<t_trx_lic_exam_basic_training>();
            this.t_trx_lic_familiarization_flight = new HashSet<t_trx_lic_familiarization_flight>();
            this.t_trx_lic_flight_instructor = new HashSet<t_trx_lic_flight_instructor>();
            this.t_trx_lic_instrument_rating = new HashSet<t_trx_lic_instrument_rating>();
            this.t_trx_lic_medical_certificate = new HashSet<t_trx_lic_medical_certificate>();
            this.t_trx_lic_ppc = new HashSet<t_trx_lic_ppc>();
            this.t_trx_lic_recurrent_type_of_aircraft = new HashSet<t_trx_lic_recurrent_type_of_aircraft>();
            this.t_trx_lic_tac = new HashSet<t_trx_lic_tac>();
            this.t_trx_lic_toefl_certificate = new HashSet<t_trx_lic_toefl_certificate>();
            this.t_trx_lic_validation = new HashSet<t_trx_lic_validation>();
            this.t_trx_lic_written_exam = new HashSet<t_trx_lic_written_exam>();
            this.t_trx_lic_written_exam_result = new HashSet<t_trx_lic_written_exam_result>();
            this.t_trx_license_invoice_dtl = new HashSet<t_trx_license_invoice_dtl>();
            this.t_trx_license_notes = new HashSet<t_trx_license_notes>();
            this.t_trx_license_upload = new HashSet<t_trx_license_upload>();
            this.t_trx_uploaded_document = new HashSet<t_trx_uploaded_document>();
            this.t_trx_lic_technical_note = new HashSet<t_trx_lic_technical_note>();
            // Each collection declared below gets its own set in this constructor; a collection
            // property added without a matching line here would start out null.
            this.t_trx_lic_epc = new HashSet<t_trx_lic_epc>();
        }
    
        /// <summary>
        /// The primary identifier is a string, not a number; the id_* strings below hold keys of
        /// related rows, and nothing in this class checks that they agree with the navigation
        /// properties.
        /// </summary>
        public string id_trx_license { get; set; }
        public string id_license_category { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_applicant { get; set; }
        public string radio_phone_no { get; set; }
        /// <summary>
        /// Nullable, so an unknown total stays distinct from zero hours; use HasValue or
        /// GetValueOrDefault before doing arithmetic on it.
        /// </summary>
        public Nullable<int> total_flying_hours { get; set; }
        public string aircraft_category_rating { get; set; }
        public string aircraft_type_rating { get; set; }
        public string license_no { get; set; }
        public string remarks_references { get; set; }
        public string endorsement_limitation { get; set; }
        public string notes { get; set; }
        public string delivery_code { get; set; }
        public string id_card_accepted { get; set; }
        public string accepted_by { get; set; }
        public string id_wf_status { get; set; }
        /// <summary>
        /// Has three states, true, false and null; a test such as is_draft == true treats null like
        /// false, while is_draft.Value throws when the value is null.
        /// </summary>
        public Nullable<bool> is_draft { get; set; }
        public string reg_no { get; set; }
        /// <summary>
        /// Issue and expiry dates are both nullable, so a record can exist before a license is
        /// issued; nothing here enforces that lic_issued_date comes before lic_expired_date.
        /// </summary>
        public Nullable<System.DateTime> lic_issued_date { get; set; }
        public Nullable<bool> is_active { get; set; }
        /// <summary>
        /// Audit fields; the class never fills them itself, so the code that creates or updates a
        /// record must set them.
        /// </summary>
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public Nullable<System.DateTime> lic_expired_date { get; set; }
    
        /// <summary>
        /// Virtual, so a runtime subclass can override these getters, for example to load related
        /// rows on first access.
        /// </summary>
        public virtual ICollection<t_log_sla> t_log_sla { get; set; }
        public virtual ICollection<t_log_wf_activity> t_log_wf_activity { get; set; }
        /// <summary>
        /// A single applicant reference, held alongside the id_applicant key.
        /// </summary>
        public virtual t_mst_applicant t_mst_applicant { get; set; }
        public virtual ICollection<t_mst_license> t_mst_license { get; set; }
        /// <summary>
        /// Four separate references to the same lookup type, one per relationship; nothing in this
        /// class ties a numeric suffix to a particular id_* column.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_lookup t_mst_lookup2 { get; set; }
        public virtual t_mst_lookup t_mst_lookup3 { get; set; }
        public virtual ICollection<t_trx_group_exam_dtl> t_trx_group_exam_dtl { get; set; }
        public virtual ICollection<t_trx_lic_aircraft_category_rating> t_trx_lic_aircraft_category_rating { get; set; }
        public virtual ICollection<t_trx_lic_aircraft_type_rating> t_trx_lic_aircraft_type_rating { get; set; }
        public virtual ICollection<t_trx_lic_aviation_security> t_trx_lic_aviation_security { get; set; }
        public virtual ICollection<t_trx_lic_competency_check> t_trx_lic_competency_check { get; set; }
        public virtual ICollection<t_trx_lic_crew_emergency_training> t_trx_lic_crew_emergency_training { get; set; }
        public virtual ICollection<t_trx_lic_crew_resource_management> t_trx_lic_crew_resource_management { get; set; }
        public virtual ICollection<t_trx_lic_dangerous_goods> t_trx_lic_dangerous_goods { get; set; }
        public virtual ICollection<t_trx_lic_dispatch_resource_management> t_trx_lic_dispatch_resource_management { get; set; }
        public virtual ICollection<t_trx_lic_exam_basic_certificate> t_trx_lic_exam_basic_certificate { get; set; }
        public virtual ICollection<t_trx_lic_exam_basic_training> t_trx_lic_exam_basic_training { get; set; }
        public virtual ICollection<t_trx_lic_familiarization_flight> t_trx_lic_familiarization_flight { get; set; }
        public virtual ICollection<t_trx_lic_flight_instructor> t_trx_lic_flight_instructor { get; set; }
        public virtual ICollection<t_trx_lic_instrument_rating> t_trx_lic_instrument_rating { get; set; }
        public virtual ICollection<t_trx_lic_medical_certificate> t_trx_lic_medical_certificate { get; set; }
        public virtual ICollection<t_trx_lic_ppc> t_trx_lic_ppc { get; set; }
        public virtual ICollection<t_trx_lic_recurrent_type_of_aircraft> t_trx_lic_recurrent_type_of_aircraft { get; set; }
        public virtual ICollection<t_trx_lic_tac> t_trx_lic_tac { get; set; }
        public virtual ICollection<t_trx_lic_toefl_certificate> t_trx_lic_toefl_certificate { get; set; }
        public virtual ICollection<t_trx_lic_validation> t_trx_lic_validation { get; set; }
        public virtual ICollection<t_trx_lic_written_exam> t_trx_lic_written_exam { get; set; }
        public virtual ICollection<t_trx_lic_written_exam_result> t_trx_lic_written_exam_result { get; set; }
        public virtual ICollection<t_trx_license_invoice_dtl> t_trx_license_invoice_dtl { get; set; }
        public virtual ICollection<t_trx_license_notes> t_trx_license_notes { get; set; }
        public virtual ICollection<t_trx_license_upload> t_trx_license_upload { get; set; }
        public virtual ICollection<t_trx_uploaded_document> t_trx_uploaded_document { get; set; }
        public virtual ICollection<t_trx_lic_technical_note> t_trx_lic_technical_note { get; set; }
        public virtual ICollection<t_trx_lic_epc> t_trx_lic_epc { get; set; }
    }
}
