-- Reference data of the licensing database (loaded after schema.sql and functions.sql into a fresh database).
-- Each part has its own section; keep new rows inside your section.

-- ===== Section: users, roles, organisations and menus (sign-in) =====

-- ===== Section: workflow definitions (activities, approval groups, SOP mappings) =====

-- Workflow status lookups: the statuses the worklists and their sidebar show (PELDAREN.Helpers.WorkflowStatus).
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date) VALUES
    ('WFS01', 'workflow status', 'NEW', 'New', true, 'system', localtimestamp),
    ('WFS02', 'workflow status', 'INPROGRESS', 'In Progress', true, 'system', localtimestamp),
    ('WFS03', 'workflow status', 'REVISED', 'Revised', true, 'system', localtimestamp),
    ('WFS04', 'workflow status', 'REJECTED', 'Rejected', true, 'system', localtimestamp),
    ('WFS05', 'workflow status', 'PRINT', 'Print', true, 'system', localtimestamp),
    ('WFS06', 'workflow status', 'SCAN', 'Scan', true, 'system', localtimestamp),
    ('WFS07', 'workflow status', 'FINISHED', 'Finished', true, 'system', localtimestamp),
    ('WFS08', 'workflow status', 'DELIVERED', 'Delivered', true, 'system', localtimestamp),
    ('WFS09', 'workflow status', 'APPROVED_REVISE', 'Approved Revise', true, 'system', localtimestamp)
ON CONFLICT (id_lookup) DO NOTHING;

-- One approval group acts on every step, so one internal user can take an application through all of them (a
-- session works for the first group of its user); every internal user (USRIN) of the users section belongs to it.
INSERT INTO t_mst_approval_group (id_approval_group, group_code, group_name, is_active, created_by, created_date)
VALUES ('AG01', 'PEL', 'Licensing and certification staff', true, 'system', localtimestamp)
ON CONFLICT (id_approval_group) DO NOTHING;
INSERT INTO t_mst_approval_group_member (id_member, id_approval_group, id_user, is_active, created_by, created_date)
SELECT upper(gen_random_uuid()::text), 'AG01', u.id_user, true, 'system', localtimestamp
FROM t_mst_user u JOIN t_mst_user_login l ON l."Id" = u.id_login
WHERE l."IdUserType" = 'USRIN'
  AND NOT EXISTS (SELECT 1 FROM t_mst_approval_group_member m WHERE m.id_approval_group = 'AG01' AND m.id_user = u.id_user);

-- The workflow of each SOP type (reference data section) whose controller has approval pages: the pages (the
-- controller's ApprovalActNN, or as named) in the order the controller expects them (where its approval leaves the
-- status for another step, ACT07 records that step's result before printing), and the page where a revision sends the
-- applicant. The workflow service stand-in reads these rows: t_mst_mapping_sop_wf names the workflow (controller-SOP)
-- with the revision page, t_mst_wf_activity holds the steps (ids in step order, wf_process_name the activity code),
-- t_mst_mapping_sop_approval the group of each step. In form URLs "{0}" is the site, "{1}" the step's sn, "{2}" the
-- record id; page and query default to ApprovalAct and p_sn={1}&p_id_trx_license={2}.
CREATE TEMP TABLE wf_def (sop text, ctl text, acts text, revise text, page text, query text);
INSERT INTO wf_def VALUES
    ('WL01', 'SPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL03', 'PPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL07', 'PPLApplicant', '01 02 03 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL08', 'SPPLApplicant', '01 02 03 07 04 05 06', 'Revise', NULL, NULL),
    ('WL06', 'CPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL09', 'CPLApplicant', '01 02 03 07 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL10', 'IRPPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL11', 'IRCPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL13', 'ATPLApplicant', '01 02 03 07 04 05 06', 'Revise', NULL, NULL),
    ('WL14', 'ATPLRenewal', '01 02 03 04 05 06', 'RenewalRevise', 'RenewalApprovalAct', NULL),
    ('WL12', 'FELApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL16', 'FELApplicant', '01 02 03 07 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL18', 'FOOLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL17', 'FOOLApplicant', '01 02 03 07 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL15', 'FACApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL19', 'FACApplicant', '01 02 03 07 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL35', 'AMELApplicant', '01 02 03 07 04 05 06', 'Revise', NULL, NULL),
    ('WL38', 'AMELApplicant', '01 02 03 07 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL39', 'AMELApplicant', '01 02 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL33', 'CFIApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL34', 'CFIApplicant', '01 02 03 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL20', 'EPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL24', 'LOAApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL25', 'LOAApplicant', '01 02 03 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL23', 'TACApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL21', 'TACApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL26', 'RLEApplicant', '01 02 04 05 06', 'Revise', NULL, NULL),
    ('WL27', 'BCEApplicant', '01 02 04 05 06', 'Revise', NULL, NULL),
    ('WL28', 'BCIApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL29', 'CCRPApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL31', 'WTIApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL30', 'CTRPApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL32', 'CTRFACApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL36', 'CTRFELApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL37', 'CTRFOOApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL40', 'RPTKAApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL41', 'RPTKAApproval', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL42', 'ValidasiApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL43', 'ValidasiApplicant', '01 02 03 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL44', 'AuthenticationLetter', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL46', 'PPPPUAircraft', '01 02 03 04 05 06 07 08', NULL, NULL, NULL),
    ('WL47', 'PSNAAircraft', '01 02 03', NULL, NULL, NULL),
    ('OL01', 'PAOCOrganization', '11 12 13 14 15 21 22 23 25 31 32 33 34 35 41 42 43 44 45', NULL, NULL, 'p_id_trx_org={2}');

INSERT INTO t_mst_mapping_sop_wf (id_mapping_sop_wf, id_sop_type, wf_name, form_url, is_active, created_by, created_date)
SELECT 'MSW-' || sop, sop, ctl || '-' || sop, 'http://{0}/' || ctl || '/' || revise || '?p_sn={1}&p_id_trx_license={2}',
       true, 'system', localtimestamp
FROM wf_def;

INSERT INTO t_mst_wf_activity (id_wf_activity, id_sop_type, form_url, description, wf_process_name)
SELECT d.sop || '-' || lpad(a.n::text, 2, '0'), d.sop,
       'http://{0}/' || d.ctl || '/' || coalesce(d.page, 'ApprovalAct') || a.nn || '?'
           || coalesce(d.query, 'p_sn={1}&p_id_trx_license={2}'),
       coalesce(n.description, 'Phase ' || left(a.nn, 1) || ' step ' || right(a.nn, 1)), 'ACT' || a.nn
FROM wf_def d
CROSS JOIN LATERAL unnest(string_to_array(d.acts, ' ')) WITH ORDINALITY AS a(nn, n)
LEFT JOIN (VALUES ('01', 'Verification'), ('02', 'Evaluation'), ('03', 'Approval'), ('04', 'Print'), ('05', 'Scan'),
                  ('06', 'Delivery'), ('07', 'Exam result'), ('08', 'Finish')) AS n(nn, description) ON n.nn = a.nn;

INSERT INTO t_mst_mapping_sop_approval (id_mapping_sop_approval, id_sop_type, id_wf_activity, id_approval_group, is_active,
                                        created_by, created_date)
SELECT 'MSA-' || id_wf_activity, id_sop_type, wf_process_name, 'AG01', true, 'system', localtimestamp
FROM t_mst_wf_activity WHERE id_sop_type IN (SELECT sop FROM wf_def);

DROP TABLE wf_def;

-- ===== Section: reference data (lookups, parameters, licence categories/types, SOP types, locations, prices, sequences) =====
