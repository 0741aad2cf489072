/*
 * Holds one license record as properties only: string identifiers, license numbers, flying hours,
 * issue and expiry dates, total payment, an active flag and audit stamps, plus references to
 * related records. The constructor gives every collection reference an empty HashSet. The single
 * references and all scalar values start out null. The constructor is the only method, so no code
 * here reads or checks the values; callers set and read them directly.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public class t_mst_license
    {
        /// <summary>
        /// Each collection gets an empty HashSet here, so code can call Add on a new instance, or
        /// loop over it, without first checking for null. A setter can still replace a collection
        /// with null later. A HashSet ignores an Add of an item it already holds, judged by that
        /// item type's equality.
        /// </summary>
        public t_mst_license()
        {
            this.t_mst_lic_aircraft_category_rating = new HashSet<t_mst_lic_aircraft_category_rating>();
            this.t_mst_lic_aircraft_type_rating = new HashSet<t_mst_lic_aircraft_type_rating>();
            this.t_mst_lic_aviation_security = new HashSet<t_mst_lic_aviation_security>();
            this.t_mst_lic_competency_check = new HashSet<t_mst_lic_competency_check>();
            this.t_mst_lic_crew_emergency_training = new HashSet<t_mst_lic_crew_emergency_training>();
            this.t_mst_lic_crew_resource_management = new HashSet<t_mst_lic_crew_resource_management>();
            this.t_mst_lic_dangerous_goods = new HashSet<t_mst_lic_dangerous_goods>();
            this.t_mst_lic_dispatch_resource_management = new HashSet<t_mst_lic_dispatch_resource_management>();
            this.t_mst_lic_exam_basic_certificate = new HashSet<t_mst_lic_exam_basic_certificate>();
            this.t_mst_lic_exam_basic_training = new HashSet<t_mst_lic_exam_basic_training>();
            this.t_mst_lic_familiarization_flight = new HashSet<t_mst_lic_familiarization_flight>();
            this.t_mst_lic_flight_instructor = new HashSet<t_mst_lic_flight_instructor>();
            this.t_mst_lic_instrument_rating = new HashSet<t_mst_lic_instrument_rating>();
            this.t_mst_lic_medical_certificate = new HashSet<t_mst_lic_medical_certificate>();
            this.t_mst_lic_ppc = new HashSet<t_mst_lic_ppc>();
            this.t_mst_lic_recurrent_type_of_aircraft = new HashSet<t_mst_lic_recurrent_type_of_aircraft>();
            this.t_mst_lic_toefl_certificate = new HashSet<t_mst_lic_toefl_certificate>();
            this.t_mst_lic_validation = new HashSet<t_mst_lic_validation>();
            this.t_mst_license_upload = new HashSet<t_mst_license_upload>();
            this.t_mst_uploaded_document = new HashSet<t_mst_uploaded_document>();
            this.t_mst_lic_written_exam = new HashSet<t_mst_lic_written_exam>();
            this.t_mst_lic_written_exam_result = new HashSet<t_mst_lic_written_exam_result>();
        }

        /// <summary>
        /// Identifiers are plain strings that nothing here generates, trims or checks, so an
        /// instance can hold a null or empty key until a caller sets one.
        /// </summary>
        public string id_mst_license { get; set; }
        public string id_trx_license { get; set; }
        public string id_license_category { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_applicant { get; set; }
        public string aircraft_category_rating { get; set; }
        public string aircraft_type_rating { get; set; }
        public string license_no { get; set; }
        public string radio_phone_no { get; set; }
        /// <summary>
        /// Nullable keeps an unknown total as null rather than 0, and arithmetic on it stays null:
        /// for example, null + 5 yields null, not 5.
        /// </summary>
        public Nullable<int> total_flying_hours { get; set; }
        public string remarks_references { get; set; }
        public string endorsement_limitation { get; set; }
        public string notes { get; set; }
        public string id_issued_sop_type { get; set; }
        public string lic_issued_license_no { get; set; }
        /// <summary>
        /// Neither date is compared with the other here, so an expiry earlier than the issue date,
        /// or either date left null, is accepted as is.
        /// </summary>
        public Nullable<System.DateTime> lic_issued_date { get; set; }
        public Nullable<System.DateTime> lic_expired_date { get; set; }
        /// <summary>
        /// decimal keeps exact base-10 amounts, so 0.1m + 0.2m equals exactly 0.3m.
        /// </summary>
        public Nullable<decimal> lic_total_payment { get; set; }
        public string reg_no { get; set; }
        /// <summary>
        /// There are three states: true, false and null. A test written as is_active == true treats
        /// null like false, while reading is_active.Value when it is null throws
        /// InvalidOperationException.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        /// <summary>
        /// This class never fills in the audit stamps; whoever saves the record must set them.
        /// </summary>
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }

        public virtual ICollection<t_mst_lic_aircraft_category_rating> t_mst_lic_aircraft_category_rating { get; set; }
        public virtual ICollection<t_mst_lic_aircraft_type_rating> t_mst_lic_aircraft_type_rating { get; set; }
        public virtual ICollection<t_mst_lic_aviation_security> t_mst_lic_aviation_security { get; set; }
        public virtual ICollection<t_mst_lic_competency_check> t_mst_lic_competency_check { get; set; }
        public virtual ICollection<t_mst_lic_crew_emergency_training> t_mst_lic_crew_emergency_training { get; set; }
        public virtual ICollection<t_mst_lic_crew_resource_management> t_mst_lic_crew_resource_management { get; set; }
        public virtual ICollection<t_mst_lic_dangerous_goods> t_mst_lic_dangerous_goods { get; set; }
        public virtual ICollection<t_mst_lic_dispatch_resource_management> t_mst_lic_dispatch_resource_management { get; set; }
        public virtual ICollection<t_mst_lic_exam_basic_certificate> t_mst_lic_exam_basic_certificate { get; set; }
        public virtual ICollection<t_mst_lic_exam_basic_training> t_mst_lic_exam_basic_training { get; set; }
        public virtual ICollection<t_mst_lic_familiarization_flight> t_mst_lic_familiarization_flight { get; set; }
        public virtual ICollection<t_mst_lic_flight_instructor> t_mst_lic_flight_instructor { get; set; }
        public virtual ICollection<t_mst_lic_instrument_rating> t_mst_lic_instrument_rating { get; set; }
        public virtual ICollection<t_mst_lic_medical_certificate> t_mst_lic_medical_certificate { get; set; }
        public virtual ICollection<t_mst_lic_ppc> t_mst_lic_ppc { get; set; }
        public virtual ICollection<t_mst_lic_recurrent_type_of_aircraft> t_mst_lic_recurrent_type_of_aircraft { get; set; }
        public virtual ICollection<t_mst_lic_toefl_certificate> t_mst_lic_toefl_certificate { get; set; }
        public virtual ICollection<t_mst_lic_validation> t_mst_lic_validation { get; set; }
        /// <summary>
        /// Four references share the t_mst_lookup type and differ only by their suffix. Nothing in
        /// this class ties each one to a particular id_ string field, so keep them distinct when
        /// editing.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_mst_lookup t_mst_lookup2 { get; set; }
        public virtual t_mst_lookup t_mst_lookup3 { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
        public virtual ICollection<t_mst_license_upload> t_mst_license_upload { get; set; }
        public virtual ICollection<t_mst_uploaded_document> t_mst_uploaded_document { get; set; }
        public virtual ICollection<t_mst_lic_written_exam> t_mst_lic_written_exam { get; set; }
        public virtual ICollection<t_mst_lic_written_exam_result> t_mst_lic_written_exam_result { get; set; }
    }
}
