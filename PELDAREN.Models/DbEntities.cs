/*
 * Gives the rest of the program one Entity Framework 6 entry point to its database: a DbContext
 * whose DbSet properties expose the mapped tables for LINQ queries and SaveChanges, and whose
 * methods run stored procedures through the model's function imports. The context takes its
 * connection string from the configuration entry named DbEntities, and OnModelCreating throws so
 * that the model can come only from that entry's mapping and never from class conventions. Each
 * procedure wrapper builds one ObjectParameter per argument, turning a null string or an empty
 * Nullable into a typed parameter with no value. It then hands the parameters to
 * ObjectContext.ExecuteFunction on the same connection the DbSets use. A wrapper returns either an
 * int row count from a non-query call or an ObjectResult that streams rows once. Procedure calls
 * bypass change tracking, so pending entity edits need SaveChanges before any procedure that must
 * see them.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    /// <summary>
    /// One instance is one unit of work, holding its own change tracker, cached entities and
    /// connection. DbContext is not thread-safe, so each request or job should create its own
    /// instance and dispose it afterwards to release the connection and any open result readers.
    /// </summary>
    public class DbEntities : DbContext
    {
        /// <summary>
        /// The name= form makes EF look up only the DbEntities entry in the application
        /// configuration, and it throws if the entry is missing instead of inventing a database by
        /// convention. That entry must be an EntityClient connection string carrying mapping
        /// metadata; without the metadata, EF falls back to Code First and OnModelCreating below
        /// throws.
        /// </summary>
        public DbEntities()
            : base("name=DbEntities")
        {
        }
    
        /// <summary>
        /// EF calls this only when it has to build the model itself by Code First conventions. With
        /// a connection string that carries mapping metadata, EF loads the model from that metadata
        /// and never calls this method.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Failing here stops the context from quietly running against a model guessed from the
            // entity classes. Such a model could disagree with the mapped tables and would lack
            // the function imports that the procedure wrappers below depend on.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each DbSet is a queryable view of one mapped entity set. A query runs only when it is
        /// enumerated, and Add or Remove reaches the database only on SaveChanges. DbContext
        /// assigns these properties when it is constructed. They are virtual, so a derived context
        /// or test double can replace them.
        /// </summary>
        public virtual DbSet<t_log_mst_applicant> t_log_mst_applicant { get; set; }
        public virtual DbSet<t_log_mst_user> t_log_mst_user { get; set; }
        public virtual DbSet<t_log_registration> t_log_registration { get; set; }
        public virtual DbSet<t_log_sla> t_log_sla { get; set; }
        public virtual DbSet<t_log_wf_activity> t_log_wf_activity { get; set; }
        public virtual DbSet<t_mst_aircraft_type> t_mst_aircraft_type { get; set; }
        public virtual DbSet<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual DbSet<t_mst_applicant_doc> t_mst_applicant_doc { get; set; }
        public virtual DbSet<t_mst_applicant_mutation> t_mst_applicant_mutation { get; set; }
        public virtual DbSet<t_mst_approval_group> t_mst_approval_group { get; set; }
        public virtual DbSet<t_mst_approval_group_member> t_mst_approval_group_member { get; set; }
        public virtual DbSet<t_mst_email_template> t_mst_email_template { get; set; }
        public virtual DbSet<t_mst_hl_license_category> t_mst_hl_license_category { get; set; }
        public virtual DbSet<t_mst_hl_license_type> t_mst_hl_license_type { get; set; }
        public virtual DbSet<t_mst_hl_sop_type> t_mst_hl_sop_type { get; set; }
        public virtual DbSet<t_mst_job> t_mst_job { get; set; }
        public virtual DbSet<t_mst_job_access> t_mst_job_access { get; set; }
        public virtual DbSet<t_mst_lic_aircraft_category_rating> t_mst_lic_aircraft_category_rating { get; set; }
        public virtual DbSet<t_mst_lic_aircraft_type_rating> t_mst_lic_aircraft_type_rating { get; set; }
        public virtual DbSet<t_mst_lic_aviation_security> t_mst_lic_aviation_security { get; set; }
        public virtual DbSet<t_mst_lic_competency_check> t_mst_lic_competency_check { get; set; }
        public virtual DbSet<t_mst_lic_crew_emergency_training> t_mst_lic_crew_emergency_training { get; set; }
        public virtual DbSet<t_mst_lic_crew_resource_management> t_mst_lic_crew_resource_management { get; set; }
        public virtual DbSet<t_mst_lic_dangerous_goods> t_mst_lic_dangerous_goods { get; set; }
        public virtual DbSet<t_mst_lic_dispatch_resource_management> t_mst_lic_dispatch_resource_management { get; set; }
        public virtual DbSet<t_mst_lic_exam_basic_certificate> t_mst_lic_exam_basic_certificate { get; set; }
        public virtual DbSet<t_mst_lic_exam_basic_training> t_mst_lic_exam_basic_training { get; set; }
        public virtual DbSet<t_mst_lic_exam_periode> t_mst_lic_exam_periode { get; set; }
        public virtual DbSet<t_mst_lic_familiarization_flight> t_mst_lic_familiarization_flight { get; set; }
        public virtual DbSet<t_mst_lic_flight_instructor> t_mst_lic_flight_instructor { get; set; }
        public virtual DbSet<t_mst_lic_instrument_rating> t_mst_lic_instrument_rating { get; set; }
        public virtual DbSet<t_mst_lic_medical_certificate> t_mst_lic_medical_certificate { get; set; }
        public virtual DbSet<t_mst_lic_ppc> t_mst_lic_ppc { get; set; }
        public virtual DbSet<t_mst_lic_recurrent_type_of_aircraft> t_mst_lic_recurrent_type_of_aircraft { get; set; }
        public virtual DbSet<t_mst_lic_toefl_certificate> t_mst_lic_toefl_certificate { get; set; }
        public virtual DbSet<t_mst_lic_validation> t_mst_lic_validation { get; set; }
        public virtual DbSet<t_mst_license> t_mst_license { get; set; }
        public virtual DbSet<t_mst_license_expired> t_mst_license_expired { get; set; }
        public virtual DbSet<t_mst_license_his> t_mst_license_his { get; set; }
        public virtual DbSet<t_mst_license_seq_number> t_mst_license_seq_number { get; set; }
        public virtual DbSet<t_mst_license_seq_reg_number> t_mst_license_seq_reg_number { get; set; }
        public virtual DbSet<t_mst_license_upload> t_mst_license_upload { get; set; }
        public virtual DbSet<t_mst_loc_country> t_mst_loc_country { get; set; }
        public virtual DbSet<t_mst_loc_district> t_mst_loc_district { get; set; }
        public virtual DbSet<t_mst_loc_state> t_mst_loc_state { get; set; }
        public virtual DbSet<t_mst_loc_subdistrict> t_mst_loc_subdistrict { get; set; }
        public virtual DbSet<t_mst_loc_village> t_mst_loc_village { get; set; }
        public virtual DbSet<t_mst_lookup> t_mst_lookup { get; set; }
        public virtual DbSet<t_mst_manufacturer> t_mst_manufacturer { get; set; }
        public virtual DbSet<t_mst_maping_user_claim> t_mst_maping_user_claim { get; set; }
        public virtual DbSet<t_mst_maping_user_login> t_mst_maping_user_login { get; set; }
        public virtual DbSet<t_mst_maping_user_role> t_mst_maping_user_role { get; set; }
        public virtual DbSet<t_mst_mapping_activity_wf> t_mst_mapping_activity_wf { get; set; }
        public virtual DbSet<t_mst_mapping_aircraft_approval> t_mst_mapping_aircraft_approval { get; set; }
        public virtual DbSet<t_mst_mapping_aircraft_approval_dtl> t_mst_mapping_aircraft_approval_dtl { get; set; }
        public virtual DbSet<t_mst_mapping_basic_sertificate> t_mst_mapping_basic_sertificate { get; set; }
        public virtual DbSet<t_mst_mapping_form> t_mst_mapping_form { get; set; }
        public virtual DbSet<t_mst_mapping_org_approval> t_mst_mapping_org_approval { get; set; }
        public virtual DbSet<t_mst_mapping_org_type_job> t_mst_mapping_org_type_job { get; set; }
        public virtual DbSet<t_mst_mapping_req_license_type> t_mst_mapping_req_license_type { get; set; }
        public virtual DbSet<t_mst_mapping_role_menu> t_mst_mapping_role_menu { get; set; }
        public virtual DbSet<t_mst_mapping_role_wf> t_mst_mapping_role_wf { get; set; }
        public virtual DbSet<t_mst_mapping_skill_less_time> t_mst_mapping_skill_less_time { get; set; }
        public virtual DbSet<t_mst_mapping_sop_approval> t_mst_mapping_sop_approval { get; set; }
        public virtual DbSet<t_mst_mapping_sop_category> t_mst_mapping_sop_category { get; set; }
        public virtual DbSet<t_mst_mapping_sop_document> t_mst_mapping_sop_document { get; set; }
        public virtual DbSet<t_mst_mapping_sop_medical_class> t_mst_mapping_sop_medical_class { get; set; }
        public virtual DbSet<t_mst_mapping_sop_subject> t_mst_mapping_sop_subject { get; set; }
        public virtual DbSet<t_mst_mapping_sop_wf> t_mst_mapping_sop_wf { get; set; }
        public virtual DbSet<t_mst_menu> t_mst_menu { get; set; }
        public virtual DbSet<t_mst_organization> t_mst_organization { get; set; }
        public virtual DbSet<t_mst_organization_airline_type> t_mst_organization_airline_type { get; set; }
        public virtual DbSet<t_mst_organization_certificate> t_mst_organization_certificate { get; set; }
        public virtual DbSet<t_mst_organization_doc> t_mst_organization_doc { get; set; }
        public virtual DbSet<t_mst_parameter> t_mst_parameter { get; set; }
        public virtual DbSet<t_mst_report> t_mst_report { get; set; }
        public virtual DbSet<t_mst_role> t_mst_role { get; set; }
        public virtual DbSet<t_mst_uploaded_document> t_mst_uploaded_document { get; set; }
        public virtual DbSet<t_mst_user> t_mst_user { get; set; }
        public virtual DbSet<t_mst_user_doc> t_mst_user_doc { get; set; }
        public virtual DbSet<t_mst_user_login> t_mst_user_login { get; set; }
        public virtual DbSet<t_mst_wf_activity> t_mst_wf_activity { get; set; }
        /// <summary>
        /// Sets from here on carry the t_trx_ prefix and the ones above mostly carry t_mst_ or
        /// t_log_. The prefix is only part of the name: EF maps each set on its own through the
        /// model, and nothing in this class links one group to the other.
        /// </summary>
        public virtual DbSet<t_trx_aircraft> t_trx_aircraft { get; set; }
        public virtual DbSet<t_trx_aircraft_approval> t_trx_aircraft_approval { get; set; }
        public virtual DbSet<t_trx_aircraft_details> t_trx_aircraft_details { get; set; }
        public virtual DbSet<t_trx_aircraft_doc> t_trx_aircraft_doc { get; set; }
        public virtual DbSet<t_trx_aircraft_doc_other> t_trx_aircraft_doc_other { get; set; }
        public virtual DbSet<t_trx_aircraft_doc_remark> t_trx_aircraft_doc_remark { get; set; }
        public virtual DbSet<t_trx_aircraft_notes> t_trx_aircraft_notes { get; set; }
        public virtual DbSet<t_trx_applicant_mutation> t_trx_applicant_mutation { get; set; }
        public virtual DbSet<t_trx_email_in> t_trx_email_in { get; set; }
        public virtual DbSet<t_trx_email_repo> t_trx_email_repo { get; set; }
        public virtual DbSet<t_trx_group_exam> t_trx_group_exam { get; set; }
        public virtual DbSet<t_trx_group_exam_dtl> t_trx_group_exam_dtl { get; set; }
        public virtual DbSet<t_trx_lic_aircraft_category_rating> t_trx_lic_aircraft_category_rating { get; set; }
        public virtual DbSet<t_trx_lic_aircraft_type_rating> t_trx_lic_aircraft_type_rating { get; set; }
        public virtual DbSet<t_trx_lic_aviation_security> t_trx_lic_aviation_security { get; set; }
        public virtual DbSet<t_trx_lic_competency_check> t_trx_lic_competency_check { get; set; }
        public virtual DbSet<t_trx_lic_crew_emergency_training> t_trx_lic_crew_emergency_training { get; set; }
        public virtual DbSet<t_trx_lic_crew_resource_management> t_trx_lic_crew_resource_management { get; set; }
        public virtual DbSet<t_trx_lic_dangerous_goods> t_trx_lic_dangerous_goods { get; set; }
        public virtual DbSet<t_trx_lic_dispatch_resource_management> t_trx_lic_dispatch_resource_management { get; set; }
        public virtual DbSet<t_trx_lic_exam_basic_certificate> t_trx_lic_exam_basic_certificate { get; set; }
        public virtual DbSet<t_trx_lic_exam_basic_training> t_trx_lic_exam_basic_training { get; set; }
        public virtual DbSet<t_trx_lic_familiarization_flight> t_trx_lic_familiarization_flight { get; set; }
        public virtual DbSet<t_trx_lic_flight_instructor> t_trx_lic_flight_instructor { get; set; }
        public virtual DbSet<t_trx_lic_instrument_rating> t_trx_lic_instrument_rating { get; set; }
        public virtual DbSet<t_trx_lic_medical_certificate> t_trx_lic_medical_certificate { get; set; }
        public virtual DbSet<t_trx_lic_ppc> t_trx_lic_ppc { get; set; }
        public virtual DbSet<t_trx_lic_recurrent_type_of_aircraft> t_trx_lic_recurrent_type_of_aircraft { get; set; }
        public virtual DbSet<t_trx_lic_tac> t_trx_lic_tac { get; set; }
        public virtual DbSet<t_trx_lic_toefl_certificate> t_trx_lic_toefl_certificate { get; set; }
        public virtual DbSet<t_trx_lic_validation> t_trx_lic_validation { get; set; }
        public virtual DbSet<t_trx_lic_written_exam> t_trx_lic_written_exam { get; set; }
        public virtual DbSet<t_trx_lic_written_exam_result> t_trx_lic_written_exam_result { get; set; }
        public virtual DbSet<t_trx_license> t_trx_license { get; set; }
        public virtual DbSet<t_trx_license_his> t_trx_license_his { get; set; }
        public virtual DbSet<t_trx_license_invoice> t_trx_license_invoice { get; set; }
        public virtual DbSet<t_trx_license_invoice_dtl> t_trx_license_invoice_dtl { get; set; }
        public virtual DbSet<t_trx_license_notes> t_trx_license_notes { get; set; }
        public virtual DbSet<t_trx_license_upload> t_trx_license_upload { get; set; }
        public virtual DbSet<t_trx_log> t_trx_log { get; set; }
        public virtual DbSet<t_trx_organization> t_trx_organization { get; set; }
        public virtual DbSet<t_trx_organization_aircraft_type> t_trx_organization_aircraft_type { get; set; }
        public virtual DbSet<t_trx_organization_airline_type> t_trx_organization_airline_type { get; set; }
        public virtual DbSet<t_trx_organization_app_letter> t_trx_organization_app_letter { get; set; }
        public virtual DbSet<t_trx_organization_approval> t_trx_organization_approval { get; set; }
        public virtual DbSet<t_trx_organization_cer_team> t_trx_organization_cer_team { get; set; }
        public virtual DbSet<t_trx_organization_demontration_job> t_trx_organization_demontration_job { get; set; }
        public virtual DbSet<t_trx_organization_doc> t_trx_organization_doc { get; set; }
        public virtual DbSet<t_trx_organization_doc_certification> t_trx_organization_doc_certification { get; set; }
        public virtual DbSet<t_trx_organization_doc_remark> t_trx_organization_doc_remark { get; set; }
        public virtual DbSet<t_trx_organization_initial_cer> t_trx_organization_initial_cer { get; set; }
        public virtual DbSet<t_trx_organization_management> t_trx_organization_management { get; set; }
        public virtual DbSet<t_trx_organization_notes> t_trx_organization_notes { get; set; }
        public virtual DbSet<t_trx_register> t_trx_register { get; set; }
        public virtual DbSet<t_trx_registration> t_trx_registration { get; set; }
        public virtual DbSet<t_trx_registration_doc> t_trx_registration_doc { get; set; }
        public virtual DbSet<t_trx_uploaded_document> t_trx_uploaded_document { get; set; }
        public virtual DbSet<t_trx_uploaded_document_remarks> t_trx_uploaded_document_remarks { get; set; }
        public virtual DbSet<t_trx_wf> t_trx_wf { get; set; }
        /// <summary>
        /// These entries break the alphabetical run above. Property order has no effect on mapping,
        /// because EF finds each set by its entity type, so a new set can go anywhere in the list.
        /// </summary>
        public virtual DbSet<t_mst_exam_grade> t_mst_exam_grade { get; set; }
        public virtual DbSet<t_mst_lic_written_exam> t_mst_lic_written_exam { get; set; }
        public virtual DbSet<t_mst_lic_written_exam_result> t_mst_lic_written_exam_result { get; set; }
        public virtual DbSet<t_trx_login> t_trx_login { get; set; }
        public virtual DbSet<t_trx_menu_history> t_trx_menu_history { get; set; }
        public virtual DbSet<t_mst_license_price> t_mst_license_price { get; set; }
        public virtual DbSet<t_mst_license_price_dtl> t_mst_license_price_dtl { get; set; }
        public virtual DbSet<t_mst_mapping_licensetype_wti> t_mst_mapping_licensetype_wti { get; set; }
        /// <summary>
        /// These *_technical sets share names with license sets declared above, but this context
        /// gives them no relationship. Any copying between them happens inside procedures such as
        /// sp_set_trx_licensetechnical_to_trx_license further down.
        /// </summary>
        public virtual DbSet<t_trx_license_technical> t_trx_license_technical { get; set; }
        public virtual DbSet<t_trx_lic_aircraft_category_rating_technical> t_trx_lic_aircraft_category_rating_technical { get; set; }
        public virtual DbSet<t_trx_lic_aircraft_type_rating_technical> t_trx_lic_aircraft_type_rating_technical { get; set; }
        public virtual DbSet<t_trx_lic_instrument_rating_technical> t_trx_lic_instrument_rating_technical { get; set; }
        public virtual DbSet<t_trx_lic_medical_certificate_technical> t_trx_lic_medical_certificate_technical { get; set; }
        public virtual DbSet<t_trx_lic_ppc_technical> t_trx_lic_ppc_technical { get; set; }
        public virtual DbSet<t_trx_uploaded_document_technical> t_trx_uploaded_document_technical { get; set; }
        public virtual DbSet<t_trx_license_notes_technical> t_trx_license_notes_technical { get; set; }
        public virtual DbSet<t_trx_lic_competency_check_technical> t_trx_lic_competency_check_technical { get; set; }
        public virtual DbSet<t_trx_lic_recurrent_type_of_aircraft_technical> t_trx_lic_recurrent_type_of_aircraft_technical { get; set; }
        public virtual DbSet<t_trx_lic_epc_technical> t_trx_lic_epc_technical { get; set; }
        public virtual DbSet<t_trx_lic_technical_note> t_trx_lic_technical_note { get; set; }
        public virtual DbSet<t_trx_lic_epc> t_trx_lic_epc { get; set; }
        public virtual DbSet<t_mst_lic_epc> t_mst_lic_epc { get; set; }
        public virtual DbSet<t_map_org_applicant> t_map_org_applicant { get; set; }
        public virtual DbSet<t_map_user_org> t_map_user_org { get; set; }
        public virtual DbSet<t_mst_doc_category_confluent_ddl> t_mst_doc_category_confluent_ddl { get; set; }
        public virtual DbSet<t_mst_exm_theory> t_mst_exm_theory { get; set; }
        public virtual DbSet<t_mst_req_flying_privileges> t_mst_req_flying_privileges { get; set; }
        public virtual DbSet<t_sa_role> t_sa_role { get; set; }
    
        /// <summary>
        /// Runs the parameterless function import sp_cleanup_trx_license_all and returns the
        /// rows-affected count that the non-query form of ExecuteFunction reports. The unqualified
        /// name is resolved against the model's default entity container. The call commits nothing
        /// pending in this context and does not refresh entities already loaded, so reload them if
        /// the procedure changed their rows.
        /// </summary>
        public virtual int sp_cleanup_trx_license_all()
        {
            // DbContext implements IObjectContextAdapter explicitly, so this cast is how the code
            // reaches the underlying ObjectContext. That ObjectContext shares this context's
            // connection and any transaction opened on it.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_cleanup_trx_license_all");
        }
    
        /// <summary>
        /// Sends one string id to the procedure and returns the affected-row count. The count is
        /// all the caller learns, and zero is a normal result rather than an error.
        /// </summary>
        public virtual int sp_cleanup_trx_license_by_id(string p_id_trx_license)
        {
            // ObjectParameter's value constructor rejects null, so the null case builds the
            // parameter from typeof(string) with no value, and it reaches the procedure as a
            // database NULL. Example: sp_cleanup_trx_license_by_id(null) sends p_id_trx_license =
            // NULL instead of throwing. Every parameterized wrapper below uses this same ternary.
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_cleanup_trx_license_by_id", p_id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Same shape as sp_cleanup_trx_license_all: no arguments and a row count back. Which rows
        /// qualify is decided entirely inside the procedure, and the wrapper runs it again on every
        /// call.
        /// </summary>
        public virtual int sp_cleanup_trx_license_which_not_completed()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_cleanup_trx_license_which_not_completed");
        }
    
        /// <summary>
        /// Returns a stream of nullable ints. FirstOrDefault() gives null both when no row comes
        /// back and when a row holds NULL. To tell the two apart, materialize the stream with
        /// ToList() and check it: an empty list means no row, while a list holding null means a
        /// NULL value. Calling Any() and then FirstOrDefault() would read the stream twice, which
        /// ObjectResult forbids.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_dashboard_get_year_active()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_dashboard_get_year_active");
        }
    
        /// <summary>
        /// tahun is sent as a string, not as a number. A caller holding an int, such as a value
        /// read from sp_dashboard_get_year_active, must convert it first; for example, 2 becomes
        /// the text "2". A null argument sends NULL. Each row is materialized as an
        /// sp_dashboard_license_by_year_Result.
        /// </summary>
        public virtual ObjectResult<sp_dashboard_license_by_year_Result> sp_dashboard_license_by_year(string tahun)
        {
            var tahunParameter = tahun != null ?
                new ObjectParameter("tahun", tahun) :
                new ObjectParameter("tahun", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_dashboard_license_by_year_Result>("sp_dashboard_license_by_year", tahunParameter);
        }
    
        /// <summary>
        /// The returned ObjectResult keeps a data reader open until it is read to the end or
        /// disposed. If the connection does not allow several open readers, enumerate or dispose it
        /// before issuing another command through this context.
        /// </summary>
        public virtual ObjectResult<sp_dashboard_license_per_id_wf_status_Result> sp_dashboard_license_per_id_wf_status(string id_sop_type)
        {
            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_dashboard_license_per_id_wf_status_Result>("sp_dashboard_license_per_id_wf_status", id_sop_typeParameter);
        }
    
        /// <summary>
        /// Both ends of the date range are optional and are tested independently. Example: a start
        /// value with endDate = null gives one parameter typed from the boxed DateTime and one
        /// built from typeof(DateTime) with no value, so the procedure receives a start date and a
        /// NULL end.
        /// </summary>
        public virtual ObjectResult<sp_dashboard_per_license_type_Result> sp_dashboard_per_license_type(Nullable<System.DateTime> startDate, Nullable<System.DateTime> endDate)
        {
            // HasValue is tested rather than passing the Nullable directly, because boxing an
            // empty Nullable<DateTime> yields null, and the value constructor would reject it.
            var startDateParameter = startDate.HasValue ?
                new ObjectParameter("startDate", startDate) :
                new ObjectParameter("startDate", typeof(System.DateTime));
    
            var endDateParameter = endDate.HasValue ?
                new ObjectParameter("endDate", endDate) :
                new ObjectParameter("endDate", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_dashboard_per_license_type_Result>("sp_dashboard_per_license_type", startDateParameter, endDateParameter);
        }
    
        /// <summary>
        /// Parameterless non-query call. The int returned is the rows-affected count from
        /// ExecuteFunction; any RETURN status set inside the procedure does not come back through
        /// this method.
        /// </summary>
        public virtual int sp_em_render_email_for_t_trx_license()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_em_render_email_for_t_trx_license");
        }
    
        /// <summary>
        /// Every selection rule for this call lives in the procedure. The wrapper adds no guard, so
        /// calling it twice runs the procedure twice.
        /// </summary>
        public virtual int sp_expired_invoice()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_expired_invoice");
        }
    
        /// <summary>
        /// Same non-query shape as sp_expired_invoice. An error raised inside the procedure
        /// surfaces here as an EntityCommandExecutionException whose inner exception holds the
        /// provider's own error.
        /// </summary>
        public virtual int sp_expired_license_by_email()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_expired_license_by_email");
        }
    
        /// <summary>
        /// Two strings are sent, and each has its own null check, so one can be NULL while the
        /// other carries a value. FirstOrDefault() on the result gives the first returned string,
        /// or null when the procedure returns no row.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_Attendant_Number(string p_id_trx_license, string format_number)
        {
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            var format_numberParameter = format_number != null ?
                new ObjectParameter("format_number", format_number) :
                new ObjectParameter("format_number", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_Attendant_Number", p_id_trx_licenseParameter, format_numberParameter);
        }
    
        /// <summary>
        /// No caller input shapes this call. The procedure runs as soon as the method is called,
        /// but its rows stay unread until the ObjectResult is enumerated, so a caller that needs
        /// the number must read it, for example with FirstOrDefault().
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_invoice_number()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_invoice_number");
        }
    
        public virtual ObjectResult<string> sp_generate_new_invoice_number_by_username(string userName)
        {
            // The ObjectParameter is named UserName while the C# argument is userName. EF matches
            // the name given here against the function import's parameter, so this string, not the
            // argument name, must stay in step with the model.
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_invoice_number_by_username", userNameParameter);
        }
    
        /// <summary>
        /// Takes one id and returns strings. Reading the ObjectResult a second time throws
        /// InvalidOperationException, so keep the value after the first read instead of enumerating
        /// again.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_license_number(string p_id_trx_license)
        {
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_license_number", p_id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Sends two ids, p_id_trx_license and p_id_mst_license_his, each sent as NULL when null.
        /// The returned strings come from the procedure unchanged; this wrapper does no formatting.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_loa_number(string p_id_trx_license, string p_id_mst_license_his)
        {
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            var p_id_mst_license_hisParameter = p_id_mst_license_his != null ?
                new ObjectParameter("p_id_mst_license_his", p_id_mst_license_his) :
                new ObjectParameter("p_id_mst_license_his", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_loa_number", p_id_trx_licenseParameter, p_id_mst_license_hisParameter);
        }
    
        /// <summary>
        /// Keyed by id_applicant rather than by a license id, with format_number passed as text.
        /// Both arguments are strings, so swapping them positionally still compiles, and named
        /// arguments avoid that mistake.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_radio_number(string id_applicant, string format_number)
        {
            var id_applicantParameter = id_applicant != null ?
                new ObjectParameter("id_applicant", id_applicant) :
                new ObjectParameter("id_applicant", typeof(string));
    
            var format_numberParameter = format_number != null ?
                new ObjectParameter("format_number", format_number) :
                new ObjectParameter("format_number", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_radio_number", id_applicantParameter, format_numberParameter);
        }
    
        /// <summary>
        /// One license id in and a stream of strings out. The result must be enumerated before this
        /// context runs another command if the connection allows only one open reader.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_new_tac_number(string p_id_trx_license)
        {
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_new_tac_number", p_id_trx_licenseParameter);
        }
    
        /// <summary>
        /// The parameter here is named id_trx_license, without the p_ prefix used by the
        /// neighbouring number generators. Names must match the function import exactly, so the two
        /// styles cannot be swapped.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_reg_aircraft_number(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_reg_aircraft_number", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Identical in shape to sp_generate_reg_aircraft_number, differing only in the function
        /// import it calls. The same id string is forwarded as is.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_reg_organization_number(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_reg_organization_number", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Third wrapper of the same id_trx_license form. A null id reaches the procedure as NULL,
        /// and what the procedure returns in that case is decided in the database.
        /// </summary>
        public virtual ObjectResult<string> sp_generate_reg_personil_number(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_generate_reg_personil_number", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Returns sp_get_applicant_by_id_Result rows for one applicant id. Use FirstOrDefault()
        /// for a single record; it yields null when the procedure returns no row.
        /// </summary>
        public virtual ObjectResult<sp_get_applicant_by_id_Result> sp_get_applicant_by_id(string p_id_applicant)
        {
            var p_id_applicantParameter = p_id_applicant != null ?
                new ObjectParameter("p_id_applicant", p_id_applicant) :
                new ObjectParameter("p_id_applicant", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_applicant_by_id_Result>("sp_get_applicant_by_id", p_id_applicantParameter);
        }
    
        /// <summary>
        /// Filters by an applicant id and an SOP type id. Either argument may be null, and each is
        /// then sent as a separate string-typed NULL.
        /// </summary>
        public virtual ObjectResult<sp_get_basic_certificate_exam_Result> sp_get_basic_certificate_exam(string id_applicant, string id_sop_type)
        {
            var id_applicantParameter = id_applicant != null ?
                new ObjectParameter("id_applicant", id_applicant) :
                new ObjectParameter("id_applicant", typeof(string));
    
            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_basic_certificate_exam_Result>("sp_get_basic_certificate_exam", id_applicantParameter, id_sop_typeParameter);
        }
    
        /// <summary>
        /// Takes a username and an organization id, both as text. sp_get_checkout_list_wf further
        /// down takes the same two arguments but maps to a different result type.
        /// </summary>
        public virtual ObjectResult<sp_get_checkout_list_Result> sp_get_checkout_list(string username, string id_org)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            var id_orgParameter = id_org != null ?
                new ObjectParameter("id_org", id_org) :
                new ObjectParameter("id_org", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_checkout_list_Result>("sp_get_checkout_list", usernameParameter, id_orgParameter);
        }
    
        /// <summary>
        /// Takes one license id. Rows are materialized as sp_get_document_revise_email_Result
        /// objects, and this wrapper does not sort or filter them.
        /// </summary>
        public virtual ObjectResult<sp_get_document_revise_email_Result> sp_get_document_revise_email(string p_id_trx_license)
        {
            var p_id_trx_licenseParameter = p_id_trx_license != null ?
                new ObjectParameter("p_id_trx_license", p_id_trx_license) :
                new ObjectParameter("p_id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_document_revise_email_Result>("sp_get_document_revise_email", p_id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Keyed only by username. The _internal and _technical variants below take the same single
        /// argument but map to their own result types, so their rows cannot be mixed in one list.
        /// </summary>
        public virtual ObjectResult<sp_get_lookup_sidebar_Result> sp_get_lookup_sidebar(string username)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_lookup_sidebar_Result>("sp_get_lookup_sidebar", usernameParameter);
        }
    
        /// <summary>
        /// Same single username argument as sp_get_lookup_sidebar, but it calls a separate function
        /// import and returns sp_get_lookup_sidebar_internal_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_get_lookup_sidebar_internal_Result> sp_get_lookup_sidebar_internal(string username)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_lookup_sidebar_internal_Result>("sp_get_lookup_sidebar_internal", usernameParameter);
        }
    
        /// <summary>
        /// Three independent strings: an aircraft SOP type id, an aircraft transaction id and a
        /// username. The procedure receives them by parameter name, so the order of the array
        /// passed below does not affect matching.
        /// </summary>
        public virtual ObjectResult<sp_get_mapping_approval_by_id_sop_and_id_approval_group_Result> sp_get_mapping_approval_by_id_sop_and_id_approval_group(string id_sop_type_aircraft, string id_trx_aircraft, string username)
        {
            var id_sop_type_aircraftParameter = id_sop_type_aircraft != null ?
                new ObjectParameter("id_sop_type_aircraft", id_sop_type_aircraft) :
                new ObjectParameter("id_sop_type_aircraft", typeof(string));
    
            var id_trx_aircraftParameter = id_trx_aircraft != null ?
                new ObjectParameter("id_trx_aircraft", id_trx_aircraft) :
                new ObjectParameter("id_trx_aircraft", typeof(string));
    
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_mapping_approval_by_id_sop_and_id_approval_group_Result>("sp_get_mapping_approval_by_id_sop_and_id_approval_group", id_sop_type_aircraftParameter, id_trx_aircraftParameter, usernameParameter);
        }
    
        /// <summary>
        /// One username in and menu rows out. The ObjectResult is read once, so a caller that walks
        /// the menu twice should call ToList() first.
        /// </summary>
        public virtual ObjectResult<sp_get_menu_list_Result> sp_get_menu_list(string username)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_menu_list_Result>("sp_get_menu_list", usernameParameter);
        }
    
        /// <summary>
        /// Filters by workflow status, creator and a free-text value, with any of the three sent as
        /// NULL when null. srcValue is passed verbatim; no trimming or wildcard handling happens
        /// here.
        /// </summary>
        public virtual ObjectResult<sp_get_mutation_applicant_list_Result> sp_get_mutation_applicant_list(string id_wf_status, string created_by, string srcValue)
        {
            var id_wf_statusParameter = id_wf_status != null ?
                new ObjectParameter("id_wf_status", id_wf_status) :
                new ObjectParameter("id_wf_status", typeof(string));
    
            var created_byParameter = created_by != null ?
                new ObjectParameter("created_by", created_by) :
                new ObjectParameter("created_by", typeof(string));
    
            var srcValueParameter = srcValue != null ?
                new ObjectParameter("srcValue", srcValue) :
                new ObjectParameter("srcValue", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_mutation_applicant_list_Result>("sp_get_mutation_applicant_list", id_wf_statusParameter, created_byParameter, srcValueParameter);
        }
    
        /// <summary>
        /// Uses the non-query form of ExecuteFunction, so the return value is the rows-affected
        /// count. Any result set the procedure selects is not available to the caller through this
        /// method.
        /// </summary>
        public virtual int sp_get_t_mst_form(string p_id_sop_type)
        {
            var p_id_sop_typeParameter = p_id_sop_type != null ?
                new ObjectParameter("p_id_sop_type", p_id_sop_type) :
                new ObjectParameter("p_id_sop_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_get_t_mst_form", p_id_sop_typeParameter);
        }
    
        /// <summary>
        /// Returns sp_get_trx_license_for_print_delivery_code_Result rows for one license id. The
        /// wrapper only forwards the id; any joins or formatting happen in the procedure.
        /// </summary>
        public virtual ObjectResult<sp_get_trx_license_for_print_delivery_code_Result> sp_get_trx_license_for_print_delivery_code(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_trx_license_for_print_delivery_code_Result>("sp_get_trx_license_for_print_delivery_code", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Keyed by username and returns approval-group rows. A user with no rows gives an empty
        /// result rather than null, so check Count or Any on a materialized list.
        /// </summary>
        public virtual ObjectResult<sp_get_user_approval_group_Result> sp_get_user_approval_group(string username)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_user_approval_group_Result>("sp_get_user_approval_group", usernameParameter);
        }
    
        /// <summary>
        /// The argument is named userid, and the ObjectParameter uses the same name. The rows map
        /// to sp_get_user_by_id_Result.
        /// </summary>
        public virtual ObjectResult<sp_get_user_by_id_Result> sp_get_user_by_id(string userid)
        {
            var useridParameter = userid != null ?
                new ObjectParameter("userid", userid) :
                new ObjectParameter("userid", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_user_by_id_Result>("sp_get_user_by_id", useridParameter);
        }
    
        /// <summary>
        /// Parameterless query that returns rows as sp_list_t_trx_email_in_to_be_sent_Result. If a
        /// caller updates the matching table entities while still enumerating, it needs a
        /// connection that allows a second open command.
        /// </summary>
        public virtual ObjectResult<sp_list_t_trx_email_in_to_be_sent_Result> sp_list_t_trx_email_in_to_be_sent()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_list_t_trx_email_in_to_be_sent_Result>("sp_list_t_trx_email_in_to_be_sent");
        }
    
        /// <summary>
        /// Takes one SOP type id and returns document rows. A null id is sent as a string-typed
        /// NULL, not as an empty string.
        /// </summary>
        public virtual ObjectResult<sp_select_doc_list_Result> sp_select_doc_list(string p_id_sop_type)
        {
            var p_id_sop_typeParameter = p_id_sop_type != null ?
                new ObjectParameter("p_id_sop_type", p_id_sop_type) :
                new ObjectParameter("p_id_sop_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_doc_list_Result>("sp_select_doc_list", p_id_sop_typeParameter);
        }
    
        /// <summary>
        /// Takes one exam group id and returns rows as sp_select_exam_reports_Result objects.
        /// </summary>
        public virtual ObjectResult<sp_select_exam_reports_Result> sp_select_exam_reports(string id_group_exam)
        {
            var id_group_examParameter = id_group_exam != null ?
                new ObjectParameter("id_group_exam", id_group_exam) :
                new ObjectParameter("id_group_exam", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_exam_reports_Result>("sp_select_exam_reports", id_group_examParameter);
        }
    
        /// <summary>
        /// Four string filters are sent in the order id_org, id_sop_type, id_job, search_value.
        /// sp_select_new_applicant_list below takes the same four in a different order, and because
        /// all are strings, a caller that mixes them up compiles but sends values under the wrong
        /// names.
        /// </summary>
        public virtual ObjectResult<sp_select_home_applicant_list_Result> sp_select_home_applicant_list(string id_org, string id_sop_type, string id_job, string search_value)
        {
            var id_orgParameter = id_org != null ?
                new ObjectParameter("id_org", id_org) :
                new ObjectParameter("id_org", typeof(string));
    
            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));
    
            var id_jobParameter = id_job != null ?
                new ObjectParameter("id_job", id_job) :
                new ObjectParameter("id_job", typeof(string));
    
            var search_valueParameter = search_value != null ?
                new ObjectParameter("search_value", search_value) :
                new ObjectParameter("search_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_home_applicant_list_Result>("sp_select_home_applicant_list", id_orgParameter, id_sop_typeParameter, id_jobParameter, search_valueParameter);
        }
    
        /// <summary>
        /// Returns a stream of strings for an applicant and license type. Each string is one
        /// returned value, and null entries are possible when the procedure yields NULL.
        /// </summary>
        public virtual ObjectResult<string> sp_select_license_tac_by_id_applicant(string id_applicant, string id_license_type)
        {
            var id_applicantParameter = id_applicant != null ?
                new ObjectParameter("id_applicant", id_applicant) :
                new ObjectParameter("id_applicant", typeof(string));
    
            var id_license_typeParameter = id_license_type != null ?
                new ObjectParameter("id_license_type", id_license_type) :
                new ObjectParameter("id_license_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_select_license_tac_by_id_applicant", id_applicantParameter, id_license_typeParameter);
        }
    
        /// <summary>
        /// Looks up one parameter record by p_id_parameter and returns
        /// sp_t_mst_parameter_get_Result rows. FirstOrDefault() returns null when the id matches
        /// nothing.
        /// </summary>
        public virtual ObjectResult<sp_t_mst_parameter_get_Result> sp_t_mst_parameter_get(string p_id_parameter)
        {
            var p_id_parameterParameter = p_id_parameter != null ?
                new ObjectParameter("p_id_parameter", p_id_parameter) :
                new ObjectParameter("p_id_parameter", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_t_mst_parameter_get_Result>("sp_t_mst_parameter_get", p_id_parameterParameter);
        }
    
        /// <summary>
        /// Non-query call taking p_sn and p_loginname, and it returns only the rows-affected count.
        /// The wrapper does not check that either argument is non-empty before calling.
        /// </summary>
        public virtual int sp_wf_action_by(string p_sn, string p_loginname)
        {
            var p_snParameter = p_sn != null ?
                new ObjectParameter("p_sn", p_sn) :
                new ObjectParameter("p_sn", typeof(string));
    
            var p_loginnameParameter = p_loginname != null ?
                new ObjectParameter("p_loginname", p_loginname) :
                new ObjectParameter("p_loginname", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_wf_action_by", p_snParameter, p_loginnameParameter);
        }
    
        /// <summary>
        /// Three filters: an approval group, a workflow status and a search value. Each is
        /// null-checked on its own, so a caller can leave any of them NULL.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_exam_by_status_for_user_internal_Result> sp_wf_select_exam_by_status_for_user_internal(string p_app_group, string p_id_wf_status, string p_search_value)
        {
            var p_app_groupParameter = p_app_group != null ?
                new ObjectParameter("p_app_group", p_app_group) :
                new ObjectParameter("p_app_group", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_exam_by_status_for_user_internal_Result>("sp_wf_select_exam_by_status_for_user_internal", p_app_groupParameter, p_id_wf_statusParameter, p_search_valueParameter);
        }
    
        /// <summary>
        /// Has the most string arguments of any wrapper here, five, all passed by name. Positional
        /// calls are easy to misorder because every argument is a string, so named arguments avoid
        /// silent mismatches.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_exam_operation_by_status_for_user_internal_Result> sp_wf_select_exam_operation_by_status_for_user_internal(string p_app_group, string p_id_wf_status, string p_job_position, string p_exam_type, string p_search_value)
        {
            var p_app_groupParameter = p_app_group != null ?
                new ObjectParameter("p_app_group", p_app_group) :
                new ObjectParameter("p_app_group", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var p_job_positionParameter = p_job_position != null ?
                new ObjectParameter("p_job_position", p_job_position) :
                new ObjectParameter("p_job_position", typeof(string));
    
            var p_exam_typeParameter = p_exam_type != null ?
                new ObjectParameter("p_exam_type", p_exam_type) :
                new ObjectParameter("p_exam_type", typeof(string));
    
            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_exam_operation_by_status_for_user_internal_Result>("sp_wf_select_exam_operation_by_status_for_user_internal", p_app_groupParameter, p_id_wf_statusParameter, p_job_positionParameter, p_exam_typeParameter, p_search_valueParameter);
        }
    
        /// <summary>
        /// Filters by username, status and src_value. Note the src_value spelling, which differs
        /// from srcValue and p_search_value used elsewhere, because each must match its own
        /// function import.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_aircraft_for_user_external_Result> sp_wf_select_trx_aircraft_for_user_external(string p_username, string p_id_wf_status, string src_value)
        {
            var p_usernameParameter = p_username != null ?
                new ObjectParameter("p_username", p_username) :
                new ObjectParameter("p_username", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var src_valueParameter = src_value != null ?
                new ObjectParameter("src_value", src_value) :
                new ObjectParameter("src_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_aircraft_for_user_external_Result>("sp_wf_select_trx_aircraft_for_user_external", p_usernameParameter, p_id_wf_statusParameter, src_valueParameter);
        }
    
        /// <summary>
        /// The arguments app_group, id_wf_status and srcValue have no p_ prefix, unlike most
        /// workflow wrappers, and these exact names must match this function import's parameters.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_group_exam_upload_scan_Result> sp_wf_select_trx_group_exam_upload_scan(string app_group, string id_wf_status, string srcValue)
        {
            var app_groupParameter = app_group != null ?
                new ObjectParameter("app_group", app_group) :
                new ObjectParameter("app_group", typeof(string));
    
            var id_wf_statusParameter = id_wf_status != null ?
                new ObjectParameter("id_wf_status", id_wf_status) :
                new ObjectParameter("id_wf_status", typeof(string));
    
            var srcValueParameter = srcValue != null ?
                new ObjectParameter("srcValue", srcValue) :
                new ObjectParameter("srcValue", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_group_exam_upload_scan_Result>("sp_wf_select_trx_group_exam_upload_scan", app_groupParameter, id_wf_statusParameter, srcValueParameter);
        }
    
        /// <summary>
        /// External-user counterpart of the internal wrapper below. It is keyed by p_username where
        /// the internal one uses p_app_group, and it has its own result type.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_license_by_status_for_user_external_Result> sp_wf_select_trx_license_by_status_for_user_external(string p_username, string p_id_wf_status, string p_search_value)
        {
            var p_usernameParameter = p_username != null ?
                new ObjectParameter("p_username", p_username) :
                new ObjectParameter("p_username", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_license_by_status_for_user_external_Result>("sp_wf_select_trx_license_by_status_for_user_external", p_usernameParameter, p_id_wf_statusParameter, p_search_valueParameter);
        }
    
        /// <summary>
        /// Internal-user counterpart of the wrapper above. It takes an approval group, a status and
        /// a search value, each sent as NULL when null.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_license_by_status_for_user_internal_Result> sp_wf_select_trx_license_by_status_for_user_internal(string p_app_group, string p_id_wf_status, string p_search_value)
        {
            var p_app_groupParameter = p_app_group != null ?
                new ObjectParameter("p_app_group", p_app_group) :
                new ObjectParameter("p_app_group", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_license_by_status_for_user_internal_Result>("sp_wf_select_trx_license_by_status_for_user_internal", p_app_groupParameter, p_id_wf_statusParameter, p_search_valueParameter);
        }
    
        /// <summary>
        /// Takes only two arguments and has no search value, unlike the by_status form above. It
        /// returns sp_wf_select_trx_license_for_user_external_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_license_for_user_external_Result> sp_wf_select_trx_license_for_user_external(string p_username, string p_id_wf_status)
        {
            var p_usernameParameter = p_username != null ?
                new ObjectParameter("p_username", p_username) :
                new ObjectParameter("p_username", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_license_for_user_external_Result>("sp_wf_select_trx_license_for_user_external", p_usernameParameter, p_id_wf_statusParameter);
        }
    
        /// <summary>
        /// Keyed by p_id_approval_group instead of p_app_group. That parameter name must match this
        /// function import, so it cannot be swapped with the p_app_group of the by_status variant.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_license_for_user_internal_Result> sp_wf_select_trx_license_for_user_internal(string p_id_approval_group, string p_id_wf_status)
        {
            var p_id_approval_groupParameter = p_id_approval_group != null ?
                new ObjectParameter("p_id_approval_group", p_id_approval_group) :
                new ObjectParameter("p_id_approval_group", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_license_for_user_internal_Result>("sp_wf_select_trx_license_for_user_internal", p_id_approval_groupParameter, p_id_wf_statusParameter);
        }
    
        /// <summary>
        /// Takes a username, a status and srcValue, and returns organization rows as
        /// sp_wf_select_trx_organization_for_user_external_Result.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_organization_for_user_external_Result> sp_wf_select_trx_organization_for_user_external(string p_username, string p_id_wf_status, string srcValue)
        {
            var p_usernameParameter = p_username != null ?
                new ObjectParameter("p_username", p_username) :
                new ObjectParameter("p_username", typeof(string));
    
            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));
    
            var srcValueParameter = srcValue != null ?
                new ObjectParameter("srcValue", srcValue) :
                new ObjectParameter("srcValue", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_organization_for_user_external_Result>("sp_wf_select_trx_organization_for_user_external", p_usernameParameter, p_id_wf_statusParameter, srcValueParameter);
        }

        /// <summary>
        /// Takes the same four filters as sp_select_home_applicant_list but in the order
        /// id_sop_type, id_job, id_org, search_value. The parameters are matched by name, so only
        /// the C# call sites depend on this order.
        /// </summary>
        public virtual ObjectResult<sp_select_new_applicant_list_Result> sp_select_new_applicant_list(string id_sop_type, string id_job, string id_org, string search_value)
        {
            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));

            var id_jobParameter = id_job != null ?
                new ObjectParameter("id_job", id_job) :
                new ObjectParameter("id_job", typeof(string));

            var id_orgParameter = id_org != null ?
                new ObjectParameter("id_org", id_org) :
                new ObjectParameter("id_org", typeof(string));

            var search_valueParameter = search_value != null ?
                new ObjectParameter("search_value", search_value) :
                new ObjectParameter("search_value", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_new_applicant_list_Result>("sp_select_new_applicant_list", id_sop_typeParameter, id_jobParameter, id_orgParameter, search_valueParameter);
        }

        /// <summary>
        /// Although the name suggests a number, the rows come back as strings, so a caller needing
        /// a numeric value must parse the first one. For example, int.Parse on a returned "12"
        /// gives 12. exam_date is optional and is sent as a DateTime-typed NULL when empty.
        /// </summary>
        public virtual ObjectResult<string> sp_count_data_exam(string id_sop_type, Nullable<System.DateTime> exam_date)
        {
            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));

            var exam_dateParameter = exam_date.HasValue ?
                new ObjectParameter("exam_date", exam_date) :
                new ObjectParameter("exam_date", typeof(System.DateTime));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_count_data_exam", id_sop_typeParameter, exam_dateParameter);
        }

        /// <summary>
        /// Pairs a license id with an optional exam date and returns strings. The double underscore
        /// in the function import name is part of the name and must stay as written.
        /// </summary>
        public virtual ObjectResult<string> sp_count_data_exam_and__attendant_number(string id_trx_license, Nullable<System.DateTime> exam_date)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));

            var exam_dateParameter = exam_date.HasValue ?
                new ObjectParameter("exam_date", exam_date) :
                new ObjectParameter("exam_date", typeof(System.DateTime));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_count_data_exam_and__attendant_number", id_trx_licenseParameter, exam_dateParameter);
        }

        /// <summary>
        /// This id is a Nullable&lt;Guid&gt; rather than a string. A value is boxed and typed as
        /// Guid, while null sends a Guid-typed NULL. The method returns only the rows-affected
        /// count.
        /// </summary>
        public virtual int sp_mutaion_applicant_complete(Nullable<System.Guid> id_trx_mutation)
        {
            var id_trx_mutationParameter = id_trx_mutation.HasValue ?
                new ObjectParameter("id_trx_mutation", id_trx_mutation) :
                new ObjectParameter("id_trx_mutation", typeof(System.Guid));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_mutaion_applicant_complete", id_trx_mutationParameter);
        }

        /// <summary>
        /// Takes a license id and an SOP type id and returns rows as sp_get_license_price_Result.
        /// Any price calculation happens in the procedure; this wrapper only forwards the ids.
        /// </summary>
        public virtual ObjectResult<sp_get_license_price_Result> sp_get_license_price(string id_trx_license, string id_sop_type)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));

            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_price_Result>("sp_get_license_price", id_trx_licenseParameter, id_sop_typeParameter);
        }

        /// <summary>
        /// p_log_date is a string, not a DateTime, so the caller's text is passed as given.
        /// Whatever format the procedure expects must be produced before this call.
        /// </summary>
        public virtual ObjectResult<sp_select_log_list_Result> sp_select_log_list(string p_log_date, string p_log_username)
        {
            var p_log_dateParameter = p_log_date != null ?
                new ObjectParameter("p_log_date", p_log_date) :
                new ObjectParameter("p_log_date", typeof(string));

            var p_log_usernameParameter = p_log_username != null ?
                new ObjectParameter("p_log_username", p_log_username) :
                new ObjectParameter("p_log_username", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_log_list_Result>("sp_select_log_list", p_log_dateParameter, p_log_usernameParameter);
        }

        /// <summary>
        /// Adds paging to the four string filters. Example: page = 2 and page_size = 20 are boxed
        /// as ints and sent as values, while page = null sends an int-typed NULL, and how that NULL
        /// is treated is decided in the procedure.
        /// </summary>
        public virtual ObjectResult<sp_select_home_applicant_list_3_Result> sp_select_home_applicant_list_3(string id_org, string id_sop_type, string id_job, string search_value, Nullable<int> page, Nullable<int> page_size)
        {
            var id_orgParameter = id_org != null ?
                new ObjectParameter("id_org", id_org) :
                new ObjectParameter("id_org", typeof(string));

            var id_sop_typeParameter = id_sop_type != null ?
                new ObjectParameter("id_sop_type", id_sop_type) :
                new ObjectParameter("id_sop_type", typeof(string));

            var id_jobParameter = id_job != null ?
                new ObjectParameter("id_job", id_job) :
                new ObjectParameter("id_job", typeof(string));

            var search_valueParameter = search_value != null ?
                new ObjectParameter("search_value", search_value) :
                new ObjectParameter("search_value", typeof(string));

            var pageParameter = page.HasValue ?
                new ObjectParameter("page", page) :
                new ObjectParameter("page", typeof(int));

            var page_sizeParameter = page_size.HasValue ?
                new ObjectParameter("page_size", page_size) :
                new ObjectParameter("page_size", typeof(int));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_home_applicant_list_3_Result>("sp_select_home_applicant_list_3", id_orgParameter, id_sop_typeParameter, id_jobParameter, search_valueParameter, pageParameter, page_sizeParameter);
        }

        /// <summary>
        /// The parameter is named p_id_tx_license, not p_id_trx_license, because it must match this
        /// function import. The method returns nullable ints, so FirstOrDefault() gives null both
        /// for no row and for a NULL value.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_wf_completed_init(string p_id_tx_license)
        {
            var p_id_tx_licenseParameter = p_id_tx_license != null ?
                new ObjectParameter("p_id_tx_license", p_id_tx_license) :
                new ObjectParameter("p_id_tx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_wf_completed_init", p_id_tx_licenseParameter);
        }
    
        /// <summary>
        /// total_data is a Nullable&lt;int&gt;. A value such as 15 is sent as an int, and null
        /// sends an int-typed NULL. The method returns the rows-affected count.
        /// </summary>
        public virtual int sp_insert_trx_menu_history(string id_wf_status, Nullable<int> total_data, string created_by)
        {
            var id_wf_statusParameter = id_wf_status != null ?
                new ObjectParameter("id_wf_status", id_wf_status) :
                new ObjectParameter("id_wf_status", typeof(string));
    
            var total_dataParameter = total_data.HasValue ?
                new ObjectParameter("total_data", total_data) :
                new ObjectParameter("total_data", typeof(int));
    
            var created_byParameter = created_by != null ?
                new ObjectParameter("created_by", created_by) :
                new ObjectParameter("created_by", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_insert_trx_menu_history", id_wf_statusParameter, total_dataParameter, created_byParameter);
        }

        /// <summary>
        /// The two flags are independent nullable bools. Example: is_history = true with is_active
        /// = null sends true and a bool-typed NULL, not false, so callers must pass false
        /// explicitly when they mean it.
        /// </summary>
        public virtual int sp_set_active_by_ishistory(string id_trx_license, Nullable<bool> is_history, Nullable<bool> is_active)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            var is_historyParameter = is_history.HasValue ?
                new ObjectParameter("is_history", is_history) :
                new ObjectParameter("is_history", typeof(bool));
    
            var is_activeParameter = is_active.HasValue ?
                new ObjectParameter("is_active", is_active) :
                new ObjectParameter("is_active", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_set_active_by_ishistory", id_trx_licenseParameter, is_historyParameter, is_activeParameter);
        }
    
        /// <summary>
        /// The single type filter is a Nullable&lt;int&gt;, and null is sent as an int-typed NULL.
        /// Rows are returned as sp_select_applicant_license_Result.
        /// </summary>
        public virtual ObjectResult<sp_select_applicant_license_Result> sp_select_applicant_license(Nullable<int> type)
        {
            var typeParameter = type.HasValue ?
                new ObjectParameter("type", type) :
                new ObjectParameter("type", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_applicant_license_Result>("sp_select_applicant_license", typeParameter);
        }
    
        /// <summary>
        /// Takes an applicant id and a license type as strings. Note the parameter is license_type
        /// here, while related wrappers use id_license_type.
        /// </summary>
        public virtual ObjectResult<sp_select_license_no_by_license_type_Result> sp_select_license_no_by_license_type(string id_applicant, string license_type)
        {
            var id_applicantParameter = id_applicant != null ?
                new ObjectParameter("id_applicant", id_applicant) :
                new ObjectParameter("id_applicant", typeof(string));
    
            var license_typeParameter = license_type != null ?
                new ObjectParameter("license_type", license_type) :
                new ObjectParameter("license_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_select_license_no_by_license_type_Result>("sp_select_license_no_by_license_type", id_applicantParameter, license_typeParameter);
        }
    
        /// <summary>
        /// Non-query call keyed by one license id. Entities of the affected sets already loaded in
        /// this context keep their old values until reloaded or re-queried through a new context.
        /// </summary>
        public virtual int sp_set_trx_to_mst_license(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_set_trx_to_mst_license", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Takes one license type string and returns mapping rows as
        /// sp_get_mapping_licensetypeandwti_by_licensetypeid_Result.
        /// </summary>
        public virtual ObjectResult<sp_get_mapping_licensetypeandwti_by_licensetypeid_Result> sp_get_mapping_licensetypeandwti_by_licensetypeid(string license_type)
        {
            var license_typeParameter = license_type != null ?
                new ObjectParameter("license_type", license_type) :
                new ObjectParameter("license_type", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_mapping_licensetypeandwti_by_licensetypeid_Result>("sp_get_mapping_licensetypeandwti_by_licensetypeid", license_typeParameter);
        }

        /// <summary>
        /// Takes three string filters: applicant id, license number and license type id. Any of
        /// them may be NULL, and the procedure decides how NULL filters are treated.
        /// </summary>
        public virtual ObjectResult<sp_get_license_Result> sp_get_license(string id_applicant, string license_no, string id_license_type)
        {
            var id_applicantParameter = id_applicant != null ?
                new ObjectParameter("id_applicant", id_applicant) :
                new ObjectParameter("id_applicant", typeof(string));
    
            var license_noParameter = license_no != null ?
                new ObjectParameter("license_no", license_no) :
                new ObjectParameter("license_no", typeof(string));
    
            var id_license_typeParameter = id_license_type != null ?
                new ObjectParameter("id_license_type", id_license_type) :
                new ObjectParameter("id_license_type", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_Result>("sp_get_license", id_applicantParameter, license_noParameter, id_license_typeParameter);
        }
    
        /// <summary>
        /// This wrapper and the next five each take one id_trx_license and differ only in the
        /// function import and result type they map.
        /// </summary>
        public virtual ObjectResult<sp_get_license_aircraft_category_rating_Result> sp_get_license_aircraft_category_rating(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_aircraft_category_rating_Result>("sp_get_license_aircraft_category_rating", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Same single-id form as the category-rating wrapper above, returning
        /// sp_get_license_aircraft_type_rating_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_get_license_aircraft_type_rating_Result> sp_get_license_aircraft_type_rating(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_aircraft_type_rating_Result>("sp_get_license_aircraft_type_rating", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Single-id query returning sp_get_license_ppc_Result rows; an empty result means the
        /// procedure returned no rows for that id.
        /// </summary>
        public virtual ObjectResult<sp_get_license_ppc_Result> sp_get_license_ppc(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_ppc_Result>("sp_get_license_ppc", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Single-id query returning sp_get_license_instrument_rating_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_get_license_instrument_rating_Result> sp_get_license_instrument_rating(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_instrument_rating_Result>("sp_get_license_instrument_rating", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Single-id query returning sp_get_license_medical_certificate_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_get_license_medical_certificate_Result> sp_get_license_medical_certificate(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_medical_certificate_Result>("sp_get_license_medical_certificate", id_trx_licenseParameter);
        }
    
        /// <summary>
        /// Last of the single-id license queries, returning sp_get_license_epc_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_get_license_epc_Result> sp_get_license_epc(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_license_epc_Result>("sp_get_license_epc", id_trx_licenseParameter);
        }

        /// <summary>
        /// Non-query call keyed by one license id that returns the rows-affected count. It runs on
        /// the context's connection immediately, outside SaveChanges, so pending edits to the
        /// technical sets are not written first.
        /// </summary>
        public virtual int sp_cleanup_trx_license_technical(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_cleanup_trx_license_technical", id_trx_licenseParameter);
        }

        /// <summary>
        /// Non-query call taking one license id. When it is used together with
        /// sp_cleanup_trx_license_technical, the order of the two calls is up to the caller; the
        /// two are independent here and share no transaction unless the caller opens one on this
        /// context.
        /// </summary>
        public virtual int sp_set_trx_licensetechnical_to_trx_license(string id_trx_license)
        {
            var id_trx_licenseParameter = id_trx_license != null ?
                new ObjectParameter("id_trx_license", id_trx_license) :
                new ObjectParameter("id_trx_license", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_set_trx_licensetechnical_to_trx_license", id_trx_licenseParameter);
        }

        /// <summary>
        /// Takes the same username and id_org as sp_get_checkout_list, but maps to
        /// sp_get_checkout_list_wf_Result, so the two result types are not interchangeable.
        /// </summary>
        public virtual ObjectResult<sp_get_checkout_list_wf_Result> sp_get_checkout_list_wf(string username, string id_org)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));

            var id_orgParameter = id_org != null ?
                new ObjectParameter("id_org", id_org) :
                new ObjectParameter("id_org", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_checkout_list_wf_Result>("sp_get_checkout_list_wf", usernameParameter, id_orgParameter);
        }

        /// <summary>
        /// The third sidebar wrapper, keyed by username, with its own result type
        /// sp_get_lookup_sidebar_technical_Result.
        /// </summary>
        public virtual ObjectResult<sp_get_lookup_sidebar_technical_Result> sp_get_lookup_sidebar_technical(string username)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("username", username) :
                new ObjectParameter("username", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_get_lookup_sidebar_technical_Result>("sp_get_lookup_sidebar_technical", usernameParameter);
        }

        /// <summary>
        /// Internal-user query over a separate function import, taking p_app_group, p_id_wf_status
        /// and p_search_value just as sp_wf_select_trx_license_by_status_for_user_internal does.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_licensetechnical_by_status_for_user_internal_Result> sp_wf_select_trx_licensetechnical_by_status_for_user_internal(string p_app_group, string p_id_wf_status, string p_search_value)
        {
            var p_app_groupParameter = p_app_group != null ?
                new ObjectParameter("p_app_group", p_app_group) :
                new ObjectParameter("p_app_group", typeof(string));

            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));

            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_licensetechnical_by_status_for_user_internal_Result>("sp_wf_select_trx_licensetechnical_by_status_for_user_internal", p_app_groupParameter, p_id_wf_statusParameter, p_search_valueParameter);
        }

        /// <summary>
        /// External-user counterpart of the wrapper above. It is keyed by p_username, and like
        /// every query wrapper here it returns a once-only ObjectResult that should be materialized
        /// if read more than once.
        /// </summary>
        public virtual ObjectResult<sp_wf_select_trx_licensetechnical_by_status_for_user_external_Result> sp_wf_select_trx_licensetechnical_by_status_for_user_external(string p_username, string p_id_wf_status, string p_search_value)
        {
            var p_usernameParameter = p_username != null ?
                new ObjectParameter("p_username", p_username) :
                new ObjectParameter("p_username", typeof(string));

            var p_id_wf_statusParameter = p_id_wf_status != null ?
                new ObjectParameter("p_id_wf_status", p_id_wf_status) :
                new ObjectParameter("p_id_wf_status", typeof(string));

            var p_search_valueParameter = p_search_value != null ?
                new ObjectParameter("p_search_value", p_search_value) :
                new ObjectParameter("p_search_value", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_wf_select_trx_licensetechnical_by_status_for_user_external_Result>("sp_wf_select_trx_licensetechnical_by_status_for_user_external", p_usernameParameter, p_id_wf_statusParameter, p_search_valueParameter);
        }
    }
}
