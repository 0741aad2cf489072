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
-- value selects every row. The licence lists filter by the status id and show the status by its name (id_wf_status).

-- A licence (or a technical change of one, t_trx_license_technical) with what the worklists show of it and its open
-- step; technical changes go through no workflow.
CREATE VIEW v_wf_license_row AS
SELECT l.id_trx_license, l.technical, l.reg_no, a.emp_no, a.applicant_nik, l.id_sop_type, o.org_name, lt.lookup_value,
       it.lookup_value AS val_identity_type, a.identity_number, a.fullname, a.id_job, j.job_name, c.country_name,
       CASE WHEN i.is_paid THEN 'Paid' WHEN i.is_paid = false THEN 'Unpaid' END AS payment_status,
       i.invoice_no AS invoice_number, i.created_date AS invoice_date, l.lic_expired_date, l.id_wf_status,
       ws.lookup_value AS wf_status_name, l.created_date, l.created_by, w.sn, w.dest_user, w.form_link,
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
LEFT JOIN t_mst_lookup ws ON ws.id_lookup = l.id_wf_status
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
           v.invoice_number, v.lic_expired_date, v.wf_status_name, v.form_link, v.created_date, v.is_exam, v.invoice_date
    FROM v_wf_trx_license v
    WHERE v.dest_user = p_app_group AND wf_matches(v.id_wf_status, p_id_wf_status)
      AND wf_searches(p_search_value, v.fullname, v.reg_no, v.identity_number, v.invoice_number)
$$;

-- The applicant's worklist of a status: the licences the user created; the link where the open step is the user's own
-- (a revision), else while a step is open the view page (Views) of the application's own controller, the one of its
-- workflow's first step (a later step may open another controller's page), where that controller has one.
CREATE FUNCTION sp_wf_select_trx_license_by_status_for_user_external(p_username text, p_id_wf_status text, p_search_value text)
RETURNS TABLE (id_trx_license text, reg_no text, emp_no text, applicant_nik text, id_sop_type text, org_name text,
               lookup_value text, val_identity_type text, identity_number text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, lic_expired_date timestamp, id_wf_status text,
               form_link text, created_date timestamp)
LANGUAGE sql STABLE AS $$
    SELECT v.id_trx_license, v.reg_no, v.emp_no, v.applicant_nik, v.id_sop_type, v.org_name, v.lookup_value,
           v.val_identity_type, v.identity_number, v.fullname, v.job_name, v.country_name, v.payment_status,
           v.invoice_number, v.lic_expired_date, v.wf_status_name,
           CASE WHEN v.dest_user = p_username THEN v.form_link
                WHEN split_part(f.form_link, '/', 4) NOT IN ('SPPLApplicant', 'ATPLRenewal', 'AMELApplicant', 'ValidasiApplicant')
                THEN regexp_replace(v.form_link, '^(\w+://[^/]*/)[^?]*\?', '\1' || split_part(f.form_link, '/', 4) || '/Views?') END,
           v.created_date
    FROM v_wf_trx_license v
    LEFT JOIN LATERAL (SELECT s.form_link FROM t_trx_wf s WHERE s.id_tx = v.id_trx_license AND s.table_name = 't_trx_license'
                       ORDER BY s.created_dt LIMIT 1) f ON true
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
           v.invoice_number, v.lic_expired_date, v.wf_status_name,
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
           v.invoice_number, v.lic_expired_date, v.wf_status_name,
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

-- Organisation applications for a user or group (see wf_for_user); url_form is relative to the site. The air operator
-- certificate (PAOC) keeps its start date, type of operation and main base in t_trx_organization_initial_cer and its
-- aircraft types in t_trx_organization_aircraft_type; its first review step ACT11 is listed as New (WFS01). It moves
-- through its phases (id_phase PH01-PH05) without workflow actions, so its row opens the page of its phase: the
-- applicant's RegisterN (phases 2-4), the staff's ApprovalActN1 (phases 1-4).
CREATE FUNCTION sp_wf_select_trx_organization_for_user_external(p_username text, p_id_wf_status text, "srcValue" text)
RETURNS TABLE (id_trx_org text, reg_no text, start_date timestamp, type_of_operation text, aircraft_type_model text,
               main_base text, payment_status text, invoice_number text, expire_date text, id_wf_status text,
               url_form text)
LANGUAGE sql STABLE AS $$
    SELECT t.id_trx_org, t.registration_number, coalesce(c.porpose_startup_date, t.created_date, localtimestamp),
           op.lookup_value, (SELECT string_agg(coalesce(m.aircraft_type, a.id_aircraft_type), ', ')
                             FROM t_trx_organization_aircraft_type a
                             LEFT JOIN t_mst_aircraft_type m ON m.id_mst_aircraft_type = a.id_aircraft_type
                             WHERE a.id_trx_org = t.id_trx_org), c.main_base,
           CASE WHEN i.is_paid THEN 'Paid' WHEN i.is_paid = false THEN 'Unpaid' END, i.invoice_no,
           to_char(t.license_valid_date, 'DD-Mon-YYYY'), t.id_wf_status,
           CASE WHEN t.id_phase IS NULL THEN replace(w.form_link, 'http://{0}/', '/')
                WHEN t.id_phase NOT IN ('PH01', 'PH02', 'PH03', 'PH04') THEN NULL
                WHEN t.created_by <> p_username THEN '/PAOCOrganization/ApprovalAct' || right(t.id_phase, 1) || '1?p_id_trx_org=' || t.id_trx_org
                WHEN t.id_phase <> 'PH01' THEN '/PAOCOrganization/Register' || right(t.id_phase, 1) || '?p_id_trx_org=' || t.id_trx_org END
    FROM t_trx_organization t
    LEFT JOIN LATERAL (SELECT * FROM t_trx_organization_initial_cer m WHERE m.id_trx_org = t.id_trx_org LIMIT 1) c ON true
    LEFT JOIN t_mst_lookup op ON op.id_lookup = c.porpose_type_operation
    LEFT JOIN LATERAL (SELECT v.is_paid, v.invoice_no FROM t_trx_license_invoice_dtl d
                       JOIN t_trx_license_invoice v ON v.id_trx_lic_invoice = d.id_trx_lic_invoice
                       WHERE d.id_trx_license = t.id_trx_org ORDER BY v.created_date DESC LIMIT 1) i ON true
    LEFT JOIN LATERAL wf_open_step(t.id_trx_org) w ON true
    WHERE t.is_active IS NOT FALSE AND wf_for_user(p_username, t.created_by, w.dest_user)
      AND wf_matches(CASE t.id_wf_status WHEN 'ACT11' THEN 'WFS01' ELSE t.id_wf_status END, p_id_wf_status)
      AND wf_searches("srcValue", t.org_name, t.registration_number)
$$;

-- Aircraft applications for a user or group (see wf_for_user); form_link only where the open step waits for them.
CREATE FUNCTION sp_wf_select_trx_aircraft_for_user_external(p_username text, p_id_wf_status text, src_value text)
RETURNS TABLE (id_trx_aircraft text, aircraft_registration_number text, org_name text, sop_name text,
               created_date timestamp, form_link text)
LANGUAGE sql STABLE AS $$
    SELECT t.id_trx_aircraft, t.aircraft_registration_number, o.org_name, s.lookup_value, t.created_date,
           CASE WHEN wf_for_user(p_username, NULL, w.dest_user) THEN w.form_link END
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

-- --- Number generators ---------------------------------------------------------------------------------------------
-- Licence, TAC, LOA, invoice and radio numbers come from t_mst_license_seq_number: one row per sequence (id_lic_type
-- names a licence type, a TAC type, or INVOICE / RADIO). Each call takes the next value of the row and joins the row's
-- parts with '-': prefix 1, prefix 2, the value padded to six digits, suffix 1, suffix 2 (empty parts left out), e.g.
-- PPL-000001 (p_middle, when given, stands before the value). No row for the type gives no number (NULL).
CREATE FUNCTION peldaren_next_license_number(p_id_lic_type text, p_digits int DEFAULT 6, p_middle text DEFAULT NULL)
RETURNS text
LANGUAGE plpgsql AS $$
DECLARE s t_mst_license_seq_number;
BEGIN
    UPDATE t_mst_license_seq_number SET lic_sequence_no = COALESCE(lic_sequence_no, 0) + 1, updated_date = now()
    WHERE id_mst_lic_seq_no = (SELECT id_mst_lic_seq_no FROM t_mst_license_seq_number
                               WHERE id_lic_type = p_id_lic_type AND is_active IS NOT FALSE
                               ORDER BY id_mst_lic_seq_no LIMIT 1)
    RETURNING * INTO s;
    IF NOT FOUND THEN
        RETURN NULL;
    END IF;
    RETURN concat_ws('-', NULLIF(s.lic_prefix_1, ''), NULLIF(s.lic_prefix_2, ''), NULLIF(p_middle, ''),
                     lpad(s.lic_sequence_no::text, p_digits, '0'),
                     NULLIF(s.lic_suffix_1, ''), NULLIF(s.lic_suffix_2, ''));
END $$;

-- The licence number of a licence, asked for on its print step (AJAXController.GenerateLicenseNumber): a licence
-- without one takes the next number of its type (a renewal keeps the number of the licence it renews). The licence is
-- issued with it: the issue date, a delivery code for handing it over (the delivery-code report) and its master licence
-- (sp_set_trx_to_mst_license).
CREATE FUNCTION sp_generate_new_license_number(p_id_trx_license text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    SELECT COALESCE(NULLIF(license_no, ''), peldaren_next_license_number(id_license_type)) INTO n
    FROM t_trx_license WHERE id_trx_license = p_id_trx_license;
    IF n IS NOT NULL THEN
        UPDATE t_trx_license SET license_no = n, lic_issued_date = COALESCE(lic_issued_date, localtimestamp),
            delivery_code = COALESCE(delivery_code, upper(substr(md5(random()::text), 1, 10)))
        WHERE id_trx_license = p_id_trx_license;
        PERFORM sp_set_trx_to_mst_license(p_id_trx_license);
    END IF;
    RETURN n;
END $$;

-- The TAC number: the sequence of the TAC type the licence accepts (t_trx_lic_tac.id_license_type, TAC01..), else of
-- the licence's own type. The TAC is issued with it as sp_generate_new_license_number issues a licence.
CREATE FUNCTION sp_generate_new_tac_number(p_id_trx_license text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    SELECT COALESCE(NULLIF(l.license_no, ''), peldaren_next_license_number(
               (SELECT t.id_license_type FROM t_trx_lic_tac t
                WHERE t.id_trx_license = l.id_trx_license AND t.is_active IS NOT FALSE LIMIT 1)),
           peldaren_next_license_number(l.id_license_type)) INTO n
    FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license;
    IF n IS NOT NULL THEN
        UPDATE t_trx_license SET license_no = n WHERE id_trx_license = p_id_trx_license;
        PERFORM sp_generate_new_license_number(p_id_trx_license);
    END IF;
    RETURN n;
END $$;

-- The LOA number: the next number of the licence's type, followed by '/' and the number of the licence it is issued
-- against (the licence history entry p_id_mst_license_his points at) when there is one.
CREATE FUNCTION sp_generate_new_loa_number(p_id_trx_license text, p_id_mst_license_his text) RETURNS text
LANGUAGE sql AS $$
    SELECT concat_ws('/', peldaren_next_license_number(l.id_license_type),
                     (SELECT NULLIF(m.license_no, '') FROM t_mst_license_his h
                      JOIN t_mst_license m ON m.id_mst_license = COALESCE(h.id_mst_license_old, h.id_mst_license)
                      WHERE h.id_mst_license_his = p_id_mst_license_his))
    FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license;
$$;

-- Invoice numbers: the INVOICE sequence.
CREATE FUNCTION sp_generate_new_invoice_number() RETURNS text
LANGUAGE sql AS $$
    SELECT peldaren_next_license_number('INVOICE');
$$;

-- An invoice number of the user's organisation: the INVOICE sequence with the organisation's code before the value.
CREATE FUNCTION sp_generate_new_invoice_number_by_username(p_username text) RETURNS text
LANGUAGE sql AS $$
    SELECT peldaren_next_license_number('INVOICE', 6,
        (SELECT o.org_code FROM t_mst_user_login l JOIN t_mst_user u ON u.id_login = l."Id"
         JOIN t_mst_organization o ON o.id_org = u.id_org WHERE l."UserName" = p_username LIMIT 1));
$$;

-- The applicant's radio telephone number: given once, from the RADIO sequence padded to the length of format_number
-- ("0000000"), and kept on t_mst_applicant; an applicant who has one keeps it.
CREATE FUNCTION sp_generate_new_radio_number(p_id_applicant text, p_format_number text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    SELECT NULLIF(radio_telephone_number, '') INTO n FROM t_mst_applicant WHERE id_applicant = p_id_applicant;
    IF n IS NOT NULL OR NOT FOUND THEN
        RETURN n;
    END IF;
    n := peldaren_next_license_number('RADIO', COALESCE(NULLIF(length(p_format_number), 0), 6));
    UPDATE t_mst_applicant SET radio_telephone_number = n, updated_date = now() WHERE id_applicant = p_id_applicant;
    RETURN n;
END $$;

-- Registration numbers come from t_mst_license_seq_reg_number, one row per application (id_reg_type APP01 personnel,
-- APP02 aircraft, APP03 organisation), counted per year: prefix-year-five digits, e.g. REG-P-2024-00001.
CREATE FUNCTION peldaren_next_reg_number(p_id_reg_type text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE s t_mst_license_seq_reg_number; y int := extract(year FROM now());
BEGIN
    UPDATE t_mst_license_seq_reg_number
    SET reg_sequence_no = CASE WHEN reg_year = y THEN COALESCE(reg_sequence_no, 0) + 1 ELSE 1 END, reg_year = y,
        updated_date = now()
    WHERE id_mst_lic_seq_reg_no = (SELECT id_mst_lic_seq_reg_no FROM t_mst_license_seq_reg_number
                                   WHERE id_reg_type = p_id_reg_type AND is_active IS NOT FALSE
                                   ORDER BY id_mst_lic_seq_reg_no LIMIT 1)
    RETURNING * INTO s;
    IF NOT FOUND THEN
        RETURN NULL;
    END IF;
    RETURN concat_ws('-', NULLIF(s.reg_prefix, ''), s.reg_year::text, lpad(s.reg_sequence_no::text, 5, '0'));
END $$;

-- The registration number of a checked-out licence, kept in its reg_no.
CREATE FUNCTION sp_generate_reg_personil_number(p_id_trx_license text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_trx_license WHERE id_trx_license = p_id_trx_license) THEN
        RETURN NULL;
    END IF;
    n := peldaren_next_reg_number('APP01');
    UPDATE t_trx_license SET reg_no = n WHERE id_trx_license = p_id_trx_license;
    RETURN n;
END $$;

-- The registration number of a checked-out aircraft application (t_trx_aircraft), kept in its registration number.
CREATE FUNCTION sp_generate_reg_aircraft_number(p_id_trx_aircraft text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_trx_aircraft WHERE id_trx_aircraft = p_id_trx_aircraft) THEN
        RETURN NULL;
    END IF;
    n := peldaren_next_reg_number('APP02');
    UPDATE t_trx_aircraft SET aircraft_registration_number = n WHERE id_trx_aircraft = p_id_trx_aircraft;
    RETURN n;
END $$;

-- The registration number of a checked-out organisation application (t_trx_organization).
CREATE FUNCTION sp_generate_reg_organization_number(p_id_trx_org text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE n text;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_trx_organization WHERE id_trx_org = p_id_trx_org) THEN
        RETURN NULL;
    END IF;
    n := peldaren_next_reg_number('APP03');
    UPDATE t_trx_organization SET registration_number = n WHERE id_trx_org = p_id_trx_org;
    RETURN n;
END $$;

-- Exam attendance numbers: <yyyymmdd of the exam>-<number of that day>, the next number of the day over the written
-- exams of the same SOP type.
CREATE FUNCTION peldaren_next_attendance_number(p_id_sop_type text, p_exam_date timestamp) RETURNS int
LANGUAGE sql AS $$
    SELECT COALESCE(max(substring(e.exam_attandance_number FROM '-([0-9]+)$')::int), 0) + 1
    FROM t_trx_lic_written_exam e JOIN t_trx_license l ON l.id_trx_license = e.id_trx_license
    WHERE l.id_sop_type = p_id_sop_type AND e.date_exam::date = p_exam_date::date;
$$;

-- The attendance number of the licence's written exam, padded to the length of format_number and kept on the exam.
CREATE FUNCTION "sp_generate_new_Attendant_Number"(p_id_trx_license text, p_format_number text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE w t_trx_lic_written_exam; n text;
BEGIN
    SELECT e.* INTO w FROM t_trx_lic_written_exam e WHERE e.id_trx_license = p_id_trx_license AND e.is_active IS NOT FALSE
    ORDER BY e.created_date DESC NULLS LAST LIMIT 1;
    IF NOT FOUND OR w.date_exam IS NULL THEN
        RETURN NULL;
    END IF;
    n := to_char(w.date_exam, 'YYYYMMDD') || '-' || lpad(peldaren_next_attendance_number(
             (SELECT id_sop_type FROM t_trx_license WHERE id_trx_license = p_id_trx_license), w.date_exam)::text,
             GREATEST(length(p_format_number), 1), '0');
    UPDATE t_trx_lic_written_exam SET exam_attandance_number = n WHERE id_trx_lic_written_exam = w.id_trx_lic_written_exam;
    RETURN n;
END $$;

-- How many written exams of the SOP type are set on the day.
CREATE FUNCTION sp_count_data_exam(p_id_sop_type text, p_exam_date timestamp) RETURNS text
LANGUAGE sql AS $$
    SELECT count(*)::text FROM t_trx_lic_written_exam w JOIN t_trx_license l ON l.id_trx_license = w.id_trx_license
    WHERE l.id_sop_type = p_id_sop_type AND w.date_exam::date = p_exam_date::date AND w.is_active IS NOT FALSE;
$$;

-- The attendance number the licence would take on that exam day (three digits).
CREATE FUNCTION sp_count_data_exam_and__attendant_number(p_id_trx_license text, p_exam_date timestamp) RETURNS text
LANGUAGE sql AS $$
    SELECT to_char(p_exam_date, 'YYYYMMDD') || '-' || lpad(peldaren_next_attendance_number(l.id_sop_type, p_exam_date)::text, 3, '0')
    FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license AND p_exam_date IS NOT NULL;
$$;

-- --- Checkout ------------------------------------------------------------------------------------------------------
-- The applications a user registered (created_by) and has not checked out yet: drafts of licences (APP01), aircraft
-- (APP02) and organisations (APP03) with no workflow started for them (t_trx_wf.id_tx) and, unless p_with_invoiced,
-- no invoice line yet; licences and aircraft of another organisation than p_id_org (when given) are left out. Price,
-- description and workflow name come from the SOP type (t_mst_license_price, t_mst_lookup, t_mst_mapping_sop_wf).
CREATE FUNCTION peldaren_pending_applications(p_username text, p_id_org text, p_with_invoiced bool)
RETURNS TABLE (id_trx_license text, fullname text, id_license_type text, description text, per_lic_price numeric,
               id_sop_type text, wf_name text, id_application text)
LANGUAGE sql AS $$
    SELECT r.id, r.fullname, r.id_license_type, sop.lookup_value,
           (SELECT p.per_lic_price FROM t_mst_license_price p WHERE p.id_sop_type = r.id_sop_type AND p.is_active IS NOT FALSE
            ORDER BY p.id_mst_lic_price LIMIT 1),
           r.id_sop_type,
           (SELECT w.wf_name FROM t_mst_mapping_sop_wf w WHERE w.id_sop_type = r.id_sop_type AND w.is_active IS NOT FALSE
            ORDER BY w.id_mapping_sop_wf LIMIT 1),
           r.app
    FROM (SELECT l.id_trx_license AS id, a.fullname, l.id_license_type, l.id_sop_type, 'APP01' AS app, a.id_org AS org,
                 l.created_date, l.created_by, l.is_draft, l.is_active
          FROM t_trx_license l LEFT JOIN t_mst_applicant a ON a.id_applicant = l.id_applicant
          UNION ALL
          SELECT c.id_trx_aircraft, o.org_name, c.id_license_type_aircraft, c.id_sop_type_aircraft, 'APP02', c.id_org,
                 c.created_date, c.created_by, c.is_draft, c.is_active
          FROM t_trx_aircraft c LEFT JOIN t_mst_organization o ON o.id_org = c.id_org
          UNION ALL
          SELECT g.id_trx_org, g.org_name, g.id_license_type, g.id_sop_type, 'APP03', NULL, g.created_date, g.created_by,
                 g.is_draft, g.is_active
          FROM t_trx_organization g) r
    LEFT JOIN t_mst_lookup sop ON sop.id_lookup = r.id_sop_type
    WHERE r.created_by = p_username AND r.is_draft IS TRUE AND r.is_active IS NOT FALSE
      AND (COALESCE(p_id_org, '') = '' OR r.org IS NULL OR r.org = p_id_org)
      AND NOT EXISTS (SELECT 1 FROM t_trx_wf w WHERE w.id_tx = r.id)
      -- only what can be invoiced: an SOP type with a price (some aircraft forms store no SOP type)
      AND EXISTS (SELECT 1 FROM t_mst_license_price p WHERE p.id_sop_type = r.id_sop_type AND p.is_active IS NOT FALSE)
      AND (p_with_invoiced OR NOT EXISTS (SELECT 1 FROM t_trx_license_invoice_dtl d
                                          WHERE d.id_trx_license = r.id AND d.is_active IS NOT FALSE))
    ORDER BY r.created_date, r.id;
$$;

-- The checkout list: what the user registered and has not submitted (checked out) yet.
CREATE FUNCTION sp_get_checkout_list(p_username text, p_id_org text)
RETURNS TABLE (id_trx_license text, fullname text, id_license_type text, description text, per_lic_price numeric,
               id_sop_type text, wf_name text, id_application text)
LANGUAGE sql AS $$
    SELECT * FROM peldaren_pending_applications(p_username, p_id_org, false);
$$;

-- The applications of the user whose workflow has not started yet, invoiced or not.
CREATE FUNCTION sp_get_checkout_list_wf(p_username text, p_id_org text)
RETURNS TABLE (id_trx_license text, fullname text, id_license_type text, description text, per_lic_price numeric,
               id_sop_type text, wf_name text, id_application text)
LANGUAGE sql AS $$
    SELECT * FROM peldaren_pending_applications(p_username, p_id_org, true);
$$;

-- The active prices of the SOP type (that of the licence when no SOP type is given), first price first.
CREATE FUNCTION sp_get_license_price(p_id_trx_license text, p_id_sop_type text)
RETURNS TABLE (id_mst_lic_price text, id_sop_type text, id_sub_license text, per_lic_price numeric, is_active bool,
               description text, lic_unit text, created_by text, created_date timestamp, updated_by text,
               updated_date timestamp)
LANGUAGE sql AS $$
    SELECT p.id_mst_lic_price, p.id_sop_type, p.id_sub_license, p.per_lic_price, p.is_active, p.description, p.lic_unit,
           p.created_by, p.created_date, p.updated_by, p.updated_date
    FROM t_mst_license_price p
    WHERE p.is_active IS NOT FALSE
      AND p.id_sop_type = COALESCE(NULLIF(p_id_sop_type, ''),
                                   (SELECT l.id_sop_type FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license))
    ORDER BY p.id_mst_lic_price;
$$;

-- --- Users, menus and side bars ------------------------------------------------------------------------------------
-- The signed-in user's profile (t_mst_user joined to the account t_mst_user_login by id_login) with each active
-- approval group the user belongs to; one row with no group for a user in none.
CREATE FUNCTION sp_get_user_approval_group(p_username text)
RETURNS TABLE (id_user text, username text, group_code text, id_org text, id_role uuid)
LANGUAGE sql AS $$
    SELECT u.id_user, l."UserName", g.group_code, u.id_org, u.id_role
    FROM t_mst_user_login l
    JOIN t_mst_user u ON u.id_login = l."Id"
    LEFT JOIN t_mst_approval_group_member m ON m.id_user = u.id_user AND m.is_active IS NOT FALSE
    LEFT JOIN t_mst_approval_group g ON g.id_approval_group = m.id_approval_group AND g.is_active IS NOT FALSE
    WHERE l."UserName" = p_username
    ORDER BY g.group_code NULLS LAST;
$$;

-- The account and profile of a user, by account id (or profile id).
CREATE FUNCTION sp_get_user_by_id(p_userid text)
RETURNS TABLE ("Id" uuid, id_org_type text, id_org text, "UserName" text, fullname text, id_role uuid, id_reg text,
               email_address text, fax_number text, place_of_birth text, date_of_birth timestamp, id_gender text,
               id_nationality text, id_state text, id_district text, id_subdist text, id_village text, address text,
               address_rt text, address_rw text, pos_code text, employee_number text, npwp_number text,
               phone_number text, mobile_number text, extension_number text, "IsApproved" bool, "EmailConfirmed" bool)
LANGUAGE sql AS $$
    SELECT l."Id", u.id_org_type, u.id_org, l."UserName", COALESCE(u.fullname, l."FullName"), u.id_role, u.id_reg,
           COALESCE(u.email_address, l."Email"), u.fax_number, u.place_of_birth, u.date_of_birth, u.id_gender,
           u.id_nationality, u.id_state, u.id_district, u.id_subdist, u.id_village, u.address, u.address_rt,
           u.address_rw, u.pos_code, u.employee_number, u.npwp_number, COALESCE(u.phone_number, l."PhoneNumber"),
           u.mobile_number, u.extension_number, l."IsApproved", l."EmailConfirmed"
    FROM t_mst_user_login l LEFT JOIN t_mst_user u ON u.id_login = l."Id"
    WHERE l."Id"::text = lower(p_userid) OR u.id_user = p_userid;
$$;

-- The roles of a user: the profile's role and the account's roles.
CREATE FUNCTION peldaren_user_roles(p_username text) RETURNS SETOF uuid
LANGUAGE sql AS $$
    SELECT u.id_role FROM t_mst_user_login l JOIN t_mst_user u ON u.id_login = l."Id"
    WHERE l."UserName" = p_username AND u.id_role IS NOT NULL
    UNION
    SELECT r."RoleId" FROM t_mst_user_login l JOIN t_mst_maping_user_role r ON r."UserId" = l."Id"
    WHERE l."UserName" = p_username;
$$;

-- The licences a user's list of a workflow status holds (as the sp_wf_* worklists choose them): an external user's
-- own (created_by); for internal staff those whose open workflow step (t_trx_wf) waits for one of the user's groups.
CREATE FUNCTION peldaren_count_licenses(p_username text, p_id_wf_status text, p_internal bool) RETURNS int
LANGUAGE sql AS $$
    SELECT count(*)::int FROM t_trx_license l
    WHERE l.id_wf_status = p_id_wf_status AND l.is_active IS NOT FALSE
      AND CASE WHEN p_internal THEN EXISTS (
                   SELECT 1 FROM t_trx_wf w
                   WHERE w.id_tx = l.id_trx_license AND w.table_name = 't_trx_license' AND w.is_active
                     AND w.dest_user IN (SELECT g.group_code FROM sp_get_user_approval_group(p_username) g))
               ELSE l.created_by = p_username END;
$$;

-- The workflow status a menu entry opens: the status id (WFSnn) its parameters name.
CREATE FUNCTION peldaren_menu_status(p_menu_params text) RETURNS text
LANGUAGE sql IMMUTABLE AS $$
    SELECT substring(p_menu_params FROM 'WFS[0-9]+');
$$;

-- The menu of the user: the active entries mapped to the user's roles (t_mst_mapping_role_menu), parents before
-- children, in menu order. An entry with notifications that opens a status list counts the licences waiting there.
CREATE FUNCTION sp_get_menu_list(p_username text)
RETURNS TABLE (id_menu uuid, menu_type text, menu_name text, menu_title text, menu_icon text, menu_action text,
               menu_controller text, menu_params text, is_notification bool, parent_id uuid, menu_order int2,
               is_active bool, created_by text, created_date timestamp, updated_by text, updated_date timestamp,
               count_notification int4)
LANGUAGE sql AS $$
    SELECT m.id_menu, m.menu_type, m.menu_name, m.menu_title, m.menu_icon, m.menu_action, m.menu_controller,
           m.menu_params, m.is_notification, m.parent_id, m.menu_order, m.is_active, m.created_by, m.created_date,
           m.updated_by, m.updated_date,
           CASE WHEN m.is_notification AND peldaren_menu_status(m.menu_params) IS NOT NULL
                THEN peldaren_count_licenses(p_username, peldaren_menu_status(m.menu_params),
                         NOT EXISTS (SELECT 1 FROM t_mst_user_login l WHERE l."UserName" = p_username AND l."IdUserType" = 'USREX'))
           END
    FROM t_mst_menu m
    WHERE m.is_active AND m.id_menu IN (SELECT rm.id_menu FROM t_mst_mapping_role_menu rm
                                        WHERE rm.id_role IN (SELECT peldaren_user_roles(p_username)))
    ORDER BY m.parent_id IS NOT NULL, m.menu_order NULLS LAST, m.menu_title;
$$;

-- The workflow statuses (lookup group "workflow status") with the number of licences in each that the user's list
-- holds (peldaren_count_licenses); is_last_update says whether that number is still the one the user saw when last
-- opening the list (t_trx_menu_history, which sp_insert_trx_menu_history writes).
CREATE FUNCTION peldaren_sidebar(p_username text, p_internal bool)
RETURNS TABLE (id_wf_value text, lookup_value text, order_data int4, count_data int4, id_lookup text, is_last_update bool)
LANGUAGE sql AS $$
    SELECT c.id_lookup, c.lookup_value, (row_number() OVER (ORDER BY c.id_lookup))::int, c.n, c.id_lookup,
           c.n IS NOT DISTINCT FROM (SELECT h.total_data FROM t_trx_menu_history h
                                     WHERE h.id_wf_status = c.id_lookup AND h.created_by = p_username
                                     ORDER BY h.created_date DESC LIMIT 1)
    FROM (SELECT s.id_lookup, s.lookup_value, peldaren_count_licenses(p_username, s.id_lookup, p_internal) AS n
          FROM t_mst_lookup s WHERE s.lookup_group = 'workflow status' AND s.is_active IS NOT FALSE) c
    ORDER BY c.id_lookup;
$$;

-- An external user's side bar: the user's own licences.
CREATE FUNCTION sp_get_lookup_sidebar(p_username text)
RETURNS TABLE (id_wf_value text, lookup_value text, order_data int4, count_data int4, id_lookup text, is_last_update bool)
LANGUAGE sql AS $$
    SELECT * FROM peldaren_sidebar(p_username, false);
$$;

-- Internal staff's side bar: the licences waiting for the user's groups.
CREATE FUNCTION sp_get_lookup_sidebar_internal(p_username text)
RETURNS TABLE (id_wf_value text, lookup_value text, order_data int4, count_data int4, id_lookup text, is_last_update bool)
LANGUAGE sql AS $$
    SELECT * FROM peldaren_sidebar(p_username, true);
$$;

-- The user's notification menu entries that open a status list of technical licences, with the number of technical
-- licences (t_trx_license_technical) in that status: the applicant's own for an external user, all for internal staff.
CREATE FUNCTION sp_get_lookup_sidebar_technical(p_username text)
RETURNS TABLE (count_notification int4, id_menu uuid)
LANGUAGE sql AS $$
    SELECT (SELECT count(*)::int FROM t_trx_license_technical t
            WHERE t.id_wf_status = peldaren_menu_status(m.menu_params) AND t.is_active IS NOT FALSE
              AND (t.created_by = p_username OR NOT EXISTS (SELECT 1 FROM t_mst_user_login l
                                                            WHERE l."UserName" = p_username AND l."IdUserType" = 'USREX'))),
           m.id_menu
    FROM t_mst_menu m
    WHERE m.is_active AND m.is_notification AND peldaren_menu_status(m.menu_params) IS NOT NULL
      AND m.id_menu IN (SELECT rm.id_menu FROM t_mst_mapping_role_menu rm
                        WHERE rm.id_role IN (SELECT peldaren_user_roles(p_username)));
$$;

-- Records that the user opened a status list holding total_data records.
CREATE FUNCTION sp_insert_trx_menu_history(p_id_wf_status text, p_total_data int4, p_created_by text) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO t_trx_menu_history (id_trx_menu_history, id_wf_status, total_data, created_by, created_date)
    VALUES (gen_random_uuid(), p_id_wf_status, p_total_data, p_created_by, now());
$$;

-- --- Dashboard -----------------------------------------------------------------------------------------------------
-- The years in which licences were registered, latest first.
CREATE FUNCTION sp_dashboard_get_year_active() RETURNS TABLE (year int4)
LANGUAGE sql AS $$
    SELECT DISTINCT extract(year FROM created_date)::int FROM t_trx_license WHERE created_date IS NOT NULL ORDER BY 1 DESC;
$$;

-- The licences registered in each month of the year (tahun, e.g. '2024'), January to December.
CREATE FUNCTION sp_dashboard_license_by_year(p_tahun text) RETURNS TABLE (bulan text, total int4)
LANGUAGE sql AS $$
    SELECT trim(to_char(make_date(2000, m, 1), 'Month')),
           (SELECT count(*)::int FROM t_trx_license l
            WHERE extract(year FROM l.created_date) = p_tahun::int AND extract(month FROM l.created_date) = m)
    FROM generate_series(1, 12) m
    WHERE p_tahun ~ '^[0-9]{1,4}$'
    ORDER BY m;
$$;

-- The licences of the SOP type in each workflow status.
CREATE FUNCTION sp_dashboard_license_per_id_wf_status(p_id_sop_type text) RETURNS TABLE (lookup_value text, total int4)
LANGUAGE sql AS $$
    SELECT s.lookup_value, (SELECT count(*)::int FROM t_trx_license l
                            WHERE l.id_sop_type = p_id_sop_type AND l.id_wf_status = s.id_lookup)
    FROM t_mst_lookup s WHERE s.lookup_group = 'workflow status' AND s.is_active IS NOT FALSE
    ORDER BY s.id_lookup;
$$;

-- The licences of each licence type registered from startDate to endDate (both days included).
CREATE FUNCTION sp_dashboard_per_license_type(p_start_date timestamp, p_end_date timestamp)
RETURNS TABLE (id_lookup text, lookup_value text, total int4)
LANGUAGE sql AS $$
    SELECT t.id_lookup, t.lookup_value,
           (SELECT count(*)::int FROM t_trx_license l
            WHERE l.id_license_type = t.id_lookup AND l.created_date >= p_start_date::date
              AND l.created_date < p_end_date::date + 1)
    FROM t_mst_lookup t WHERE t.lookup_group = 'license type' AND t.is_active IS NOT FALSE
    ORDER BY t.id_lookup;
$$;

-- --- Applicants ----------------------------------------------------------------------------------------------------
-- An applicant with the lookup values of the profile and the latest licence's registration, payment and expiry.
CREATE FUNCTION sp_get_applicant_by_id(p_id_applicant text)
RETURNS TABLE (id_applicant text, registration_no text, nik text, identity_type text, fullname text, address text,
               job_name text, country_name text, org_name text, val_hair_color text, val_eyes_color text,
               val_gender text, weight text, height text, birth_date timestamp, payment_status text, invoice_no text,
               expire_date text)
LANGUAGE sql AS $$
    SELECT a.id_applicant, lic.reg_no, a.applicant_nik, it.lookup_value, a.fullname, a.address, j.job_name,
           c.country_name, o.org_name, hc.lookup_value, ec.lookup_value, g.lookup_value, a.weight::text,
           a.height::text, a.birth_date, inv.payment_status, inv.invoice_no, to_char(lic.lic_expired_date, 'DD-Mon-YYYY')
    FROM t_mst_applicant a
    LEFT JOIN t_mst_lookup it ON it.id_lookup = a.id_identity_type
    LEFT JOIN t_mst_lookup hc ON hc.id_lookup = a.id_hair_color
    LEFT JOIN t_mst_lookup ec ON ec.id_lookup = a.id_eyes_color
    LEFT JOIN t_mst_lookup g ON g.id_lookup = a.id_gender
    LEFT JOIN t_mst_job j ON j.id_job = a.id_job
    LEFT JOIN t_mst_loc_country c ON c.id_country = a.id_nationality
    LEFT JOIN t_mst_organization o ON o.id_org = a.id_org
    LEFT JOIN LATERAL (SELECT l.id_trx_license, l.reg_no, l.lic_expired_date FROM t_trx_license l
                       WHERE l.id_applicant = a.id_applicant ORDER BY l.created_date DESC NULLS LAST LIMIT 1) lic ON true
    LEFT JOIN LATERAL (SELECT i.invoice_no, CASE WHEN i.is_paid THEN 'Paid' ELSE 'Unpaid' END AS payment_status
                       FROM t_trx_license_invoice_dtl d JOIN t_trx_license_invoice i ON i.id_trx_lic_invoice = d.id_trx_lic_invoice
                       WHERE d.id_trx_license = lic.id_trx_license ORDER BY i.created_date DESC NULLS LAST LIMIT 1) inv ON true
    WHERE a.id_applicant = p_id_applicant;
$$;

-- The applicants of an organisation who can be registered for a SOP type: active, of the job (when given), matching
-- the search text (name, NIK, employee or identity number), with their latest licence of that SOP type, if any.
CREATE FUNCTION peldaren_applicant_list(p_id_org text, p_id_sop_type text, p_id_job text, p_search_value text)
RETURNS TABLE (id_applicant text, emp_no text, reg_no text, nik text, id_identity_type text, val_identity_type text,
               fullname text, job_name text, country_name text, payment_status text, invoice_number text,
               expired_dt text, id_sop_type text, license_name text)
LANGUAGE sql AS $$
    SELECT a.id_applicant, a.emp_no, lic.reg_no, a.applicant_nik, a.id_identity_type, it.lookup_value, a.fullname,
           j.job_name, c.country_name, inv.payment_status, inv.invoice_no,
           to_char(lic.lic_expired_date, 'DD-Mon-YYYY'), p_id_sop_type, lt.lookup_value
    FROM t_mst_applicant a
    LEFT JOIN t_mst_lookup it ON it.id_lookup = a.id_identity_type
    LEFT JOIN t_mst_job j ON j.id_job = a.id_job
    LEFT JOIN t_mst_loc_country c ON c.id_country = a.id_nationality
    LEFT JOIN LATERAL (SELECT l.id_trx_license, l.reg_no, l.lic_expired_date, l.id_license_type FROM t_trx_license l
                       WHERE l.id_applicant = a.id_applicant AND l.id_sop_type = p_id_sop_type
                       ORDER BY l.created_date DESC NULLS LAST LIMIT 1) lic ON true
    LEFT JOIN t_mst_lookup lt ON lt.id_lookup = lic.id_license_type
    LEFT JOIN LATERAL (SELECT i.invoice_no, CASE WHEN i.is_paid THEN 'Paid' ELSE 'Unpaid' END AS payment_status
                       FROM t_trx_license_invoice_dtl d JOIN t_trx_license_invoice i ON i.id_trx_lic_invoice = d.id_trx_lic_invoice
                       WHERE d.id_trx_license = lic.id_trx_license ORDER BY i.created_date DESC NULLS LAST LIMIT 1) inv ON true
    WHERE a.is_active IS NOT FALSE
      AND (COALESCE(p_id_org, '') = '' OR a.id_org = p_id_org)
      AND (COALESCE(p_id_job, '') = '' OR a.id_job = p_id_job)
      AND (COALESCE(p_search_value, '') = '' OR a.fullname ILIKE '%' || p_search_value || '%'
           OR a.applicant_nik ILIKE '%' || p_search_value || '%' OR a.emp_no ILIKE '%' || p_search_value || '%'
           OR a.identity_number ILIKE '%' || p_search_value || '%')
    ORDER BY a.fullname, a.id_applicant;
$$;

CREATE FUNCTION sp_select_home_applicant_list(p_id_org text, p_id_sop_type text, p_id_job text, p_search_value text)
RETURNS TABLE (id_applicant text, emp_no text, val_identity_type text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, expired_dt text, id_sop_type text,
               license_name text, reg_no text)
LANGUAGE sql AS $$
    SELECT id_applicant, emp_no, val_identity_type, fullname, job_name, country_name, payment_status, invoice_number,
           expired_dt, id_sop_type, license_name, reg_no
    FROM peldaren_applicant_list(p_id_org, p_id_sop_type, p_id_job, p_search_value);
$$;

-- The same list, one page of it (page from 1), each row carrying the number of all rows.
CREATE FUNCTION sp_select_home_applicant_list_3(p_id_org text, p_id_sop_type text, p_id_job text,
                                                p_search_value text, p_page int4, p_page_size int4)
RETURNS TABLE (id_applicant text, emp_no text, reg_no text, val_identity_type text, fullname text, job_name text,
               country_name text, payment_status text, invoice_number text, expired_dt text, id_sop_type text,
               license_name text, total_row int4)
LANGUAGE sql AS $$
    SELECT id_applicant, emp_no, reg_no, val_identity_type, fullname, job_name, country_name, payment_status,
           invoice_number, expired_dt, id_sop_type, license_name, (count(*) OVER ())::int
    FROM peldaren_applicant_list(p_id_org, p_id_sop_type, p_id_job, p_search_value)
    ORDER BY fullname, id_applicant
    OFFSET (GREATEST(COALESCE(p_page, 1), 1) - 1) * COALESCE(p_page_size, 10) LIMIT COALESCE(p_page_size, 10);
$$;

CREATE FUNCTION sp_select_new_applicant_list(p_id_sop_type text, p_id_job text, p_id_org text, p_search_value text)
RETURNS TABLE (id_applicant text, reg_no text, nik text, identity_type text, full_name text, job text,
               nationality text, payment_status text, invoice_number text, expired_dt text)
LANGUAGE sql AS $$
    SELECT id_applicant, reg_no, nik, val_identity_type, fullname, job_name, country_name, payment_status,
           invoice_number, expired_dt
    FROM peldaren_applicant_list(p_id_org, p_id_sop_type, p_id_job, p_search_value);
$$;

-- The licence types an applicant may hold in the technical data form: type 1 those of the flight-crew jobs (JOB01,
-- JOB06), type 2 those of the other technical jobs (JOB02, JOB07), as t_mst_job_access gives them.
CREATE FUNCTION sp_select_applicant_license(p_type int4)
RETURNS TABLE (id_lookup text, lookup_group text, lookup_abbr text, lookup_value text)
LANGUAGE sql AS $$
    SELECT DISTINCT t.id_lookup, t.lookup_group, t.lookup_abbr, t.lookup_value
    FROM t_mst_job_access ja
    JOIN t_mst_hl_license_type h ON h.id_hl_lic_type = ja.id_hl_lic_type
    JOIN t_mst_lookup t ON t.id_lookup = h.id_license_type
    WHERE ja.is_active IS NOT FALSE AND t.is_active IS NOT FALSE
      AND ja.id_job = ANY (CASE p_type WHEN 1 THEN ARRAY['JOB01', 'JOB06'] WHEN 2 THEN ARRAY['JOB02', 'JOB07'] END)
    ORDER BY t.id_lookup;
$$;

-- The numbers of the applicant's active licences of a type.
CREATE FUNCTION sp_select_license_no_by_license_type(p_id_applicant text, p_license_type text)
RETURNS TABLE (license_no text)
LANGUAGE sql AS $$
    SELECT m.license_no FROM t_mst_license m
    WHERE m.id_applicant = p_id_applicant AND m.id_license_type = p_license_type AND m.is_active IS NOT FALSE
      AND COALESCE(m.license_no, '') <> ''
    ORDER BY m.lic_issued_date DESC NULLS LAST;
$$;

-- The number of the applicant's licence that a TAC type stands for (the TAC type's lookup_abbr names that licence
-- type; a licence type id is taken as it is).
CREATE FUNCTION sp_select_license_tac_by_id_applicant(p_id_applicant text, p_id_license_type text) RETURNS text
LANGUAGE sql AS $$
    SELECT m.license_no FROM t_mst_license m
    WHERE m.id_applicant = p_id_applicant AND m.is_active IS NOT FALSE
      AND m.id_license_type = COALESCE((SELECT NULLIF(k.lookup_abbr, '') FROM t_mst_lookup k
                                        WHERE k.id_lookup = p_id_license_type AND k.lookup_group = 'license type tac'),
                                       p_id_license_type)
    ORDER BY m.lic_issued_date DESC NULLS LAST LIMIT 1;
$$;

-- The applicant's transaction licences of a type (and number, when given).
CREATE FUNCTION sp_get_license(p_id_applicant text, p_license_no text, p_id_license_type text)
RETURNS TABLE (id_trx_license text, id_license_category text, id_license_type text, id_sop_type text,
               id_applicant text, radio_phone_no text, total_flying_hours int4, aircraft_category_rating text,
               license_no text, created_date timestamp)
LANGUAGE sql AS $$
    SELECT l.id_trx_license, l.id_license_category, l.id_license_type, l.id_sop_type, l.id_applicant, l.radio_phone_no,
           l.total_flying_hours, l.aircraft_category_rating, l.license_no, l.created_date
    FROM t_trx_license l
    WHERE l.id_applicant = p_id_applicant AND l.id_license_type = p_id_license_type
      AND (COALESCE(p_license_no, '') = '' OR l.license_no = p_license_no)
    ORDER BY l.created_date DESC NULLS LAST;
$$;

-- The basic certificates the SOP type asks for, with what the applicant's latest exam of each says.
CREATE FUNCTION sp_get_basic_certificate_exam(p_id_applicant text, p_id_sop_type text)
RETURNS TABLE (id_lookup text, lookup_value text, id_basic_certificate text, is_selected bool, is_passed bool)
LANGUAGE sql AS $$
    SELECT k.id_lookup, k.lookup_value, e.id_basic_certificate, e.is_selected, e.is_passed
    FROM t_mst_mapping_basic_sertificate mb
    JOIN t_mst_lookup k ON k.id_lookup = mb.id_basic_sertificate
    LEFT JOIN LATERAL (SELECT b.id_basic_certificate, b.is_selected, b.is_passed
                       FROM t_trx_lic_exam_basic_certificate b JOIN t_trx_license l ON l.id_trx_license = b.id_trx_license
                       WHERE l.id_applicant = p_id_applicant AND b.id_basic_certificate = mb.id_basic_sertificate
                         AND b.is_active IS NOT FALSE
                       ORDER BY b.created_date DESC NULLS LAST LIMIT 1) e ON true
    WHERE mb.id_sop_type = p_id_sop_type AND mb.is_active IS NOT FALSE
    ORDER BY mb.doc_order;
$$;

-- --- Mutation of applicants ----------------------------------------------------------------------------------------
-- Applicant moves between organisations, in a status (all when empty), of a requester (all when empty), matching the
-- search text (applicant name or last licence number).
CREATE FUNCTION sp_get_mutation_applicant_list(p_id_wf_status text, p_created_by text, p_src_value text)
RETURNS TABLE (id_trx_mutation uuid, applicant_name text, id_applicant text, id_org_old text, id_org_old_value text,
               id_org_old_type text, id_org_old_type_value text, id_org_new text, id_org_new_value text,
               id_org_new_type text, id_org_new_type_value text, id_last_mst_license text,
               last_license_number text, actived_date timestamp, id_wf_status text, id_wf_status_value text,
               created_by text, created_date timestamp, updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_mutation, t.applicant_name, t.id_applicant, t.id_org_old, oo.org_name, oo.id_org_type, ot.lookup_value,
           t.id_org_new, nn.org_name, nn.id_org_type, nt.lookup_value, t.id_last_mst_license, t.last_license_number,
           t.actived_date, t.id_wf_status, s.lookup_value, t.created_by, t.created_date, t.updated_by, t.updated_date
    FROM t_trx_applicant_mutation t
    LEFT JOIN t_mst_organization oo ON oo.id_org = t.id_org_old
    LEFT JOIN t_mst_lookup ot ON ot.id_lookup = oo.id_org_type
    LEFT JOIN t_mst_organization nn ON nn.id_org = t.id_org_new
    LEFT JOIN t_mst_lookup nt ON nt.id_lookup = nn.id_org_type
    LEFT JOIN t_mst_lookup s ON s.id_lookup = t.id_wf_status
    WHERE t.is_active IS NOT FALSE
      AND (COALESCE(p_id_wf_status, '') = '' OR t.id_wf_status = p_id_wf_status)
      AND (COALESCE(p_created_by, '') = '' OR t.created_by = p_created_by)
      AND (COALESCE(p_src_value, '') = '' OR t.applicant_name ILIKE '%' || p_src_value || '%'
           OR t.last_license_number ILIKE '%' || p_src_value || '%');
$$;

-- An approved move: the applicant joins the new organisation and the move is kept in t_mst_applicant_mutation.
CREATE FUNCTION sp_mutaion_applicant_complete(p_id_trx_mutation uuid) RETURNS void
LANGUAGE sql AS $$
    UPDATE t_mst_applicant a SET id_org = t.id_org_new, updated_by = t.updated_by, updated_date = now()
    FROM t_trx_applicant_mutation t WHERE t.id_trx_mutation = p_id_trx_mutation AND a.id_applicant = t.id_applicant;
    INSERT INTO t_mst_applicant_mutation (id_mutation, id_applicant, applicant_name, id_org_old, id_org_new, actived_date,
                                          id_last_mst_license, last_license_number, last_license_doc, letter_recruitment,
                                          is_active, created_by, created_date, updated_by, updated_date)
    SELECT t.id_trx_mutation, t.id_applicant, t.applicant_name, t.id_org_old, t.id_org_new, t.actived_date,
           t.id_last_mst_license, t.last_license_number, t.last_license_doc, t.letter_recruitment, true,
           t.updated_by, now(), t.updated_by, now()
    FROM t_trx_applicant_mutation t WHERE t.id_trx_mutation = p_id_trx_mutation
    ON CONFLICT (id_mutation) DO UPDATE SET id_org_new = EXCLUDED.id_org_new, actived_date = EXCLUDED.actived_date,
        updated_by = EXCLUDED.updated_by, updated_date = now();
$$;

-- --- Logs, exams, print --------------------------------------------------------------------------------------------
-- The workflow log (t_trx_log messages "activity|||workflow") of a day (yyyymmdd, all days when empty) and a user
-- (all when empty): who, their organisation and role, the licence type of the record, and the time as yyyyMMddHHmmss.
CREATE FUNCTION sp_select_log_list(p_log_date text, p_log_username text)
RETURNS TABLE ("UserName" text, "FullName" text, "Title" text, "LicenseType" text, "LogMessage" text,
               "DateStatus" text, "OrgName" text, "CreatedDate" timestamp)
LANGUAGE sql AS $$
    SELECT g.created_by, u.fullname, r.role_name, lt.lookup_value, g.message,
           to_char(g.created_dt, 'YYYYMMDDHH24MISS'), o.org_name, g.created_dt
    FROM t_trx_log g
    LEFT JOIN t_mst_user_login a ON a."UserName" = g.created_by
    LEFT JOIN t_mst_user u ON u.id_login = a."Id"
    LEFT JOIN t_mst_role r ON r."Id" = u.id_role
    LEFT JOIN t_mst_organization o ON o.id_org = u.id_org
    LEFT JOIN t_trx_license l ON l.id_trx_license = g.id_tx
    LEFT JOIN t_mst_lookup lt ON lt.id_lookup = l.id_license_type
    WHERE position('|||' IN g.message) > 0
      AND (COALESCE(p_log_date, '') = '' OR to_char(g.created_dt, 'YYYYMMDD') = p_log_date)
      AND (COALESCE(p_log_username, '') = '' OR g.created_by ILIKE '%' || p_log_username || '%')
    ORDER BY g.created_dt DESC;
$$;

-- The licences of an exam group with their written exam, applicant, organisation and current workflow step.
CREATE FUNCTION sp_select_exam_reports(p_id_group_exam text)
RETURNS TABLE (id_trx_license text, fullname text, id_org text, org_name text, job_name text, id_sop_type text,
               id_wf_status text, sop_name text, is_pass bool, exam_date timestamp, place_exam text, "Email" text,
               group_name text, id_group_exam text, is_finish bool, sn text, dest_user text, created_by text,
               exam_attandance_number text)
LANGUAGE sql AS $$
    SELECT l.id_trx_license, a.fullname, a.id_org, o.org_name, j.job_name, l.id_sop_type, l.id_wf_status,
           sop.lookup_value, w.is_pass, w.date_exam, w.place_exam, COALESCE(a.email_address, a.email), ge.group_name,
           ge.id_group_exam, ge.is_finish, wf.sn, wf.dest_user, l.created_by, w.exam_attandance_number
    FROM t_trx_group_exam ge
    JOIN t_trx_group_exam_dtl d ON d.id_group_exam = ge.id_group_exam
    JOIN t_trx_license l ON l.id_trx_license = d.id_trx_license
    LEFT JOIN t_mst_applicant a ON a.id_applicant = l.id_applicant
    LEFT JOIN t_mst_organization o ON o.id_org = a.id_org
    LEFT JOIN t_mst_job j ON j.id_job = a.id_job
    LEFT JOIN t_mst_lookup sop ON sop.id_lookup = l.id_sop_type
    LEFT JOIN LATERAL (SELECT e.is_pass, e.date_exam, e.place_exam, e.exam_attandance_number FROM t_trx_lic_written_exam e
                       WHERE e.id_trx_license = l.id_trx_license AND e.is_active IS NOT FALSE
                       ORDER BY e.created_date DESC NULLS LAST LIMIT 1) w ON true
    LEFT JOIN LATERAL (SELECT f.sn, f.dest_user FROM t_trx_wf f WHERE f.id_tx = l.id_trx_license
                       ORDER BY f.is_active DESC NULLS LAST, f.created_dt DESC LIMIT 1) wf ON true
    WHERE ge.id_group_exam = p_id_group_exam
    ORDER BY a.fullname;
$$;

-- What the delivery-code slip of a licence prints.
CREATE FUNCTION sp_get_trx_license_for_print_delivery_code(p_id_trx_license text)
RETURNS TABLE (id_trx_license text, delivery_code text, reg_no text, applicant_name text, org_name text,
               license_name text, sop_name text)
LANGUAGE sql AS $$
    SELECT l.id_trx_license, l.delivery_code, l.reg_no, a.fullname, o.org_name, lt.lookup_value, sop.lookup_value
    FROM t_trx_license l
    LEFT JOIN t_mst_applicant a ON a.id_applicant = l.id_applicant
    LEFT JOIN t_mst_organization o ON o.id_org = a.id_org
    LEFT JOIN t_mst_lookup lt ON lt.id_lookup = l.id_license_type
    LEFT JOIN t_mst_lookup sop ON sop.id_lookup = l.id_sop_type
    WHERE l.id_trx_license = p_id_trx_license;
$$;

-- The aircraft approval mappings of the SOP type that belong to the user's approval groups: one row per sub-group
-- (detail) and member of it, with that sub-group's current approval of the aircraft application.
CREATE FUNCTION sp_get_mapping_approval_by_id_sop_and_id_approval_group(p_id_sop_type_aircraft text,
                                                                        p_id_trx_aircraft text, p_username text)
RETURNS TABLE (id_mst_mapping_aircraft_approval uuid, id_approval_group text, group_name text, group_code text,
               disposition int4, id_mst_map_aircraft_app_dtl uuid, id_approval_group_dtl text, group_name_dtl text,
               group_code_dtl text, is_approved bool, id_user text, fullname text, employee_number text,
               curr_id_approval_group text, curr_id_user text, curr_id_trx_aircraft_approval text,
               curr_id_approval_status text)
LANGUAGE sql AS $$
    SELECT m.id_mst_mapping_aircraft_approval, g.id_approval_group, g.group_name, g.group_code, m.disposition,
           d.id_mst_map_aircraft_app_dtl, dg.id_approval_group, dg.group_name, dg.group_code, d.is_approved,
           u.id_user, u.fullname, u.employee_number, cur.id_approval_group, cur.id_user, cur.id_trx_aircraft_approval,
           cur.id_approval_status
    FROM t_mst_mapping_aircraft_approval m
    JOIN t_mst_approval_group g ON g.id_approval_group = m.id_approval_group
    JOIN t_mst_mapping_aircraft_approval_dtl d ON d.id_mst_mapping_aircraft_approval = m.id_mst_mapping_aircraft_approval
                                              AND d.is_active IS NOT FALSE
    JOIN t_mst_approval_group dg ON dg.id_approval_group = d.id_approval_group
    LEFT JOIN t_mst_approval_group_member dm ON dm.id_approval_group = dg.id_approval_group AND dm.is_active IS NOT FALSE
    LEFT JOIN t_mst_user u ON u.id_user = dm.id_user
    LEFT JOIN LATERAL (SELECT x.* FROM t_trx_aircraft_approval x
                       WHERE x.id_trx_aircraft = p_id_trx_aircraft AND x.id_approval_group = dg.id_approval_group
                         AND x.is_active IS NOT FALSE
                       ORDER BY x.created_date DESC NULLS LAST LIMIT 1) cur ON true
    WHERE m.id_sop_type_aircarft = p_id_sop_type_aircraft AND m.is_active IS NOT FALSE
      AND m.id_approval_group IN (SELECT mm.id_approval_group FROM t_mst_user_login ul
                                  JOIN t_mst_user uu ON uu.id_login = ul."Id"
                                  JOIN t_mst_approval_group_member mm ON mm.id_user = uu.id_user AND mm.is_active IS NOT FALSE
                                  WHERE ul."UserName" = p_username)
    ORDER BY m.disposition, dg.group_code, u.fullname;
$$;

-- The WTI SOP types that go with a licence type (t_mst_mapping_licensetype_wti).
CREATE FUNCTION sp_get_mapping_licensetypeandwti_by_licensetypeid(p_license_type text)
RETURNS TABLE (id_lookup text, lookup_value text)
LANGUAGE sql AS $$
    SELECT k.id_lookup, k.lookup_value FROM t_mst_mapping_licensetype_wti w JOIN t_mst_lookup k ON k.id_lookup = w.id_sop_type
    WHERE w.id_license_type = p_license_type AND w.is_active IS NOT FALSE
    ORDER BY k.id_lookup;
$$;

-- --- Technical data of a licence (t_trx_license_technical and its *_technical rows) --------------------------------
CREATE FUNCTION sp_get_license_aircraft_category_rating(p_id_trx_license text)
RETURNS TABLE (id_trx_category_rating text, id_trx_license text, id_class_rating text, issued_date timestamp,
               is_history bool, is_active bool, created_by text, created_date timestamp, updated_by text,
               updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_category_rating, t.id_trx_license, t.id_class_rating, t.issued_date, t.is_history, t.is_active,
           t.created_by, t.created_date, t.updated_by, t.updated_date
    FROM t_trx_lic_aircraft_category_rating_technical t
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.issued_date;
$$;

CREATE FUNCTION sp_get_license_aircraft_type_rating(p_id_trx_license text)
RETURNS TABLE (id_trx_type_rating text, id_trx_license text, id_type_rating text, type_rating_name text,
               issued_date timestamp, is_history bool, is_active bool, created_by text, created_date timestamp,
               updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_type_rating, t.id_trx_license, t.id_type_rating, t.type_rating_name, t.issued_date, t.is_history,
           t.is_active, t.created_by, t.created_date, t.updated_by, t.updated_date
    FROM t_trx_lic_aircraft_type_rating_technical t
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.issued_date;
$$;

CREATE FUNCTION sp_get_license_ppc(p_id_trx_license text)
RETURNS TABLE (id_trx_lic_ppc text, id_trx_license text, id_ppc_type_rating text, ppc_type_rating text,
               id_air_sim_type text, air_sim_type_value text, checked_date timestamp, expired_date timestamp,
               ppc_pic text, is_history bool, is_active bool, created_by text, created_date timestamp,
               updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_lic_ppc, t.id_trx_license, t.id_ppc_type_rating, t.ppc_type_rating, t.id_air_sim_type,
           k.lookup_value, t.checked_date, t.expired_date, t.ppc_pic, t.is_history, t.is_active, t.created_by,
           t.created_date, t.updated_by, t.updated_date
    FROM t_trx_lic_ppc_technical t LEFT JOIN t_mst_lookup k ON k.id_lookup = t.id_air_sim_type
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.checked_date;
$$;

CREATE FUNCTION sp_get_license_instrument_rating(p_id_trx_license text)
RETURNS TABLE (id_trx_lic_instrument_rating text, id_trx_license text, id_air_sim_type text, checked_date timestamp,
               expired_date timestamp, is_history bool, is_active bool, created_by text, created_date timestamp,
               updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_lic_instrument_rating, t.id_trx_license, t.id_air_sim_type, t.checked_date, t.expired_date,
           t.is_history, t.is_active, t.created_by, t.created_date, t.updated_by, t.updated_date
    FROM t_trx_lic_instrument_rating_technical t
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.checked_date;
$$;

-- med_certi_no holds the medical class (a lookup id, or a t_mst_mapping_sop_medical_class id); its name is shown.
CREATE FUNCTION sp_get_license_medical_certificate(p_id_trx_license text)
RETURNS TABLE (id_trx_lic_med_certi text, id_trx_license text, med_certi_no text, med_certi_name text,
               from_date timestamp, until_date timestamp, is_history bool, is_active bool, created_by text,
               created_date timestamp, updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT t.id_trx_lic_med_certi, t.id_trx_license, t.med_certi_no, COALESCE(k.lookup_value, t.med_certi_no),
           t.from_date, t.until_date, t.is_history, t.is_active, t.created_by, t.created_date, t.updated_by,
           t.updated_date
    FROM t_trx_lic_medical_certificate_technical t
    LEFT JOIN t_mst_mapping_sop_medical_class mc ON mc.id_mst_mapping_sop_medical_class = t.med_certi_no
    LEFT JOIN t_mst_lookup k ON k.id_lookup = COALESCE(mc.id_medical_class, t.med_certi_no)
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.from_date;
$$;

CREATE FUNCTION sp_get_license_epc(p_id_trx_license text)
RETURNS TABLE (id_trx_lic_epc text, id_trx_license text, id_sop_type text, level int2, date_of_exam timestamp,
               expiry_date timestamp, is_history bool, is_active bool, created_by text, created_date timestamp,
               updated_by text, updated_date timestamp, id_sop_type_value text)
LANGUAGE sql AS $$
    SELECT t.id_trx_lic_epc, t.id_trx_license, t.id_sop_type, COALESCE(t.level, 0::int2), t.date_of_exam,
           t.expiry_date, t.is_history, t.is_active, t.created_by, t.created_date, t.updated_by, t.updated_date,
           k.lookup_value
    FROM t_trx_lic_epc_technical t LEFT JOIN t_mst_lookup k ON k.id_lookup = t.id_sop_type
    WHERE t.id_trx_license = p_id_trx_license AND t.is_active IS NOT FALSE ORDER BY t.date_of_exam;
$$;

-- --- Reference reads -----------------------------------------------------------------------------------------------
-- A parameter row (every active one when no id is given).
CREATE FUNCTION sp_t_mst_parameter_get(p_id_parameter text)
RETURNS TABLE (id_parameter text, param_value text, param_description text, is_active bool, created_by text,
               created_date timestamp, updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT p.id_parameter, p.param_value, p.param_description, p.is_active, p.created_by, p.created_date,
           p.updated_by, p.updated_date
    FROM t_mst_parameter p
    WHERE CASE WHEN COALESCE(p_id_parameter, '') = '' THEN p.is_active IS NOT FALSE ELSE p.id_parameter = p_id_parameter END
    ORDER BY p.id_parameter;
$$;

-- The documents an application of the SOP type uploads, in order.
CREATE FUNCTION sp_select_doc_list(p_id_sop_type text)
RETURNS TABLE (id_doc_category text, label_name text, is_mandatory bool, order_doc int4)
LANGUAGE sql AS $$
    SELECT d.id_doc_category, k.lookup_value, COALESCE(d.is_mandatory, false), COALESCE(d.doc_order, 0)
    FROM t_mst_mapping_sop_document d JOIN t_mst_lookup k ON k.id_lookup = d.id_doc_category
    WHERE d.id_sop_type = p_id_sop_type AND d.is_active IS NOT FALSE
    ORDER BY d.doc_order;
$$;

-- The register form of the SOP type (t_mst_mapping_form through its t_mst_hl_sop_type).
CREATE FUNCTION sp_get_t_mst_form(p_id_sop_type text)
RETURNS TABLE (id_form text, id_hl_sop_type text, form_activity_wf text, form_name text, form_title text,
               form_controller text, form_action text)
LANGUAGE sql AS $$
    SELECT f.id_form, f.id_hl_sop_type, f.form_activity_wf, f.form_name, f.form_title, f.form_controller, f.form_action
    FROM t_mst_mapping_form f JOIN t_mst_hl_sop_type h ON h.id_hl_sop_type = f.id_hl_sop_type
    WHERE h.id_sop_type = p_id_sop_type AND f.is_active IS NOT FALSE AND h.is_active IS NOT FALSE;
$$;

-- The licence's uploaded documents found unsatisfactory, with the latest remark on each, for the revise e-mail.
CREATE FUNCTION sp_get_document_revise_email(p_id_trx_license text)
RETURNS TABLE (id_trx_uploaded_doc text, id_trx_license text, id_doc_category text, doc_file_name text,
               doc_file_extension text, doc_remark text, doc_file_data bytea, doc_file_size int4, is_satisfied bool,
               lookup_value text, created_by text, created_date timestamp, updated_by text, updated_date timestamp)
LANGUAGE sql AS $$
    SELECT d.id_trx_uploaded_doc, d.id_trx_license, d.id_doc_category, d.doc_file_name, d.doc_file_extension,
           (SELECT r.doc_remark FROM t_trx_uploaded_document_remarks r
            WHERE r.id_trx_uploaded_doc = d.id_trx_uploaded_doc AND r.is_active IS NOT FALSE
            ORDER BY r.created_date DESC NULLS LAST LIMIT 1),
           d.doc_file_data, d.doc_file_size, d.is_satisfied, k.lookup_value, d.created_by, d.created_date,
           d.updated_by, d.updated_date
    FROM t_trx_uploaded_document d LEFT JOIN t_mst_lookup k ON k.id_lookup = d.id_doc_category
    WHERE d.id_trx_license = p_id_trx_license AND d.is_satisfied IS FALSE AND d.is_active IS NOT FALSE
    ORDER BY k.lookup_value;
$$;

-- --- E-mail queue --------------------------------------------------------------------------------------------------
-- Renders the waiting workflow mails (t_trx_email_repo, flag false) into t_trx_email_in: the template of the mail type
-- (t_mst_email_template) with {fullname}, {reg_no}, {license_name} and {license_no} filled from the step's licence,
-- to the applicant's address (else the requester's); each rendered mail is flagged.
CREATE FUNCTION sp_em_render_email_for_t_trx_license() RETURNS void
LANGUAGE sql AS $$
    WITH pending AS (
        SELECT r.id, t.mail_subject_template AS subj, t.mail_body_template AS body, a.fullname, l.reg_no, l.license_no,
               lt.lookup_value AS license_name, COALESCE(NULLIF(a.email_address, ''), a.email, u."Email") AS mail_to
        FROM t_trx_email_repo r
        JOIN t_mst_email_template t ON t.code = r.mail_type_code AND t.is_active IS NOT FALSE
        JOIN t_trx_wf w ON w.sn = r.wf_sn
        JOIN t_trx_license l ON l.id_trx_license = w.id_tx
        LEFT JOIN t_mst_applicant a ON a.id_applicant = l.id_applicant
        LEFT JOIN t_mst_user_login u ON u."UserName" = l.created_by
        LEFT JOIN t_mst_lookup lt ON lt.id_lookup = l.id_license_type
        WHERE r.flag = false),
    queued AS (
        INSERT INTO t_trx_email_in (id, id_tx_email_rp, email_from, email_to, email_subject, email_body, is_sent,
                                    created_dt, created_by)
        SELECT upper(gen_random_uuid()::text), p.id,
               (SELECT param_value FROM t_mst_parameter WHERE id_parameter = 'SMTP_CREDENTIAL_USER_ACCOUNT'), p.mail_to,
               replace(replace(replace(replace(p.subj, '{fullname}', COALESCE(p.fullname, '')), '{reg_no}', COALESCE(p.reg_no, '')),
                       '{license_name}', COALESCE(p.license_name, '')), '{license_no}', COALESCE(p.license_no, '')),
               replace(replace(replace(replace(p.body, '{fullname}', COALESCE(p.fullname, '')), '{reg_no}', COALESCE(p.reg_no, '')),
                       '{license_name}', COALESCE(p.license_name, '')), '{license_no}', COALESCE(p.license_no, '')),
               false, now(), 'system'
        FROM pending p
        RETURNING id_tx_email_rp)
    UPDATE t_trx_email_repo SET flag = true WHERE id IN (SELECT id_tx_email_rp FROM queued);
$$;

-- The mails not sent yet, oldest first.
CREATE FUNCTION sp_list_t_trx_email_in_to_be_sent()
RETURNS TABLE (id text, id_tx_email_rp text, email_from text, email_to text, email_cc text, email_subject text,
               email_body text, is_sent bool, created_dt timestamp, created_by text, updated_dt timestamp,
               updated_by text)
LANGUAGE sql AS $$
    SELECT e.id, e.id_tx_email_rp, e.email_from, e.email_to, e.email_cc, e.email_subject, e.email_body, e.is_sent,
           e.created_dt, e.created_by, e.updated_dt, e.updated_by
    FROM t_trx_email_in e WHERE e.is_sent IS NOT TRUE ORDER BY e.created_dt;
$$;

-- Queues a mail (template LICENSE_EXPIRED) to the holder of each active master licence whose expiry date has passed,
-- once per licence (the licence id is kept in id_tx_email_rp).
CREATE FUNCTION sp_expired_license_by_email() RETURNS void
LANGUAGE sql AS $$
    INSERT INTO t_trx_email_in (id, id_tx_email_rp, email_from, email_to, email_subject, email_body, is_sent, created_dt,
                                created_by)
    SELECT upper(gen_random_uuid()::text), m.id_mst_license,
           (SELECT param_value FROM t_mst_parameter WHERE id_parameter = 'SMTP_CREDENTIAL_USER_ACCOUNT'),
           COALESCE(NULLIF(a.email_address, ''), a.email),
           replace(t.mail_subject_template, '{license_no}', COALESCE(m.license_no, '')),
           replace(replace(t.mail_body_template, '{fullname}', COALESCE(a.fullname, '')), '{license_no}', COALESCE(m.license_no, '')),
           false, now(), 'system'
    FROM t_mst_license m
    JOIN t_mst_applicant a ON a.id_applicant = m.id_applicant
    JOIN t_mst_email_template t ON t.code = 'LICENSE_EXPIRED' AND t.is_active IS NOT FALSE
    WHERE m.is_active IS NOT FALSE AND m.lic_expired_date < now()
      AND COALESCE(NULLIF(a.email_address, ''), a.email) IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM t_trx_email_in e WHERE e.id_tx_email_rp = m.id_mst_license);
$$;

-- Invoices left unpaid longer than INVOICE_EXPIRED_DAYS (t_mst_parameter, 7 without it) lapse with their lines, so
-- their applications can be checked out again.
CREATE FUNCTION sp_expired_invoice() RETURNS void
LANGUAGE sql AS $$
    WITH lapsed AS (
        UPDATE t_trx_license_invoice i SET is_active = false, updated_by = 'system', updated_date = now()
        WHERE i.is_active IS NOT FALSE AND i.is_paid IS NOT TRUE
          AND i.created_date < now() - make_interval(days => COALESCE(
                  (SELECT NULLIF(param_value, '')::int FROM t_mst_parameter WHERE id_parameter = 'INVOICE_EXPIRED_DAYS'), 7))
        RETURNING i.id_trx_lic_invoice)
    UPDATE t_trx_license_invoice_dtl d SET is_active = false, updated_by = 'system', updated_date = now()
    WHERE d.id_trx_lic_invoice IN (SELECT id_trx_lic_invoice FROM lapsed);
$$;

-- --- Clean-ups -----------------------------------------------------------------------------------------------------
-- The tables that hang on a licence by id_trx_license (workflow logs and invoices stay).
CREATE FUNCTION peldaren_license_tables(p_technical bool) RETURNS text[]
LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN p_technical THEN
        ARRAY['t_trx_lic_aircraft_category_rating_technical', 't_trx_lic_aircraft_type_rating_technical',
              't_trx_lic_competency_check_technical', 't_trx_lic_epc_technical', 't_trx_lic_instrument_rating_technical',
              't_trx_lic_medical_certificate_technical', 't_trx_lic_ppc_technical',
              't_trx_lic_recurrent_type_of_aircraft_technical']
    ELSE
        ARRAY['t_trx_lic_aircraft_category_rating', 't_trx_lic_aircraft_type_rating', 't_trx_lic_aviation_security',
              't_trx_lic_competency_check', 't_trx_lic_crew_emergency_training', 't_trx_lic_crew_resource_management',
              't_trx_lic_dangerous_goods', 't_trx_lic_dispatch_resource_management', 't_trx_lic_epc',
              't_trx_lic_exam_basic_certificate', 't_trx_lic_exam_basic_training', 't_trx_lic_familiarization_flight',
              't_trx_lic_flight_instructor', 't_trx_lic_instrument_rating', 't_trx_lic_medical_certificate',
              't_trx_lic_ppc', 't_trx_lic_recurrent_type_of_aircraft', 't_trx_lic_tac', 't_trx_lic_technical_note',
              't_trx_lic_toefl_certificate', 't_trx_lic_validation', 't_trx_lic_written_exam',
              't_trx_lic_written_exam_result', 't_trx_license_his', 't_trx_license_notes', 't_trx_license_upload']
    END;
$$;

-- Deletes a licence that was registered and never submitted (a draft without workflow or invoice line), with its
-- rows and documents; returns the id of the licence it deleted (no row when it deleted none).
CREATE FUNCTION sp_cleanup_trx_license_by_id(p_id_trx_license text) RETURNS SETOF text
LANGUAGE plpgsql AS $$
DECLARE t text;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license AND l.is_draft IS TRUE
                   AND NOT EXISTS (SELECT 1 FROM t_trx_wf w WHERE w.id_tx = l.id_trx_license)
                   AND NOT EXISTS (SELECT 1 FROM t_trx_license_invoice_dtl d WHERE d.id_trx_license = l.id_trx_license)) THEN
        RETURN;
    END IF;
    DELETE FROM t_trx_uploaded_document_remarks WHERE id_trx_uploaded_doc IN
        (SELECT id_trx_uploaded_doc FROM t_trx_uploaded_document WHERE id_trx_license = p_id_trx_license);
    DELETE FROM t_trx_uploaded_document WHERE id_trx_license = p_id_trx_license;
    FOREACH t IN ARRAY peldaren_license_tables(false) LOOP
        EXECUTE format('DELETE FROM %I WHERE id_trx_license = $1', t) USING p_id_trx_license;
    END LOOP;
    DELETE FROM t_trx_license WHERE id_trx_license = p_id_trx_license;
    RETURN NEXT p_id_trx_license;
END $$;

-- Deletes every licence that was registered and never submitted.
CREATE FUNCTION sp_cleanup_trx_license_all() RETURNS void
LANGUAGE sql AS $$
    SELECT count(*) FROM t_trx_license l, sp_cleanup_trx_license_by_id(l.id_trx_license) WHERE l.is_draft IS TRUE;
$$;

-- Deletes the registered licences left unsubmitted for more than a day.
CREATE FUNCTION sp_cleanup_trx_license_which_not_completed() RETURNS void
LANGUAGE sql AS $$
    SELECT count(*) FROM t_trx_license l, sp_cleanup_trx_license_by_id(l.id_trx_license)
    WHERE l.is_draft IS TRUE AND COALESCE(l.updated_date, l.created_date) < now() - interval '1 day';
$$;

-- Deletes the technical data of a licence (t_trx_license_technical, and its WTI licence whose license_no is the
-- licence's id) before the technical form saves it again; notes and documents stay.
CREATE FUNCTION sp_cleanup_trx_license_technical(p_id_trx_license text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE t text; ids text[];
BEGIN
    ids := ARRAY(SELECT id_trx_license FROM t_trx_license_technical
                 WHERE id_trx_license = p_id_trx_license OR license_no = p_id_trx_license);
    FOREACH t IN ARRAY peldaren_license_tables(true) LOOP
        EXECUTE format('DELETE FROM %I WHERE id_trx_license = ANY ($1)', t) USING ids;
    END LOOP;
    DELETE FROM t_trx_license_technical WHERE id_trx_license = ANY (ids);
END $$;

-- --- Rows that move ------------------------------------------------------------------------------------------------
-- When a licence's new document is printed, the licences it renews or replaces (t_trx_license_his.id_trx_license_old,
-- a licence id, the id of its master licence as the renewal forms choose it, or a number) are set to is_history /
-- is_active, with their rows and their master licence.
CREATE FUNCTION sp_set_active_by_ishistory(p_id_trx_license text, p_is_history bool, p_is_active bool) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE t text; olds text[]; ids text[];
BEGIN
    olds := ARRAY(SELECT id_trx_license_old FROM t_trx_license_his
                  WHERE id_trx_license = p_id_trx_license AND COALESCE(id_trx_license_old, '') <> '');
    ids := ARRAY(SELECT id_trx_license FROM t_trx_license
                 WHERE (id_trx_license = ANY (olds) OR license_no = ANY (olds)
                        OR id_trx_license IN (SELECT m.id_trx_license FROM t_mst_license m WHERE m.id_mst_license = ANY (olds)))
                   AND id_trx_license <> p_id_trx_license);
    FOREACH t IN ARRAY peldaren_license_tables(false) LOOP
        IF EXISTS (SELECT 1 FROM information_schema.columns WHERE table_name = t AND column_name = 'is_history') THEN
            EXECUTE format('UPDATE %I SET is_history = $1, is_active = $2 WHERE id_trx_license = ANY ($3)', t)
                USING p_is_history, p_is_active, ids;
        END IF;
    END LOOP;
    UPDATE t_trx_license SET is_active = p_is_active WHERE id_trx_license = ANY (ids);
    UPDATE t_mst_license SET is_active = p_is_active
    WHERE id_trx_license = ANY (ids) OR id_mst_license = ANY (olds)
       OR (license_no = ANY (olds) AND id_trx_license IS DISTINCT FROM p_id_trx_license);
END $$;

-- Copies an approved technical licence (and its WTI licence) with its technical rows into the licence tables.
CREATE FUNCTION sp_set_trx_licensetechnical_to_trx_license(p_id_trx_license text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE ids text[];
BEGIN
    ids := ARRAY(SELECT id_trx_license FROM t_trx_license_technical
                 WHERE id_trx_license = p_id_trx_license OR license_no = p_id_trx_license);
    INSERT INTO t_trx_license (id_trx_license, id_wf_status, id_applicant, id_sop_type, id_license_type,
                               id_license_category, license_no, radio_phone_no, total_flying_hours, is_draft, notes,
                               aircraft_category_rating, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_license, id_wf_status, id_applicant, id_sop_type, id_license_type, id_license_category, license_no,
           radio_phone_no, total_flying_hours, false, notes, aircraft_category_rating, is_active, created_by,
           created_date, updated_by, updated_date
    FROM t_trx_license_technical WHERE id_trx_license = ANY (ids)
    ON CONFLICT (id_trx_license) DO UPDATE SET id_wf_status = EXCLUDED.id_wf_status, id_applicant = EXCLUDED.id_applicant,
        id_sop_type = EXCLUDED.id_sop_type, id_license_type = EXCLUDED.id_license_type,
        id_license_category = EXCLUDED.id_license_category, license_no = EXCLUDED.license_no,
        radio_phone_no = EXCLUDED.radio_phone_no, total_flying_hours = EXCLUDED.total_flying_hours,
        notes = EXCLUDED.notes, aircraft_category_rating = EXCLUDED.aircraft_category_rating,
        is_active = EXCLUDED.is_active, updated_by = EXCLUDED.updated_by, updated_date = EXCLUDED.updated_date;

    DELETE FROM t_trx_lic_aircraft_category_rating WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_aircraft_category_rating (id_trx_category_rating, id_class_rating, id_trx_license, issued_date,
                is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_category_rating, id_class_rating, id_trx_license, issued_date, is_history, is_active, created_by,
           created_date, updated_by, updated_date
    FROM t_trx_lic_aircraft_category_rating_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_aircraft_type_rating WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_aircraft_type_rating (id_trx_type_rating, id_type_rating, id_trx_license, issued_date,
                type_rating_name, is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_type_rating, id_type_rating, id_trx_license, issued_date, type_rating_name, is_history, is_active,
           created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_aircraft_type_rating_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_competency_check WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_competency_check (id_trx_lic_competency_check, id_ratting, id_trx_license, checked_date,
                expired_date, rating, is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_lic_competency_check, id_ratting, id_trx_license, checked_date, expired_date, rating, is_history,
           is_active, created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_competency_check_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_epc WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_epc (id_trx_lic_epc, id_license_type, id_sop_type, id_trx_license, level, date_of_exam,
                expiry_date, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_lic_epc, id_license_type, id_sop_type, id_trx_license, level, date_of_exam, expiry_date, is_active,
           created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_epc_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_instrument_rating WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_instrument_rating (id_trx_lic_instrument_rating, id_trx_license, id_air_sim_type,
                checked_date, expired_date, is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_lic_instrument_rating, id_trx_license, id_air_sim_type, checked_date, expired_date, is_history,
           is_active, created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_instrument_rating_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_medical_certificate WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_medical_certificate (id_trx_lic_med_certi, id_trx_license, med_certi_no, from_date,
                until_date, is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_lic_med_certi, id_trx_license, med_certi_no, from_date, until_date, is_history, is_active,
           created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_medical_certificate_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_ppc WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_ppc (id_trx_lic_ppc, id_trx_license, id_ppc_type_rating, ppc_type_rating, id_air_sim_type,
                checked_date, expired_date, ppc_pic, is_history, is_active, created_by, created_date, updated_by,
                updated_date)
    SELECT id_trx_lic_ppc, id_trx_license, id_ppc_type_rating, ppc_type_rating, id_air_sim_type, checked_date,
           expired_date, ppc_pic, is_history, is_active, created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_ppc_technical WHERE id_trx_license = ANY (ids);

    DELETE FROM t_trx_lic_recurrent_type_of_aircraft WHERE id_trx_license = ANY (ids);
    INSERT INTO t_trx_lic_recurrent_type_of_aircraft (id_trx_recurrent_type, id_rating, id_trx_license, checked_date,
                expired_date, rating, is_history, is_active, created_by, created_date, updated_by, updated_date)
    SELECT id_trx_recurrent_type, id_rating, id_trx_license, checked_date, expired_date, rating, is_history, is_active,
           created_by, created_date, updated_by, updated_date
    FROM t_trx_lic_recurrent_type_of_aircraft_technical WHERE id_trx_license = ANY (ids);
END $$;

-- Issues a licence: its master licence (t_mst_license, one per transaction licence) takes the licence's data, and its
-- active ratings, checks and certificates replace the master licence's.
CREATE FUNCTION sp_set_trx_to_mst_license(p_id_trx_license text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE m text; t text;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_trx_license WHERE id_trx_license = p_id_trx_license) THEN
        RETURN;
    END IF;
    SELECT id_mst_license INTO m FROM t_mst_license WHERE id_trx_license = p_id_trx_license;
    IF m IS NULL THEN
        m := upper(gen_random_uuid()::text);
        INSERT INTO t_mst_license (id_mst_license, id_trx_license, created_by, created_date)
        SELECT m, id_trx_license, updated_by, now() FROM t_trx_license WHERE id_trx_license = p_id_trx_license;
    END IF;
    UPDATE t_mst_license ml SET id_license_category = l.id_license_category, id_license_type = l.id_license_type,
        id_sop_type = l.id_sop_type, id_applicant = l.id_applicant, aircraft_category_rating = l.aircraft_category_rating,
        aircraft_type_rating = l.aircraft_type_rating, license_no = l.license_no, radio_phone_no = l.radio_phone_no,
        total_flying_hours = l.total_flying_hours, remarks_references = l.remarks_references,
        endorsement_limitation = l.endorsement_limitation, notes = l.notes, lic_issued_date = l.lic_issued_date,
        lic_expired_date = l.lic_expired_date, reg_no = l.reg_no, is_active = true, updated_by = l.updated_by,
        updated_date = now()
    FROM t_trx_license l WHERE l.id_trx_license = p_id_trx_license AND ml.id_mst_license = m;

    DELETE FROM t_mst_lic_aircraft_category_rating WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_aircraft_category_rating (id_mst_category_rating, id_mst_license, id_class_rating, issued_date,
                is_active, created_by, created_date)
    SELECT id_trx_category_rating, m, id_class_rating, issued_date, true, created_by, now()
    FROM t_trx_lic_aircraft_category_rating WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_aircraft_type_rating WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_aircraft_type_rating (id_mst_type_rating, id_mst_license, id_type_rating, type_rating_name,
                issued_date, is_active, created_by, created_date)
    SELECT id_trx_type_rating, m, id_type_rating, type_rating_name, issued_date, true, created_by, now()
    FROM t_trx_lic_aircraft_type_rating WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_competency_check WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_competency_check (id_mst_lic_competency_check, id_mst_license, id_ratting, id_air_sim_type,
                rating, checked_date, expired_date, is_active, created_by, created_date)
    SELECT id_trx_lic_competency_check, m, id_ratting, id_air_sim_type, rating, checked_date, expired_date, true,
           created_by, now()
    FROM t_trx_lic_competency_check WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_epc WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_epc (id_mst_lic_epc, id_mst_license, id_license_type, id_sop_type, level, date_of_exam,
                expiry_date, is_active, created_by, created_date)
    SELECT id_trx_lic_epc, m, id_license_type, id_sop_type, level, date_of_exam, expiry_date, true, created_by, now()
    FROM t_trx_lic_epc WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_instrument_rating WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_instrument_rating (id_mst_lic_instrument_rating, id_mst_license, id_air_sim_type,
                checked_date, expired_date, is_active, created_by, created_date)
    SELECT id_trx_lic_instrument_rating, m, id_air_sim_type, checked_date, expired_date, true, created_by, now()
    FROM t_trx_lic_instrument_rating WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_medical_certificate WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_medical_certificate (id_trx_lic_med_certi, id_mst_license, med_certi_no, from_date,
                until_date, is_active, created_by, created_date)
    SELECT id_trx_lic_med_certi, m, med_certi_no, from_date, until_date, true, created_by, now()
    FROM t_trx_lic_medical_certificate WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_ppc WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_ppc (id_mst_lic_ppc, id_mst_license, id_ppc_type_rating, ppc_type_rating, id_air_sim_type,
                checked_date, expired_date, ppc_pic, is_active, created_by, created_date)
    SELECT id_trx_lic_ppc, m, id_ppc_type_rating, ppc_type_rating, id_air_sim_type, checked_date, expired_date, ppc_pic,
           true, created_by, now()
    FROM t_trx_lic_ppc WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    DELETE FROM t_mst_lic_recurrent_type_of_aircraft WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_recurrent_type_of_aircraft (id_mst_recurrent_type, id_mst_license, id_rating, rating,
                id_air_sim_type, checked_date, expired_date, is_active, created_by, created_date)
    SELECT id_trx_recurrent_type, m, id_rating, rating, NULL, checked_date, expired_date, true, created_by, now()
    FROM t_trx_lic_recurrent_type_of_aircraft WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;

    -- The crew trainings of the cabin-crew, flight-engineer and dispatcher licences (table:key), and the dispatcher's
    -- familiarization flights; the conversion type rating forms start from them.
    FOREACH t IN ARRAY ARRAY['aviation_security:aviation_security', 'dangerous_goods:dangerous_goods',
                             'crew_emergency_training:emergency_training', 'crew_resource_management:crew_rsc_mgt',
                             'dispatch_resource_management:dispatch_rsc_mgt'] LOOP
        EXECUTE format('DELETE FROM t_mst_lic_%s WHERE id_mst_license = $1', split_part(t, ':', 1)) USING m;
        EXECUTE format('INSERT INTO t_mst_lic_%1$s (id_mst_%2$s, id_mst_license, recurrent_date, expired_date, is_active, '
                       'created_by, created_date) SELECT id_trx_%2$s, $1, recurrent_date, expired_date, true, created_by, now() '
                       'FROM t_trx_lic_%1$s WHERE id_trx_license = $2 AND is_active IS NOT FALSE',
                       split_part(t, ':', 1), split_part(t, ':', 2)) USING m, p_id_trx_license;
    END LOOP;
    DELETE FROM t_mst_lic_familiarization_flight WHERE id_mst_license = m;
    INSERT INTO t_mst_lic_familiarization_flight (id_mst_familiarization_flight, id_mst_license, id_rating, group_type_rating,
                recurrent_date, expired_date, is_active, created_by, created_date)
    SELECT id_trx_familiarization_flight, m, id_rating, group_type_rating, recurrent_date, expired_date, true, created_by, now()
    FROM t_trx_lic_familiarization_flight WHERE id_trx_license = p_id_trx_license AND is_active IS NOT FALSE;
END $$;
