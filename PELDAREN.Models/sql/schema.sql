-- Tables of the licensing database (PostgreSQL 15): one per entity set of ModelDB (DbEntities), the same tables
-- that UserContext (ASP.NET Identity, code first) maps: t_mst_user_login, t_mst_role, t_mst_maping_user_role,
-- t_mst_maping_user_login, t_mst_maping_user_claim. Column types follow ModelDB.ssdl.

CREATE TABLE t_log_mst_applicant (
    id_log_applicant text NOT NULL,
    id_applicant text,
    id_action text,
    notes int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_log_applicant)
);
CREATE TABLE t_log_mst_user (
    id_log_user text NOT NULL,
    id_user text,
    id_action text,
    notes int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_log_user)
);
CREATE TABLE t_log_registration (
    id_log_reg text NOT NULL,
    id_reg text,
    id_action text,
    notes text,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_log_reg)
);
CREATE TABLE t_log_sla (
    id_log_sla text NOT NULL,
    id_trx_license text,
    id_user text,
    open_datetime timestamp,
    do_action_datetime timestamp,
    total_time_in_seconds int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_log_sla)
);
CREATE TABLE t_log_wf_activity (
    id_log_wf_act text NOT NULL,
    id_trx_license text,
    wf_sn text,
    id_wf_status text,
    id_action text,
    id_approval_group text,
    is_revised bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_log_wf_act)
);
CREATE TABLE t_map_org_applicant (
    id_applicant text NOT NULL,
    id_org text NOT NULL,
    PRIMARY KEY (id_applicant, id_org)
);
CREATE TABLE t_map_user_org (
    id_user text NOT NULL,
    id_org text NOT NULL,
    id_user_group text,
    is_default_org int4 NOT NULL,
    is_active int4 NOT NULL,
    PRIMARY KEY (id_user, id_org)
);
CREATE TABLE t_mst_aircraft_type (
    id_mst_aircraft_type text NOT NULL,
    aircraft_type text,
    icao_code text,
    id_manufacturer text,
    description text,
    is_active int4,
    created_by text,
    creation_date timestamp,
    updated_by text,
    updated_date timestamp,
    aircraft_category text,
    pilot_foo_rating text,
    fa_rating text,
    ame_rating text,
    group_category text,
    PRIMARY KEY (id_mst_aircraft_type)
);
CREATE TABLE t_mst_applicant (
    id_applicant text NOT NULL,
    id_org_type text,
    id_org text,
    fullname text,
    applicant_nik text,
    emp_no text,
    id_job text,
    id_identity_type text,
    identity_number text,
    place_of_birth text,
    birth_date timestamp,
    id_gender text,
    id_hair_color text,
    id_eyes_color text,
    height int4,
    weight int4,
    id_nationality text,
    id_state text,
    id_district text,
    id_subdist text,
    id_village text,
    address text,
    address_rt text,
    address_rw text,
    pos_code text,
    phone_number text,
    npwp_number text,
    email_address text,
    radio_telephone_number text,
    photo_file bytea,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    email text,
    name text,
    is_email_verified int4,
    id_user_created text,
    dt_created_utc timestamp,
    id_user_modified text,
    dt_modified_utc timestamp,
    radio_phone_number text,
    PRIMARY KEY (id_applicant)
);
CREATE TABLE t_mst_applicant_doc (
    id_applicant_doc text NOT NULL,
    id_applicant text,
    id_doc_category text,
    doc_no text,
    applicant_doc_name text,
    applicant_doc_file bytea,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_applicant_doc)
);
CREATE TABLE t_mst_applicant_mutation (
    id_mutation uuid NOT NULL,
    id_applicant text,
    applicant_name text,
    id_org_old text,
    id_org_new text,
    actived_date timestamp NOT NULL,
    id_last_mst_license text,
    last_license_number text,
    last_license_doc bytea,
    letter_recruitment bytea,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mutation)
);
CREATE TABLE t_mst_approval_group (
    id_approval_group text NOT NULL,
    group_code text,
    group_name text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_approval_group)
);
CREATE TABLE t_mst_approval_group_member (
    id_member text NOT NULL,
    id_approval_group text,
    id_user text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_member)
);
CREATE TABLE t_mst_doc_category_confluent_ddl (
    id_doc_category_confluent text NOT NULL,
    doc_category_confluent_name text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_doc_category_confluent)
);
CREATE TABLE t_mst_email_template (
    code text NOT NULL,
    mail_subject_template text,
    mail_body_template text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (code)
);
CREATE TABLE t_mst_exam_grade (
    id_grade text NOT NULL,
    grade_min int4,
    grade_max int4,
    grade_value text,
    is_pass bool,
    is_active bool,
    created_by text,
    PRIMARY KEY (id_grade)
);
CREATE TABLE t_mst_exm_theory (
    id_exm_theory text NOT NULL,
    id_mst_license text,
    seq int4 NOT NULL,
    theory_desc text,
    PRIMARY KEY (id_exm_theory)
);
CREATE TABLE t_mst_hl_license_category (
    id_hl_lic_category text NOT NULL,
    id_license_category text,
    id_application text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_hl_lic_category)
);
CREATE TABLE t_mst_hl_license_type (
    id_hl_lic_type text NOT NULL,
    id_hl_lic_category text,
    id_license_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_hl_lic_type)
);
CREATE TABLE t_mst_hl_sop_type (
    id_hl_sop_type text NOT NULL,
    id_hl_lic_type text,
    id_sop_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_hl_sop_type)
);
CREATE TABLE t_mst_job (
    id_job text NOT NULL,
    job_name text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_job)
);
CREATE TABLE t_mst_job_access (
    id_access text NOT NULL,
    id_job text,
    id_hl_lic_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_access)
);
CREATE TABLE t_mst_lic_aircraft_category_rating (
    id_mst_category_rating text NOT NULL,
    id_mst_license text,
    id_class_rating text,
    issued_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_category_rating)
);
CREATE TABLE t_mst_lic_aircraft_type_rating (
    id_mst_type_rating text NOT NULL,
    id_mst_license text,
    id_type_rating text,
    type_rating_name text,
    issued_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_type_rating)
);
CREATE TABLE t_mst_lic_aviation_security (
    id_mst_aviation_security text NOT NULL,
    id_mst_license text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_aviation_security)
);
CREATE TABLE t_mst_lic_competency_check (
    id_mst_lic_competency_check text NOT NULL,
    id_mst_license text,
    id_ratting text,
    id_air_sim_type text,
    rating text,
    checked_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_competency_check)
);
CREATE TABLE t_mst_lic_crew_emergency_training (
    id_mst_emergency_training text NOT NULL,
    id_mst_license text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_emergency_training)
);
CREATE TABLE t_mst_lic_crew_resource_management (
    id_mst_crew_rsc_mgt text NOT NULL,
    id_mst_license text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_crew_rsc_mgt)
);
CREATE TABLE t_mst_lic_dangerous_goods (
    id_mst_dangerous_goods text NOT NULL,
    id_mst_license text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_dangerous_goods)
);
CREATE TABLE t_mst_lic_dispatch_resource_management (
    id_mst_dispatch_rsc_mgt text NOT NULL,
    id_mst_license text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_dispatch_rsc_mgt)
);
CREATE TABLE t_mst_lic_epc (
    id_mst_lic_epc text NOT NULL,
    id_mst_license text,
    id_license_type text,
    id_sop_type text,
    level int2,
    date_of_exam timestamp,
    expiry_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_epc)
);
CREATE TABLE t_mst_lic_exam_basic_certificate (
    id_mst_lic_basic_certificate text NOT NULL,
    id_mst_license text,
    id_basic_certificate text,
    exam_number text,
    exam_date timestamp,
    exam_place text,
    is_selected bool NOT NULL,
    is_passed bool,
    total_score text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_basic_certificate)
);
CREATE TABLE t_mst_lic_exam_basic_training (
    id_mst_exam_basic_training text NOT NULL,
    id_mst_license text,
    id_type_basic_training text,
    name_of_school text,
    place_of_school text,
    duration_training text,
    year_training text,
    result_training text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_exam_basic_training)
);
CREATE TABLE t_mst_lic_exam_periode (
    id_exam_periode text NOT NULL,
    id_sop_type text,
    exam_date timestamp,
    place_exam text,
    quota int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_exam_periode)
);
CREATE TABLE t_mst_lic_familiarization_flight (
    id_mst_familiarization_flight text NOT NULL,
    id_mst_license text,
    id_rating text,
    group_type_rating text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_familiarization_flight)
);
CREATE TABLE t_mst_lic_flight_instructor (
    id_mst_lic_flight_instructor text NOT NULL,
    id_mst_license text,
    category_code text,
    cfi_number text,
    valid_from_date timestamp,
    valid_until_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_flight_instructor)
);
CREATE TABLE t_mst_lic_instrument_rating (
    id_mst_lic_instrument_rating text NOT NULL,
    id_mst_license text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_instrument_rating)
);
CREATE TABLE t_mst_lic_medical_certificate (
    id_trx_lic_med_certi text NOT NULL,
    id_mst_license text,
    med_certi_no text,
    from_date timestamp,
    until_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_med_certi)
);
CREATE TABLE t_mst_lic_ppc (
    id_mst_lic_ppc text NOT NULL,
    id_mst_license text,
    id_ppc_type_rating text,
    ppc_type_rating text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    ppc_pic text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_ppc)
);
CREATE TABLE t_mst_lic_recurrent_type_of_aircraft (
    id_mst_recurrent_type text NOT NULL,
    id_mst_license text,
    id_rating text,
    rating text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_recurrent_type)
);
CREATE TABLE t_mst_lic_toefl_certificate (
    id_mst_lic_toefl text NOT NULL,
    id_mst_license text,
    toefl_certi_no text,
    toefl_test_score int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_toefl)
);
CREATE TABLE t_mst_lic_validation (
    id_mst_lic_validation text NOT NULL,
    id_mst_license text,
    id_validation_type text,
    id_position text,
    state_of_issue text,
    pic_validation text,
    first_officer_validation text,
    from_check_date timestamp,
    until_check_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    id_lic_type_validation text,
    PRIMARY KEY (id_mst_lic_validation)
);
CREATE TABLE t_mst_lic_written_exam (
    id_mst_lic_written_exam text NOT NULL,
    id_mst_license text,
    medical_valid_from_date timestamp,
    medical_valid_to_date timestamp,
    total_flight_hour int4,
    is_have_license bool,
    license_name text,
    license_number text,
    total_score int2,
    grade_score text,
    is_pass bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    date_exam timestamp,
    place_exam text,
    note_exam text,
    exam_number int4,
    PRIMARY KEY (id_mst_lic_written_exam)
);
CREATE TABLE t_mst_lic_written_exam_result (
    id_mst_lic_exam_result text NOT NULL,
    id_mst_license text,
    id_subject text,
    result_value int2 NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_exam_result)
);
CREATE TABLE t_mst_license (
    id_mst_license text NOT NULL,
    id_trx_license text,
    id_license_category text,
    id_license_type text,
    id_sop_type text,
    id_applicant text,
    aircraft_category_rating text,
    aircraft_type_rating text,
    license_no text,
    radio_phone_no text,
    total_flying_hours int4,
    remarks_references text,
    endorsement_limitation text,
    notes text,
    id_issued_sop_type text,
    lic_issued_license_no text,
    lic_issued_date timestamp,
    lic_expired_date timestamp,
    lic_total_payment numeric,
    reg_no text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_license)
);
CREATE TABLE t_mst_license_expired (
    id_mst_license_expired text NOT NULL,
    id_license_type text,
    expired_year int2,
    expired_month int2,
    expired_day int2,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_license_expired)
);
CREATE TABLE t_mst_license_his (
    id_mst_license_his text NOT NULL,
    id_mst_license text,
    id_mst_license_old text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_license_his)
);
CREATE TABLE t_mst_license_price (
    id_mst_lic_price text NOT NULL,
    id_sop_type text,
    id_sub_license text,
    id_sub_license_old text,
    per_lic_price numeric,
    per_lic_price_old numeric,
    is_active bool,
    description text,
    lic_unit text,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_price)
);
CREATE TABLE t_mst_license_price_dtl (
    id_mst_lic_price_dtl text NOT NULL,
    id_mst_lic_price text,
    price_name text,
    per_lic_price numeric,
    simponi_code text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_price_dtl)
);
CREATE TABLE t_mst_license_seq_number (
    id_mst_lic_seq_no text NOT NULL,
    id_lic_type text,
    lic_prefix_1 text,
    lic_prefix_2 text,
    lic_sequence_no int8,
    lic_suffix_1 text,
    lic_suffix_2 text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_seq_no)
);
CREATE TABLE t_mst_license_seq_reg_number (
    id_mst_lic_seq_reg_no text NOT NULL,
    id_reg_type text,
    reg_prefix text,
    reg_sequence_no int8,
    reg_year int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_lic_seq_reg_no)
);
CREATE TABLE t_mst_license_upload (
    id_mst_license_upload text NOT NULL,
    id_mst_license text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_license_upload)
);
CREATE TABLE t_mst_loc_country (
    id_country text NOT NULL,
    country_name text,
    country_code text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_country)
);
CREATE TABLE t_mst_loc_district (
    id_district text NOT NULL,
    id_state text,
    district_name text,
    district_code text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    gov_district_code int4,
    gov_state_code int4,
    PRIMARY KEY (id_district)
);
CREATE TABLE t_mst_loc_state (
    id_state text NOT NULL,
    id_country text,
    state_name text,
    state_code text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    gov_state_code int4 NOT NULL,
    PRIMARY KEY (id_state)
);
CREATE TABLE t_mst_loc_subdistrict (
    id_subdist text NOT NULL,
    id_district text,
    subdist_name text,
    subdist_code text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    gov_subdist_code int4,
    gov_district_code int4,
    PRIMARY KEY (id_subdist)
);
CREATE TABLE t_mst_loc_village (
    id_village text NOT NULL,
    id_subdist text,
    village_name text,
    village_code text,
    postal_code text,
    description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    gov_village_code numeric,
    gov_subdist_code numeric,
    PRIMARY KEY (id_village)
);
CREATE TABLE t_mst_lookup (
    id_lookup text NOT NULL,
    lookup_group text,
    lookup_abbr text,
    lookup_value text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_lookup)
);
CREATE TABLE t_mst_manufacturer (
    id_manufacturer text NOT NULL,
    id_nationality text,
    manufacturer_code text,
    manufacturer_name text,
    address text,
    telp_no text,
    fax_no text,
    email text,
    website text,
    creation_date timestamp,
    update_by text,
    is_active int4,
    created_by text,
    updated_date timestamp,
    PRIMARY KEY (id_manufacturer)
);
CREATE TABLE t_mst_mapping_activity_wf (
    id_mapping_activity_wf text NOT NULL,
    id_wf_activity text,
    action_y_label text,
    action_n_label text,
    action_r_label text,
    updated_dated timestamp,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    PRIMARY KEY (id_mapping_activity_wf)
);
CREATE TABLE t_mst_mapping_aircraft_approval (
    id_mst_mapping_aircraft_approval uuid NOT NULL,
    id_sop_type_aircarft text,
    id_approval_group text,
    disposition int4 NOT NULL,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_mapping_aircraft_approval)
);
CREATE TABLE t_mst_mapping_aircraft_approval_dtl (
    id_mst_map_aircraft_app_dtl uuid NOT NULL,
    id_mst_mapping_aircraft_approval uuid NOT NULL,
    id_approval_group text,
    is_approved bool NOT NULL,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_map_aircraft_app_dtl)
);
CREATE TABLE t_mst_mapping_basic_sertificate (
    id_mapping_basic_sertificate text NOT NULL,
    id_sop_type text,
    id_basic_sertificate text,
    doc_order int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_basic_sertificate)
);
CREATE TABLE t_mst_mapping_form (
    id_form text NOT NULL,
    id_hl_sop_type text,
    form_activity_wf text,
    form_name text,
    form_title text,
    form_controller text,
    form_action text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_form)
);
CREATE TABLE t_mst_mapping_licensetype_wti (
    id_mapping_licensetype_wti text NOT NULL,
    id_license_type text,
    id_sop_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_licensetype_wti)
);
CREATE TABLE t_mst_mapping_org_approval (
    id_mapping_org_approval text NOT NULL,
    id_sop_type text,
    id_phase text,
    id_approval_group text,
    disposition int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_org_approval)
);
CREATE TABLE t_mst_mapping_org_type_job (
    id_mapping_org_type_job text NOT NULL,
    id_org_type text,
    id_job text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_org_type_job)
);
CREATE TABLE t_mst_mapping_req_license_type (
    id_mapping_req_license_type text NOT NULL,
    id_license_category text,
    id_license_type text,
    id_sop_type text,
    id_req_license_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_req_license_type)
);
CREATE TABLE t_mst_mapping_role_menu (
    id_maping_role_id uuid NOT NULL,
    id_role uuid NOT NULL,
    id_menu uuid NOT NULL,
    PRIMARY KEY (id_maping_role_id)
);
CREATE TABLE t_mst_mapping_role_wf (
    id_mapping_role_wf text NOT NULL,
    id_role uuid NOT NULL,
    id_sop_type text,
    id_wf_activity text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_role_wf)
);
CREATE TABLE t_mst_mapping_skill_less_time (
    id_mapping_skill_less_time text NOT NULL,
    id_sop_type text,
    id_skill_type text,
    less_years int4 NOT NULL,
    less_months int4 NOT NULL,
    less_days int4 NOT NULL,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_skill_less_time)
);
CREATE TABLE t_mst_mapping_sop_approval (
    id_mapping_sop_approval text NOT NULL,
    id_sop_type text,
    id_wf_activity text,
    id_approval_group text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_sop_approval)
);
CREATE TABLE t_mst_mapping_sop_category (
    id_mapping_sop_category text NOT NULL,
    id_sop_type text,
    id_license_category text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_sop_category)
);
CREATE TABLE t_mst_mapping_sop_document (
    id_mapping_sop_document text NOT NULL,
    id_sop_type text,
    id_doc_category text,
    doc_order int4,
    is_mandatory bool,
    custom_filter text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_sop_document)
);
CREATE TABLE t_mst_mapping_sop_medical_class (
    id_mst_mapping_sop_medical_class text NOT NULL,
    id_sop_type text,
    id_medical_class text,
    order_data int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_mapping_sop_medical_class)
);
CREATE TABLE t_mst_mapping_sop_subject (
    id_mapping_sop_subject text NOT NULL,
    id_sop_type text,
    id_subject text,
    order_data int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_sop_subject)
);
CREATE TABLE t_mst_mapping_sop_wf (
    id_mapping_sop_wf text NOT NULL,
    id_sop_type text,
    wf_name text,
    form_url text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mapping_sop_wf)
);
CREATE TABLE t_mst_menu (
    id_menu uuid NOT NULL,
    menu_type text,
    menu_name text,
    menu_title text,
    menu_icon text,
    menu_action text,
    menu_controller text,
    menu_params text,
    is_notification bool NOT NULL,
    parent_id uuid,
    menu_order int2,
    is_sa bool NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_menu)
);
CREATE TABLE t_mst_organization (
    id_org text NOT NULL,
    id_trx_org text,
    id_org_parent text,
    id_org_certificate text,
    id_org_type text,
    id_sop_type text,
    org_code text,
    org_name text,
    id_country text,
    id_state text,
    id_district text,
    id_subdistrict text,
    id_village text,
    address text,
    address_rt text,
    address_rw text,
    org_npwp_no text,
    org_tdp_no text,
    org_phone_no text,
    org_fax_no text,
    org_website text,
    owner_fullname text,
    proposed_startup_date timestamp,
    proposed_type_operation text,
    airline_type text,
    aircraft_type_model text,
    main_base text,
    registration_number text,
    license_number text,
    license_valid_date timestamp,
    notes text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    aoc_type text,
    PRIMARY KEY (id_org)
);
CREATE TABLE t_mst_organization_airline_type (
    id_mst_org_airline_type uuid NOT NULL,
    id_mst_org text,
    id_airline_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_org_airline_type)
);
CREATE TABLE t_mst_organization_certificate (
    id_org_certificate text NOT NULL,
    id_org_type text,
    org_certificate_name text,
    org_certificate_no text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_org_certificate)
);
CREATE TABLE t_mst_organization_doc (
    id_org_doc text NOT NULL,
    id_org text,
    id_doc_category text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int8,
    is_satisfied bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_org_doc)
);
CREATE TABLE t_mst_parameter (
    id_parameter text NOT NULL,
    param_value text,
    param_description text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_parameter)
);
CREATE TABLE t_mst_report (
    id_report text NOT NULL,
    id_sop_type text,
    report_url text,
    is_active bool NOT NULL,
    created_by text,
    created_dt timestamp NOT NULL,
    updated_by text,
    updated_dt timestamp,
    PRIMARY KEY (id_report)
);
CREATE TABLE t_mst_req_flying_privileges (
    id_req_flying_privileges text NOT NULL,
    id_mst_license text,
    seq int4 NOT NULL,
    desc_2 text,
    condition1 text,
    condition2 text,
    condition3 text,
    PRIMARY KEY (id_req_flying_privileges)
);
CREATE TABLE t_mst_role (
    "Id" uuid NOT NULL,
    role_name text,
    description text,
    is_sa bool NOT NULL DEFAULT false,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp NOT NULL,
    updated_by text,
    updated_date timestamp NOT NULL,
    "Name" text,
    PRIMARY KEY ("Id")
);
CREATE TABLE t_mst_uploaded_document (
    id_mst_uploaded_doc text NOT NULL,
    id_mst_license text,
    id_doc_category text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int4,
    is_satisfied bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_mst_uploaded_doc)
);
CREATE TABLE t_mst_user (
    id_user text NOT NULL,
    id_login uuid,
    id_reg text,
    id_org_type text,
    id_org text,
    id_org_other_value text,
    id_role uuid,
    fullname text,
    id_gender text,
    place_of_birth text,
    date_of_birth timestamp,
    id_nationality text,
    id_state text,
    id_district text,
    id_subdist text,
    id_village text,
    address text,
    address_rt text,
    address_rw text,
    pos_code text,
    employee_number text,
    npwp_number text,
    phone_number text,
    mobile_number text,
    fax_number text,
    extension_number text,
    email_address text,
    id_card_number text,
    image_user bytea,
    id_card_number_file bytea,
    letter_of_assignment_file bytea,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    username text,
    email text,
    first_name text,
    hashed_password text,
    salt text,
    id_user_created text,
    nrp text,
    birth_place text,
    gender text,
    education text,
    home_address text,
    home_telp text,
    home_city text,
    office_address text,
    office_telp text,
    rank text,
    position text,
    providers_code text,
    providers_name text,
    religion text,
    maritalstatus text,
    status text,
    corps_code text,
    status_ketika_annevklas text,
    title_depan text,
    title_belakang text,
    satker_code text,
    satker_name text,
    satker_parent_code text,
    satker_parent_name text,
    agency text,
    "agencyCode" text,
    home_province text,
    home_county text,
    home_dorp text,
    home_village text,
    home_zipcode text,
    office_province text,
    office_county text,
    office_dorp text,
    office_village text,
    office_zipcode text,
    npwp text,
    nama_bank text,
    no_rek_bank text,
    birth_date timestamp,
    tgl_pengangkatan timestamp,
    tgl_pensiun timestamp,
    "isDophiDho" bool,
    is_external bool,
    is_email_verified int4,
    dt_created_utc timestamp,
    PRIMARY KEY (id_user)
);
CREATE TABLE t_mst_user_doc (
    id_user_doc text NOT NULL,
    id_user text,
    id_doc_category text,
    user_doc_no text,
    user_doc_name text,
    user_doc_file bytea,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_user_doc)
);
CREATE TABLE t_mst_user_login (
    "Id" uuid NOT NULL,
    "IdUserType" text,
    "FullName" text,
    "UserName" text,
    "ReviseNote" text,
    "IsApproved" bool NOT NULL,
    "IsRevised" bool NOT NULL,
    "IsSubscribed" bool NOT NULL,
    image_user bytea,
    id_card_number bytea,
    letter_of_assignment bytea,
    "Email" text,
    "EmailConfirmed" bool NOT NULL,
    "PasswordHash" text,
    "SecurityStamp" text,
    "PhoneNumber" text,
    "PhoneNumberConfirmed" bool NOT NULL,
    "TwoFactorEnabled" bool NOT NULL,
    "LockoutEndDateUtc" timestamp,
    "LockoutEnabled" bool NOT NULL,
    "AccessFailedCount" int4 NOT NULL,
    is_active bool NOT NULL DEFAULT false,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    "IsActive" bool DEFAULT true,
    PRIMARY KEY ("Id")
);
CREATE TABLE t_mst_wf_activity (
    id_wf_activity text NOT NULL,
    id_sop_type text,
    form_url text,
    description text,
    wf_process_name text,
    sla_in_hour numeric,
    PRIMARY KEY (id_wf_activity)
);
CREATE TABLE t_sa_role (
    id uuid NOT NULL,
    role_name text,
    PRIMARY KEY (id)
);
CREATE TABLE t_trx_aircraft (
    id_trx_aircraft text NOT NULL,
    id_org text,
    id_license_type_aircraft text,
    id_sop_type_aircraft text,
    id_manufacturer text,
    id_product_type text,
    id_category_type text,
    id_mst_aircraft_type text,
    type_name text,
    aircraft_registration_number text,
    aircraft_deliveri_code text,
    aircraft_number text,
    aircarft_notes text,
    date_of_applicant timestamp,
    date_of_issuance timestamp,
    date_of_revision timestamp,
    expire_date timestamp,
    id_wf_status text,
    is_draft bool,
    is_active bool,
    approved_code text,
    approved_by text,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft)
);
CREATE TABLE t_trx_aircraft_approval (
    id_trx_aircraft_approval text NOT NULL,
    id_approval_group text,
    id_approval_status text,
    id_user text,
    id_trx_aircraft text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft_approval)
);
CREATE TABLE t_trx_aircraft_details (
    id_trx_aircraft_details text NOT NULL,
    id_trx_aircraft text,
    aircraft_description text,
    aircraft_weight int4,
    engine_manufacture_name text,
    engine_type_manufacture_name text,
    flight_endurance text,
    max_landing_weight text,
    max_takeoff_weight text,
    min_amount_pilot int4,
    number_of_seats int4,
    powerplan_manufacture text,
    propeller_manufacture text,
    propeller_number text,
    propeller_type_manufacture_name text,
    state_operating_his_ownership text,
    total_engine int4,
    total_flight_hours int4,
    total_passanger int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft_details)
);
CREATE TABLE t_trx_aircraft_doc (
    id_trx_aircraft_doc text NOT NULL,
    id_doc_category text,
    id_trx_aircraft text,
    doc_file_data bytea,
    doc_file_extension text,
    doc_file_name text,
    doc_file_size int8,
    is_satisfied bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft_doc)
);
CREATE TABLE t_trx_aircraft_doc_other (
    id_trx_aircraft_doc_other text NOT NULL,
    id_doc_category text,
    id_trx_aircraft text,
    doc_file_data bytea,
    doc_file_extension text,
    doc_file_name text,
    doc_file_size int8,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft_doc_other)
);
CREATE TABLE t_trx_aircraft_doc_remark (
    id_trx_aircraft_doc_remarks text NOT NULL,
    id_trx_aircraft_doc text,
    doc_remark text,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_trx_aircraft_doc_remarks)
);
CREATE TABLE t_trx_aircraft_notes (
    id_trx_aircraft_notes text NOT NULL,
    id_trx_aircraft text,
    is_draft bool,
    notes text,
    wf_sn text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aircraft_notes)
);
CREATE TABLE t_trx_applicant_mutation (
    id_trx_mutation uuid NOT NULL,
    id_applicant text,
    applicant_name text,
    id_org_old text,
    id_org_new text,
    actived_date timestamp NOT NULL,
    id_last_mst_license text,
    last_license_number text,
    last_license_doc bytea,
    letter_recruitment bytea,
    id_wf_status text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_mutation)
);
CREATE TABLE t_trx_email_in (
    id text NOT NULL,
    id_tx_email_rp text,
    email_from text,
    email_to text,
    email_cc text,
    email_subject text,
    email_body text,
    is_sent bool,
    created_dt timestamp,
    created_by text,
    updated_dt timestamp,
    updated_by text,
    PRIMARY KEY (id)
);
CREATE TABLE t_trx_email_repo (
    id text NOT NULL,
    wf_sn text,
    mail_type_code text,
    flag bool NOT NULL,
    created_dt timestamp,
    origin_db text,
    PRIMARY KEY (id)
);
CREATE TABLE t_trx_group_exam (
    id_group_exam text NOT NULL,
    group_name text,
    is_finish bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_group_exam)
);
CREATE TABLE t_trx_group_exam_dtl (
    id_group_exam_dtl text NOT NULL,
    id_group_exam text,
    id_trx_license text,
    PRIMARY KEY (id_group_exam_dtl)
);
CREATE TABLE t_trx_lic_aircraft_category_rating (
    id_trx_category_rating text NOT NULL,
    id_class_rating text,
    id_trx_license text,
    issued_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_category_rating)
);
CREATE TABLE t_trx_lic_aircraft_category_rating_technical (
    id_trx_category_rating text NOT NULL,
    id_class_rating text,
    id_trx_license text,
    issued_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_category_rating)
);
CREATE TABLE t_trx_lic_aircraft_type_rating (
    id_trx_type_rating text NOT NULL,
    id_type_rating text,
    id_trx_license text,
    issued_date timestamp,
    type_rating_name text,
    work_experience text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_type_rating)
);
CREATE TABLE t_trx_lic_aircraft_type_rating_technical (
    id_trx_type_rating text NOT NULL,
    id_type_rating text,
    id_trx_license text,
    issued_date timestamp,
    type_rating_name text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_type_rating)
);
CREATE TABLE t_trx_lic_aviation_security (
    id_trx_aviation_security text NOT NULL,
    id_trx_license text,
    expired_date timestamp,
    recurrent_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_aviation_security)
);
CREATE TABLE t_trx_lic_competency_check (
    id_trx_lic_competency_check text NOT NULL,
    id_ratting text,
    id_trx_license text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    rating text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_competency_check)
);
CREATE TABLE t_trx_lic_competency_check_technical (
    id_trx_lic_competency_check text NOT NULL,
    id_ratting text,
    id_trx_license text,
    checked_date timestamp,
    expired_date timestamp,
    rating text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_competency_check)
);
CREATE TABLE t_trx_lic_crew_emergency_training (
    id_trx_emergency_training text NOT NULL,
    id_trx_license text,
    expired_date timestamp,
    recurrent_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_emergency_training)
);
CREATE TABLE t_trx_lic_crew_resource_management (
    id_trx_crew_rsc_mgt text NOT NULL,
    id_trx_license text,
    expired_date timestamp,
    recurrent_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_crew_rsc_mgt)
);
CREATE TABLE t_trx_lic_dangerous_goods (
    id_trx_dangerous_goods text NOT NULL,
    id_trx_license text,
    expired_date timestamp,
    recurrent_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_dangerous_goods)
);
CREATE TABLE t_trx_lic_dispatch_resource_management (
    id_trx_dispatch_rsc_mgt text NOT NULL,
    id_trx_license text,
    expired_date timestamp,
    recurrent_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_dispatch_rsc_mgt)
);
CREATE TABLE t_trx_lic_epc (
    id_trx_lic_epc text NOT NULL,
    id_license_type text,
    id_sop_type text,
    id_trx_license text,
    level int2,
    date_of_exam timestamp,
    expiry_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_epc)
);
CREATE TABLE t_trx_lic_epc_technical (
    id_trx_lic_epc text NOT NULL,
    id_license_type text,
    id_sop_type text,
    id_trx_license text,
    level int2,
    date_of_exam timestamp,
    expiry_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_epc)
);
CREATE TABLE t_trx_lic_exam_basic_certificate (
    id_trx_lic_basic_certificate text NOT NULL,
    id_trx_license text,
    id_basic_certificate text,
    exam_date timestamp,
    is_passed bool,
    exam_number text,
    is_selected bool,
    exam_attandance_number text,
    exam_place text,
    total_score text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_basic_certificate)
);
CREATE TABLE t_trx_lic_exam_basic_training (
    id_trx_exam_basic_training text NOT NULL,
    id_trx_license text,
    id_type_basic_training text,
    duration_training text,
    name_of_school text,
    place_of_school text,
    result_training text,
    year_training text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_exam_basic_training)
);
CREATE TABLE t_trx_lic_familiarization_flight (
    id_trx_familiarization_flight text NOT NULL,
    id_trx_license text,
    id_rating text,
    group_type_rating text,
    recurrent_date timestamp,
    expired_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_familiarization_flight)
);
CREATE TABLE t_trx_lic_flight_instructor (
    id_trx_lic_flight_instructor text NOT NULL,
    id_trx_license text,
    category_code text,
    cfi_number text,
    valid_from_date timestamp,
    valid_until_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_flight_instructor)
);
CREATE TABLE t_trx_lic_instrument_rating (
    id_trx_lic_instrument_rating text NOT NULL,
    id_trx_license text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_instrument_rating)
);
CREATE TABLE t_trx_lic_instrument_rating_technical (
    id_trx_lic_instrument_rating text NOT NULL,
    id_trx_license text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_instrument_rating)
);
CREATE TABLE t_trx_lic_medical_certificate (
    id_trx_lic_med_certi text NOT NULL,
    id_trx_license text,
    med_certi_no text,
    from_date timestamp,
    until_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_med_certi)
);
CREATE TABLE t_trx_lic_medical_certificate_technical (
    id_trx_lic_med_certi text NOT NULL,
    id_trx_license text,
    med_certi_no text,
    from_date timestamp,
    until_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_med_certi)
);
CREATE TABLE t_trx_lic_ppc (
    id_trx_lic_ppc text NOT NULL,
    id_trx_license text,
    id_ppc_type_rating text,
    ppc_type_rating text,
    id_air_sim_type text,
    checked_date timestamp,
    expired_date timestamp,
    ppc_pic text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_ppc)
);
CREATE TABLE t_trx_lic_ppc_technical (
    id_trx_lic_ppc text NOT NULL,
    id_air_sim_type text,
    id_ppc_type_rating text,
    id_trx_license text,
    checked_date timestamp,
    expired_date timestamp,
    ppc_pic text,
    ppc_type_rating text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_ppc)
);
CREATE TABLE t_trx_lic_recurrent_type_of_aircraft (
    id_trx_recurrent_type text NOT NULL,
    id_rating text,
    id_trx_license text,
    checked_date timestamp,
    expired_date timestamp,
    rating text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_recurrent_type)
);
CREATE TABLE t_trx_lic_recurrent_type_of_aircraft_technical (
    id_trx_recurrent_type text NOT NULL,
    id_rating text,
    id_trx_license text,
    checked_date timestamp,
    expired_date timestamp,
    rating text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_recurrent_type)
);
CREATE TABLE t_trx_lic_tac (
    id_trx_lic_tac text NOT NULL,
    id_license_type text,
    id_trx_license text,
    link_tac text,
    link_tac_ro text,
    exercise_previllege text,
    original_issuance text,
    reissuace_sequal text,
    remarks text,
    valid_for text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_tac)
);
CREATE TABLE t_trx_lic_technical_note (
    id_trx_technical_note text NOT NULL,
    id_trx_license text,
    is_satisfied bool,
    technical_notes text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_technical_note)
);
CREATE TABLE t_trx_lic_toefl_certificate (
    id_trx_lic_toefl text NOT NULL,
    id_trx_license text,
    toefl_certi_no text,
    toefl_test_score int4,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_toefl)
);
CREATE TABLE t_trx_lic_validation (
    id_trx_lic_validation text NOT NULL,
    id_lic_type_validation text,
    id_position text,
    id_validation_type text,
    id_trx_license text,
    first_officer_validation text,
    from_check_date timestamp,
    pic_validation text,
    state_of_issue text,
    until_check_date timestamp,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_validation)
);
CREATE TABLE t_trx_lic_written_exam (
    id_trx_lic_written_exam text NOT NULL,
    id_trx_license text,
    medical_valid_from_date timestamp,
    exam_attandance_number text,
    medical_valid_to_date timestamp,
    total_flight_hour int4,
    is_have_license bool,
    license_name text,
    license_number text,
    total_score int2,
    grade_score text,
    is_pass bool,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    date_exam timestamp,
    place_exam text,
    note_exam text,
    exam_number int4,
    PRIMARY KEY (id_trx_lic_written_exam)
);
CREATE TABLE t_trx_lic_written_exam_result (
    id_trx_lic_exam_result text NOT NULL,
    id_trx_license text,
    id_subject text,
    result_value int2 NOT NULL,
    is_history bool NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_exam_result)
);
CREATE TABLE t_trx_license (
    id_trx_license text NOT NULL,
    id_license_category text,
    id_license_type text,
    id_sop_type text,
    id_applicant text,
    radio_phone_no text,
    total_flying_hours int4,
    aircraft_category_rating text,
    aircraft_type_rating text,
    license_no text,
    remarks_references text,
    endorsement_limitation text,
    notes text,
    delivery_code text,
    id_card_accepted text,
    accepted_by text,
    id_wf_status text,
    is_draft bool,
    reg_no text,
    lic_issued_date timestamp,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    lic_expired_date timestamp,
    PRIMARY KEY (id_trx_license)
);
CREATE TABLE t_trx_license_his (
    id_trx_license_his uuid NOT NULL,
    id_trx_license text,
    id_trx_license_old text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_license_his)
);
CREATE TABLE t_trx_license_invoice (
    id_trx_lic_invoice text NOT NULL,
    billing_code text,
    billing_code_count int2,
    billing_form_url text,
    invoice_no text,
    is_paid bool,
    pic_name text,
    total_price numeric,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_invoice)
);
CREATE TABLE t_trx_license_invoice_dtl (
    id_trx_lic_invoice_dtl text NOT NULL,
    id_mst_lic_price text,
    id_trx_lic_invoice text,
    id_trx_license text,
    lic_unit text,
    nm_applicant text,
    pnbp_price numeric,
    simponi_code text,
    volume int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_invoice_dtl)
);
CREATE TABLE t_trx_license_notes (
    id_trx_lic_notes text NOT NULL,
    id_trx_license text,
    is_draft bool,
    notes text,
    wf_sn text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_notes)
);
CREATE TABLE t_trx_license_notes_technical (
    id_trx_lic_notes text NOT NULL,
    id_trx_license text,
    action_name text,
    is_draft bool,
    notes text,
    wf_sn text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_lic_notes)
);
CREATE TABLE t_trx_license_technical (
    id_trx_license text NOT NULL,
    id_wf_status text,
    id_applicant text,
    id_sop_type text,
    id_license_type text,
    id_license_category text,
    license_no text,
    radio_phone_no text,
    total_flying_hours int4,
    is_draft bool,
    notes text,
    aircraft_category_rating text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_license)
);
CREATE TABLE t_trx_license_upload (
    id_trx_license_upload uuid NOT NULL,
    id_trx_license text,
    doc_file_data bytea,
    doc_file_extension text,
    doc_file_name text,
    doc_file_size int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_license_upload)
);
CREATE TABLE t_trx_log (
    id text NOT NULL,
    id_tx text,
    origin_table text,
    log_type text,
    message text,
    status text,
    created_dt timestamp,
    created_by text,
    PRIMARY KEY (id)
);
CREATE TABLE t_trx_login (
    id_login text NOT NULL,
    signin_date timestamp,
    signout_date timestamp,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_login)
);
CREATE TABLE t_trx_menu_history (
    id_trx_menu_history uuid NOT NULL,
    id_wf_status text,
    total_data int4,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_menu_history)
);
CREATE TABLE t_trx_organization (
    id_trx_org text NOT NULL,
    id_org_type text,
    id_org_parent text,
    id_org_certificate text,
    id_license_type text,
    id_sop_type text,
    id_phase text,
    org_code text,
    org_name text,
    id_country text,
    id_state text,
    id_district text,
    id_subdistrict text,
    id_village text,
    address text,
    address_rt text,
    address_rw text,
    org_npwp_no text,
    org_tdp_no text,
    org_phone_no text,
    org_fax_no text,
    registration_number text,
    license_number text,
    license_valid_date timestamp,
    id_wf_status text,
    notes text,
    is_draft bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org)
);
CREATE TABLE t_trx_organization_aircraft_type (
    id_trx_org_aircraft_type text NOT NULL,
    id_trx_org text,
    id_aircraft_type text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_aircraft_type)
);
CREATE TABLE t_trx_organization_airline_type (
    id_trx_org_airline_type text NOT NULL,
    id_trx_org text,
    id_airline_type text,
    is_history bool NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_airline_type)
);
CREATE TABLE t_trx_organization_app_letter (
    id_trx_org_app_letter text NOT NULL,
    id_phase text,
    id_trx_org text,
    desire_date_for_operation text,
    email_address text,
    "file_AOC" bytea,
    "file_extension_AOC" text,
    "file_name_AOC" text,
    "file_size_AOC" int4,
    nature_porposed_operation text,
    official_name text,
    primary_operating_base text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_app_letter)
);
CREATE TABLE t_trx_organization_approval (
    id_trx_organization_approval text NOT NULL,
    id_trx_org text,
    id_phase text,
    id_approval_group text,
    id_user_approval text,
    is_approved bool NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_organization_approval)
);
CREATE TABLE t_trx_organization_cer_team (
    id_trx_organization_cer_team text NOT NULL,
    id_position_cer_team text,
    id_trx_org text,
    id_user_cer_team text,
    is_approval bool,
    speciality text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_organization_cer_team)
);
CREATE TABLE t_trx_organization_demontration_job (
    id_trx_organization_dem_job text NOT NULL,
    id_subject_demonstration text,
    id_trx_org text,
    id_phase text,
    complete_date timestamp,
    cpm text,
    refference_document text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_organization_dem_job)
);
CREATE TABLE t_trx_organization_doc (
    id_trx_org_doc text NOT NULL,
    id_doc_category text,
    id_phase text,
    id_trx_org text,
    is_satisfied bool,
    doc_file_data bytea,
    doc_file_extension text,
    doc_file_name text,
    doc_file_size int8,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_doc)
);
CREATE TABLE t_trx_organization_doc_certification (
    id_trx_org_doc_certification text NOT NULL,
    id_trx_org text,
    id_doc_category text,
    id_phase text,
    doc_file_data bytea,
    doc_file_extension text,
    doc_file_name text,
    doc_file_size int8,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_doc_certification)
);
CREATE TABLE t_trx_organization_doc_remark (
    id_trx_org_doc_remaks text NOT NULL,
    id_trx_org_doc text,
    doc_remark text,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_trx_org_doc_remaks)
);
CREATE TABLE t_trx_organization_initial_cer (
    id_trx_org_initial_cer text NOT NULL,
    id_airline_type text,
    id_trx_org text,
    main_base text,
    porpose_startup_date timestamp,
    porpose_type_operation text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_initial_cer)
);
CREATE TABLE t_trx_organization_management (
    id_trx_organization_man_personal text NOT NULL,
    id_personal_position text,
    id_phase text,
    id_trx_org text,
    personal_description text,
    personal_name text,
    is_history bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_organization_man_personal)
);
CREATE TABLE t_trx_organization_notes (
    id_trx_org_notes text NOT NULL,
    id_trx_org text,
    is_draft bool,
    notes text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_org_notes)
);
CREATE TABLE t_trx_register (
    id_register text NOT NULL,
    id_reg text,
    id_sop_type text,
    id_wf_status text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_register)
);
CREATE TABLE t_trx_registration (
    id_reg text NOT NULL,
    id_reg_type text,
    id_org text,
    id_country text,
    id_village text,
    id_wf_status text,
    reg_no text,
    fullname text,
    email_address text,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_reg)
);
CREATE TABLE t_trx_registration_doc (
    id_reg_doc text NOT NULL,
    id_reg text,
    id_doc_category text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int4,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_reg_doc)
);
CREATE TABLE t_trx_uploaded_document (
    id_trx_uploaded_doc text NOT NULL,
    id_trx_license text,
    id_doc_category text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int4,
    is_satisfied bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    is_doc_revised bool,
    PRIMARY KEY (id_trx_uploaded_doc)
);
CREATE TABLE t_trx_uploaded_document_remarks (
    id_trx_uploaded_doc_remarks text NOT NULL,
    id_trx_uploaded_doc text,
    doc_remark text,
    is_active bool,
    created_by text,
    created_date timestamp,
    PRIMARY KEY (id_trx_uploaded_doc_remarks)
);
CREATE TABLE t_trx_uploaded_document_technical (
    id_trx_uploaded_doc text NOT NULL,
    id_trx_license text,
    id_doc_category text,
    doc_file_name text,
    doc_file_extension text,
    doc_file_data bytea,
    doc_file_size int4,
    is_satisfied bool,
    is_active bool,
    created_by text,
    created_date timestamp,
    updated_by text,
    updated_date timestamp,
    PRIMARY KEY (id_trx_uploaded_doc)
);
CREATE TABLE t_trx_wf (
    sn text NOT NULL,
    id_activity text,
    activity_name text,
    action_name text,
    action_by text,
    dest_user text,
    dest_alt_pic text,
    form_link text,
    is_active bool,
    id_tx text,
    table_name text,
    wf_proc_name text,
    sla_in_hour numeric,
    created_by text,
    created_dt timestamp NOT NULL,
    updated_by text,
    updated_dt timestamp,
    PRIMARY KEY (sn)
);
CREATE TABLE t_mst_maping_user_claim (
    "Id" int4 GENERATED BY DEFAULT AS IDENTITY NOT NULL,
    "UserId" uuid NOT NULL,
    "ClaimType" text,
    "ClaimValue" text,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp NOT NULL,
    updated_by text,
    updated_date timestamp NOT NULL,
    PRIMARY KEY ("Id"),
    FOREIGN KEY ("UserId") REFERENCES t_mst_user_login ("Id") ON DELETE CASCADE
);
CREATE TABLE t_mst_maping_user_login (
    "LoginProvider" text NOT NULL,
    "ProviderKey" text NOT NULL,
    "UserId" uuid NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp NOT NULL,
    updated_by text,
    updated_date timestamp NOT NULL,
    PRIMARY KEY ("LoginProvider", "ProviderKey", "UserId"),
    FOREIGN KEY ("UserId") REFERENCES t_mst_user_login ("Id") ON DELETE CASCADE
);
CREATE TABLE t_mst_maping_user_role (
    "UserId" uuid NOT NULL,
    "RoleId" uuid NOT NULL,
    is_active bool NOT NULL,
    created_by text,
    created_date timestamp NOT NULL,
    updated_by text,
    updated_date timestamp NOT NULL,
    PRIMARY KEY ("UserId", "RoleId"),
    FOREIGN KEY ("UserId") REFERENCES t_mst_user_login ("Id") ON DELETE CASCADE,
    FOREIGN KEY ("RoleId") REFERENCES t_mst_role ("Id") ON DELETE CASCADE
);
