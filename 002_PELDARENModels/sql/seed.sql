-- Reference data of the licensing database (loaded after schema.sql and functions.sql into a fresh database).
-- Each part has its own section; keep new rows inside your section.

-- ===== Section: users, roles, organisations and menus (sign-in) =====

-- Two roles: the super-administrator (Identity name "administrator", role_name ADMIN = Enumerations.Role.ADMIN, is_sa)
-- and the external applicant. Accounts (t_mst_user_login, passwords hashed with PasswordHasher) with their role rows
-- and profiles (t_mst_user); README lists the user names and passwords. new.applicant has not confirmed his e-mail
-- address yet, so signing in takes him to FirstLogin (his user name is his e-mail address, as FirstLogin needs).
INSERT INTO t_mst_role ("Id", role_name, description, is_sa, is_active, created_by, created_date, updated_by, updated_date, "Name") VALUES
 ('11111111-0000-0000-0000-000000000001', 'ADMIN', 'Super Administrator', true, true, 'seed', now(), 'seed', now(), 'administrator'),
 ('11111111-0000-0000-0000-000000000002', 'APPLICANT', 'Applicant (external user)', false, true, 'seed', now(), 'seed', now(), 'applicant');

INSERT INTO t_mst_organization (id_org, id_org_type, org_code, org_name, is_active, created_by, created_date) VALUES
 ('ORG-PELDAREN', 'ORG04', 'PELDAREN', 'Licensing Directorate', true, 'seed', now()),
 ('ORG-APPLICANT-01', 'ORG01', 'OPR01', 'Example Air Operator', true, 'seed', now());

INSERT INTO t_mst_user_login ("Id", "IdUserType", "FullName", "UserName", "IsApproved", "IsRevised", "IsSubscribed", "Email",
  "EmailConfirmed", "PasswordHash", "SecurityStamp", "PhoneNumberConfirmed", "TwoFactorEnabled", "LockoutEnabled",
  "AccessFailedCount", is_active, created_by, created_date, "IsActive") VALUES
 ('22222222-0000-0000-0000-000000000001', 'USRIN', 'Super Administrator', 'admin', true, false, false, 'admin@peldaren.local',
  true, 'AILgN0zaC9wAO0zpeyqFc7MI2AdQCl9JIF+5FmCqBQtd8aQ2yjpSpkoOkvXgAFjptQ==', '6f1c2d4e-seed-admin', false, false, false,
  0, true, 'seed', now(), true),
 ('22222222-0000-0000-0000-000000000002', 'USREX', 'Example Applicant', 'applicant@peldaren.local', true, false, false, 'applicant@peldaren.local',
  true, 'AN9gZ81YEe/7u3NJtsV3wbdtF69jelz7ffurmG2y0RHxIVxJFYn5THgqWOouAG1pzw==', '9a3b5c7d-seed-applicant', false, false, false,
  0, true, 'seed', now(), true),
 ('22222222-0000-0000-0000-000000000003', 'USREX', 'New Applicant', 'new.applicant@peldaren.local', true, false, false, 'new.applicant@peldaren.local',
  false, 'AHXGRD4UJawQCPhMvxVgqbEE+5uym7c1eeWL0l++pay/M9PJUm/05klgWgjetFozNg==', '2e4f6a8b-seed-new', false, false, false,
  0, true, 'seed', now(), true);

INSERT INTO t_mst_maping_user_role ("UserId", "RoleId", is_active, created_by, created_date, updated_by, updated_date) VALUES
 ('22222222-0000-0000-0000-000000000001', '11111111-0000-0000-0000-000000000001', true, 'seed', now(), 'seed', now()),
 ('22222222-0000-0000-0000-000000000002', '11111111-0000-0000-0000-000000000002', true, 'seed', now(), 'seed', now()),
 ('22222222-0000-0000-0000-000000000003', '11111111-0000-0000-0000-000000000002', true, 'seed', now(), 'seed', now());

INSERT INTO t_mst_user (id_user, id_login, id_org_type, id_org, id_role, fullname, email_address, username, is_external, is_active, created_by, created_date) VALUES
 ('33333333-0000-0000-0000-000000000001', '22222222-0000-0000-0000-000000000001', 'ORG04', 'ORG-PELDAREN', '11111111-0000-0000-0000-000000000001',
  'Super Administrator', 'admin@peldaren.local', 'admin', false, true, 'seed', now()),
 ('33333333-0000-0000-0000-000000000002', '22222222-0000-0000-0000-000000000002', 'ORG01', 'ORG-APPLICANT-01', '11111111-0000-0000-0000-000000000002',
  'Example Applicant', 'applicant@peldaren.local', 'applicant@peldaren.local', true, true, 'seed', now()),
 ('33333333-0000-0000-0000-000000000003', '22222222-0000-0000-0000-000000000003', 'ORG01', 'ORG-APPLICANT-01', '11111111-0000-0000-0000-000000000002',
  'New Applicant', 'new.applicant@peldaren.local', 'new.applicant@peldaren.local', true, true, 'seed', now());

-- The applicants' approval group (APL), for the pages of an application that are the applicant's own: CustomAuthorize
-- (Roles = "ACTR") lets the LOA revision pages through, (Roles = "ACTV") its view page, for the groups that
-- t_mst_mapping_sop_approval maps to those codes. (The internal users act on the workflow steps through the workflow
-- section's group.)
INSERT INTO t_mst_approval_group (id_approval_group, group_code, group_name, is_active, created_by, created_date) VALUES
 ('AG-APL', 'APL', 'Applicants', true, 'seed', now());

INSERT INTO t_mst_approval_group_member (id_member, id_approval_group, id_user, is_active, created_by, created_date) VALUES
 ('AGM-APL-APPLICANT', 'AG-APL', '33333333-0000-0000-0000-000000000002', true, 'seed', now()),
 ('AGM-APL-NEW', 'AG-APL', '33333333-0000-0000-0000-000000000003', true, 'seed', now());

INSERT INTO t_mst_mapping_sop_approval (id_mapping_sop_approval, id_sop_type, id_wf_activity, id_approval_group, is_active, created_by, created_date) VALUES
 ('MSA-WL24-ACTR', 'WL24', 'ACTR', 'AG-APL', true, 'seed', now()),
 ('MSA-WL25-ACTR', 'WL25', 'ACTR', 'AG-APL', true, 'seed', now()),
 ('MSA-WL24-ACTV', 'WL24', 'ACTV', 'AG-APL', true, 'seed', now()),
 ('MSA-WL25-ACTV', 'WL25', 'ACTV', 'AG-APL', true, 'seed', now());

-- The menu (UserManagementDAL.GetUserMenu, shown by the layout) and the roles that see each entry.
INSERT INTO t_mst_menu (id_menu, menu_name, menu_title, menu_action, menu_controller, menu_params, is_notification, menu_order, is_sa, is_active, created_by, created_date) VALUES
 ('44444444-0000-0000-0000-000000000001', 'Dashboard', 'Dashboard', 'Index', 'Dashboard', NULL, false, 1, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000002', 'LicenseStatus', 'Licence applications', 'Index', 'Home', NULL, false, 2, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000003', 'OrganizationStatus', 'Organisation certificates', 'Organization', 'Home', NULL, false, 3, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000004', 'AircraftStatus', 'Aircraft registrations', 'IndexAircraft', 'Home', NULL, false, 4, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000005', 'Applicant', 'Applicants', 'Index', 'Applicant', NULL, false, 5, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000006', 'Checkout', 'Checkout', 'Checkout', 'Home', NULL, false, 6, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000007', 'Billing', 'Billing', 'Billing', 'Home', NULL, false, 7, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000008', 'Tracking', 'Tracking', 'Tracking', 'Home', NULL, false, 8, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000009', 'MutationExternal', 'Applicant mutations', 'External', 'MutationApplicant', NULL, false, 9, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000010', 'MutationInternal', 'Applicant mutations', 'Internal', 'MutationApplicant', NULL, false, 10, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000011', 'UserApproval', 'Users to approve', 'UserApproval', 'Account', NULL, false, 11, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000012', 'UserList', 'Users', 'Index', 'Account', NULL, false, 12, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000013', 'AddInternalUser', 'Add internal user', 'AddInternal', 'Account', NULL, false, 13, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000014', 'RoleMenu', 'Roles and menus', 'Index', 'MstRole', NULL, false, 14, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000015', 'Organization', 'Organisations', 'Index', 'Organization', NULL, false, 15, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000016', 'SOPPosition', 'SOP positions', 'Index', 'SOPPosition', NULL, false, 16, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000017', 'Parameter', 'Application parameters', 'Index', 'Application', NULL, false, 17, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000018', 'Logging', 'Activity log', 'Logging', 'Home', NULL, false, 18, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000019', 'MyProfile', 'My profile', 'MyProfile', 'Account', NULL, false, 19, false, true, 'seed', now());

INSERT INTO t_mst_mapping_role_menu (id_maping_role_id, id_role, id_menu) VALUES
 ('55555555-1000-0000-0000-000000000001', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000001'),
 ('55555555-1000-0000-0000-000000000002', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000002'),
 ('55555555-2000-0000-0000-000000000002', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000002'),
 ('55555555-1000-0000-0000-000000000003', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000003'),
 ('55555555-2000-0000-0000-000000000003', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000003'),
 ('55555555-1000-0000-0000-000000000004', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000004'),
 ('55555555-2000-0000-0000-000000000004', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000004'),
 ('55555555-2000-0000-0000-000000000005', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000005'),
 ('55555555-2000-0000-0000-000000000006', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000006'),
 ('55555555-2000-0000-0000-000000000007', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000007'),
 ('55555555-1000-0000-0000-000000000008', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000008'),
 ('55555555-2000-0000-0000-000000000008', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000008'),
 ('55555555-2000-0000-0000-000000000009', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000009'),
 ('55555555-1000-0000-0000-000000000010', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000010'),
 ('55555555-1000-0000-0000-000000000011', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000011'),
 ('55555555-1000-0000-0000-000000000012', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000012'),
 ('55555555-1000-0000-0000-000000000013', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000013'),
 ('55555555-1000-0000-0000-000000000014', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000014'),
 ('55555555-1000-0000-0000-000000000015', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000015'),
 ('55555555-1000-0000-0000-000000000016', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000016'),
 ('55555555-1000-0000-0000-000000000017', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000017'),
 ('55555555-1000-0000-0000-000000000018', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000018'),
 ('55555555-1000-0000-0000-000000000019', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000019'),
 ('55555555-2000-0000-0000-000000000019', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000019');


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
