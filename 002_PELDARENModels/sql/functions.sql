-- One PostgreSQL function per stored procedure that DbEntities imports (ModelDB.ssdl). The EF provider calls them as
-- SELECT * FROM "public"."<name>"(@p1, @p2, ...) with the arguments in the order of the SSDL parameters; a function
-- with a *_Result class returns a table whose columns are named and typed as that class's properties.
-- Each part has its own section; keep new functions inside your section.

-- ===== Section: workflow functions (sp_wf_*) =====

-- The workflow service stand-in (stubs/WorkflowService) keeps each step of an application in t_trx_wf: id_tx and
-- table_name name the record, dest_user the approval group code (or, for the applicant's revision, the user name) the
-- open step (is_active) waits for, form_link its page with "http://{0}/" for the site's address. The worklists below
-- show each record with its open step: an internal list the records whose open step waits for the group code the
-- caller passes (Session appCode), the applicant's list the records the user created. An empty status or search
-- value selects every row.

-- A licence (or a technical change of one, t_trx_license_technical) with what the worklists show of it and its open
-- step; technical changes go through no workflow.
CREATE VIEW v_wf_license_row AS
SELECT l.id_trx_license, l.technical, l.reg_no, a.emp_no, a.applicant_nik, l.id_sop_type, o.org_name, lt.lookup_value,
       it.lookup_value AS val_identity_type, a.identity_number, a.fullname, a.id_job, j.job_name, c.country_name,
       CASE WHEN i.is_paid THEN 'Paid' WHEN i.is_paid = false THEN 'Unpaid' END AS payment_status,
       i.invoice_no AS invoice_number, i.created_date AS invoice_date, l.lic_expired_date, l.id_wf_status,
       l.created_date, l.created_by, w.sn, w.dest_user, w.form_link,
       CASE WHEN EXISTS (SELECT 1 FROM t_trx_lic_written_exam e WHERE e.id_trx_license = l.id_trx_license
                         AND e.is_active IS NOT FALSE) THEN 1 ELSE 0 END AS is_exam
FROM (SELECT id_trx_license, false AS technical, id_applicant, id_license_type, id_sop_type, reg_no, lic_expired_date,
             id_wf_status, created_date, created_by, is_active FROM t_trx_license
      UNION ALL
      SELECT t.id_trx_license, true, t.id_applicant, t.id_license_type, t.id_sop_type, x.reg_no, x.lic_expired_date,
             t.id_wf_status, t.created_date, t.created_by, t.is_active
      FROM t_trx_license_technical t LEFT JOIN t_trx_license x ON x.id_trx_license = t.id_trx_license) l
LEFT JOIN t_mst_applicant a ON a.id_applicant = l.id_applicant
LEFT JOIN t_mst_organization o ON o.id_org = a.id_org
LEFT JOIN t_mst_lookup lt ON lt.id_lookup = l.id_license_type
LEFT JOIN t_mst_lookup it ON it.id_lookup = a.id_identity_type
LEFT JOIN t_mst_job j ON j.id_job = a.id_job
LEFT JOIN t_mst_loc_country c ON c.id_country = a.id_nationality
LEFT JOIN LATERAL (SELECT v.is_paid, v.invoice_no, v.created_date FROM t_trx_license_invoice_dtl d
                   JOIN t_trx_license_invoice v ON v.id_trx_lic_invoice = d.id_trx_lic_invoice
                   WHERE d.id_trx_license = l.id_trx_license AND v.is_active IS NOT FALSE AND NOT l.technical
                   ORDER BY v.created_date DESC LIMIT 1) i ON true
LEFT JOIN LATERAL (SELECT s.sn, s.dest_user, s.form_link FROM t_trx_wf s
                   WHERE s.id_tx = l.id_trx_license AND s.table_name = 't_trx_license' AND s.is_active AND NOT l.technical
                   ORDER BY s.created_dt DESC LIMIT 1) w ON true
WHERE l.is_active IS NOT FALSE;

CREATE VIEW v_wf_trx_license AS SELECT * FROM v_wf_license_row WHERE NOT technical;

-- The open step of any record, for the organisation and aircraft lists.
CREATE FUNCTION wf_open_step(p_id_tx text) RETURNS t_trx_wf LANGUAGE sql STABLE AS $$
    SELECT * FROM t_trx_wf WHERE id_tx = p_id_tx AND is_active ORDER BY created_dt DESC LIMIT 1
$$;

-- Whether a list for p_user (a user name or an approval group code) holds a record created by p_created_by whose
-- open step waits for p_dest_user: the user's own records, the group's steps, or those of a group the user is in.
CREATE FUNCTION wf_for_user(p_user text, p_created_by text, p_dest_user text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT p_created_by = p_user OR p_dest_user = p_user OR EXISTS (
        SELECT 1 FROM t_mst_approval_group g
        JOIN t_mst_approval_group_member m ON m.id_approval_group = g.id_approval_group AND m.is_active
        JOIN t_mst_user u ON u.id_user = m.id_user
        JOIN t_mst_user_login ul ON ul."Id" = u.id_login
        WHERE g.group_code = p_dest_user AND ul."UserName" = p_user)
$$;

CREATE FUNCTION wf_matches(p_value text, p_filter text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
    SELECT coalesce(p_filter, '') = '' OR p_value = p_filter
$$;

CREATE FUNCTION wf_searches(p_search text, VARIADIC p_values text[]) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
    SELECT coalesce(p_search, '') = '' OR EXISTS (SELECT 1 FROM unnest(p_values) v WHERE v ILIKE '%' || p_search || '%')
$$;

-- Internal worklist of a status (home page and its AJAX pages): licences whose open step waits for p_app_group.
CREATE FUNCTION sp_wf_select_trx_license_by_status_for_user_internal(p_app_group text, p_id_wf_status text, p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp, is_exam int4, invoice_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status, v.form_link, v.created_date, v.is_exam, v.invoice_date
    FROM v_wf_trx_license v
    WHERE v.dest_user = p_app_group AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number, v.invoice_number)
$$;

-- The applicant's worklist of a status: the licences the user created; the link only where the open step is the
-- user's own (a revision).
CREATE FUNCTION sp_wf_select_trx_license_by_status_for_user_external(p_username text, p_id_wf_status text, p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status,
           CASE WHEN v.dest_user = p_username THEN v.form_link END, v.created_date
    FROM v_wf_trx_license v
    WHERE v.created_by = p_username AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number, v.invoice_number)
$$;

CREATE FUNCTION sp_wf_select_trx_license_for_user_internal(p_id_approval_group text, p_id_wf_status text)
RETURNS TABLE (id_trx_license text, "RegNo" text, "NIK" text, "IdentityType" text, "IdCard" text, "FullName" text,
               id_sop_type text, "OrgName" text, "Job" text, "Nationality" text, "PaymentStatus" text,
               "InvoiceNumber" text, "ExpiredDate" text, "WorkflowStatus" text, "FormUrl" text,
               "Created_Date" timestamp, "LicenseName" text)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.applicant_nik, v.val_identity_type, v.identity_number, v.fullname,
           v.id_sop_type, v.org_name, v.job_name, v.country_name, v.payment_status, v.invoice_number,
           to_char(v.lic_expired_date, 'DD-Mon-YYYY'), v.id_wf_status, v.form_link, v.created_date, v.lookup_value
    FROM v_wf_trx_license v
    WHERE v.dest_user = p_id_approval_group AND wf_matches(v.id_wf_status, p_id_wf_status)
$$;

CREATE FUNCTION sp_wf_select_trx_license_for_user_external(p_username text, p_id_wf_status text)
RETURNS TABLE (id_trx_license text, "RegNo" text, "NIK" text, "IdentityType" text, "IdCard" text, "FullName" text,
               id_sop_type text, "Job" text, "Nationality" text, "PaymentStatus" text, "InvoiceNumber" text,
               "ExpiredDate" text, "WorkflowStatus" text, "FormUrl" text, "Created_Date" timestamp, "LicenseName" text)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.applicant_nik, v.val_identity_type, v.identity_number, v.fullname,
           v.id_sop_type, v.job_name, v.country_name, v.payment_status, v.invoice_number,
           to_char(v.lic_expired_date, 'DD-Mon-YYYY'), v.id_wf_status,
           CASE WHEN v.dest_user = p_username THEN v.form_link END, v.created_date, v.lookup_value
    FROM v_wf_trx_license v
    WHERE v.created_by = p_username AND wf_matches(v.id_wf_status, p_id_wf_status)
$$;

-- Technical changes of licences (ApplicantController.Technical...): no workflow; internal staff see every change of the
-- status with its approval page, the applicant their own, with the revision page while it is sent back (WFS03).
CREATE FUNCTION sp_wf_select_trx_licensetechnical_by_status_for_user_internal(p_app_group text, p_id_wf_status text,
    p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp, is_exam int4, invoice_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status,
           'http://{0}/Applicant/TechnicalApprovalAct01?p_id_trx_license=' || v.id_trx_license, v.created_date, v.is_exam,
           v.invoice_date
    FROM v_wf_license_row v
    WHERE v.technical AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number)
$$;

CREATE FUNCTION sp_wf_select_trx_licensetechnical_by_status_for_user_external(p_username text, p_id_wf_status text,
    p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status,
           CASE WHEN v.id_wf_status = 'WFS03' THEN 'http://{0}/Applicant/TechnicalRevise?p_id_trx_license=' || v.id_trx_license END,
           v.created_date
    FROM v_wf_license_row v
    WHERE v.technical AND v.created_by = p_username AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number)
$$;

-- Exam lists of a group: licences with a written exam (the exam print list, with its result) or with a basic
-- training of p_exam_type for applicants of job p_job_position (the operations list), and their open step's sn.
CREATE FUNCTION sp_wf_select_exam_by_status_for_user_internal(p_app_group text, p_id_wf_status text, p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               is_passed bool, form_link text, created_date timestamp, sn text)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status, e.is_pass, v.form_link, v.created_date, v.sn
    FROM v_wf_trx_license v
    JOIN LATERAL (SELECT x.is_pass FROM t_trx_lic_written_exam x WHERE x.id_trx_license = v.id_trx_license
                  AND x.is_active IS NOT FALSE ORDER BY x.created_date DESC LIMIT 1) e ON true
    WHERE v.dest_user = p_app_group AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number, v.invoice_number)
$$;

CREATE FUNCTION sp_wf_select_exam_operation_by_status_for_user_internal(p_app_group text, p_id_wf_status text,
    p_job_position text, p_exam_type text, p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp, sn text)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.id_wf_status, v.form_link, v.created_date, v.sn
    FROM v_wf_trx_license v
    WHERE v.dest_user = p_app_group AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_matches(v.id_job, p_job_position)
      AND EXISTS (SELECT 1 FROM t_trx_lic_exam_basic_training t WHERE t.id_trx_license = v.id_trx_license
                  AND t.is_active IS NOT FALSE AND wf_matches(t.id_type_basic_training, p_exam_type))
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number, v.invoice_number)
$$;

-- Exam groups (printed exam lists) holding licences of the status whose open step waits for app_group, with how
-- many they hold.
CREATE FUNCTION sp_wf_select_trx_group_exam_upload_scan(app_group text, id_wf_status text, "srcValue" text)
RETURNS TABLE (id_group_exam text, group_name text, is_finish bool, created_date timestamp, total int4)
LANGUAGE sql STABLE AS $$
    SELECT g.id_group_exam, g.group_name, g.is_finish, g.created_date, count(*)::int4
    FROM t_trx_group_exam g
    JOIN t_trx_group_exam_dtl d ON d.id_group_exam = g.id_group_exam
    JOIN v_wf_trx_license v ON v.id_trx_license = d.id_trx_license
    WHERE v.dest_user = app_group AND wf_matches(v.id_wf_status, sp_wf_select_trx_group_exam_upload_scan.id_wf_status)
      AND wf_searches("srcValue", g.group_name)
    GROUP BY g.id_group_exam, g.group_name, g.is_finish, g.created_date
$$;

-- Organisation applications for a user or group (see wf_for_user); url_form is relative to the site.
CREATE FUNCTION sp_wf_select_trx_organization_for_user_external(p_username text, p_id_wf_status text, "srcValue" text)
RETURNS TABLE (id_trx_org text, reg_no text, start_date timestamp, type_of_operation text, aircraft_type_model text,
               main_base text, payment_status text, invoice_number text, expire_date text, id_wf_status text,
               url_form text)
LANGUAGE sql STABLE AS $$
    SELECT t.id_trx_org, t.registration_number, coalesce(o.proposed_startup_date, t.created_date, localtimestamp),
           o.proposed_type_operation, o.aircraft_type_model, o.main_base,
           CASE WHEN i.is_paid THEN 'Paid' WHEN i.is_paid = false THEN 'Unpaid' END, i.invoice_no,
           to_char(t.license_valid_date, 'DD-Mon-YYYY'), t.id_wf_status, replace(w.form_link, 'http://{0}/', '/')
    FROM t_trx_organization t
    LEFT JOIN LATERAL (SELECT * FROM t_mst_organization m WHERE m.id_trx_org = t.id_trx_org LIMIT 1) o ON true
    LEFT JOIN LATERAL (SELECT v.is_paid, v.invoice_no FROM t_trx_license_invoice_dtl d
                       JOIN t_trx_license_invoice v ON v.id_trx_lic_invoice = d.id_trx_lic_invoice
                       WHERE d.id_trx_license = t.id_trx_org ORDER BY v.created_date DESC LIMIT 1) i ON true
    LEFT JOIN LATERAL wf_open_step(t.id_trx_org) w ON true
    WHERE t.is_active IS NOT FALSE AND wf_for_user(p_username, t.created_by, w.dest_user)
      AND wf_matches(t.id_wf_status, p_id_wf_status) AND wf_searches("srcValue", t.org_name, t.registration_number)
$$;

-- Aircraft applications for a user or group (see wf_for_user).
CREATE FUNCTION sp_wf_select_trx_aircraft_for_user_external(p_username text, p_id_wf_status text, src_value text)
RETURNS TABLE (id_trx_aircraft text, aircraft_registration_number text, org_name text, sop_name text,
               created_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT t.id_trx_aircraft, t.aircraft_registration_number, o.org_name, s.lookup_value, t.created_date
    FROM t_trx_aircraft t
    LEFT JOIN t_mst_organization o ON o.id_org = t.id_org
    LEFT JOIN t_mst_lookup s ON s.id_lookup = t.id_sop_type_aircraft
    LEFT JOIN LATERAL wf_open_step(t.id_trx_aircraft) w ON true
    WHERE t.is_active IS NOT FALSE AND wf_for_user(p_username, t.created_by, w.dest_user)
      AND wf_matches(t.id_wf_status, p_id_wf_status)
      AND wf_searches(src_value, t.aircraft_registration_number, o.org_name, s.lookup_value)
$$;

-- Records who acted on step p_sn (the service was told the approval group).
CREATE FUNCTION sp_wf_action_by(p_sn text, p_loginname text) RETURNS void LANGUAGE sql AS $$
    UPDATE t_trx_wf SET action_by = p_loginname WHERE sn = p_sn;
    UPDATE t_log_wf_activity SET updated_by = p_loginname, updated_date = localtimestamp WHERE wf_sn = p_sn;
$$;

-- 1 when the workflow of the record has ended (it has steps and none is open), else 0.
CREATE FUNCTION sp_wf_completed_init(p_id_tx_license text) RETURNS int4 LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN bool_or(is_active) = false THEN 1 ELSE 0 END FROM t_trx_wf WHERE id_tx = p_id_tx_license
$$;

-- ===== Section: other procedures =====
