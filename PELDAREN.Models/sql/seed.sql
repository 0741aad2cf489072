-- Reference data of the licensing database (loaded after schema.sql and functions.sql into a fresh database).
-- Each part has its own section; keep new rows inside your section.

-- ===== Section: users, roles, organisations and menus (sign-in) =====

-- Two roles: the super-administrator (Identity name "administrator", role_name ADMIN = Enumerations.Role.ADMIN, is_sa)
-- and the external applicant (Identity name "User", which AccountController's EditUser POST lets in with "SuperAdmin").
-- The super-administrator also holds the roles "SuperAdmin" (EditUser and EditProfile) and "System Administrator" (AddUser, AddInternal, InsertInternal), which
-- show no menu of their own. Accounts (t_mst_user_login, passwords hashed with PasswordHasher) with their role rows
-- and profiles (t_mst_user); README lists the user names and passwords. new.applicant has not confirmed his e-mail
-- address yet, so signing in takes him to FirstLogin (his user name is his e-mail address, as FirstLogin needs).
INSERT INTO t_mst_role ("Id", role_name, description, is_sa, is_active, created_by, created_date, updated_by, updated_date, "Name") VALUES
 ('11111111-0000-0000-0000-000000000001', 'ADMIN', 'Super Administrator', true, true, 'seed', now(), 'seed', now(), 'administrator'),
 ('11111111-0000-0000-0000-000000000002', 'APPLICANT', 'Applicant (external user)', false, true, 'seed', now(), 'seed', now(), 'User'),
 ('11111111-0000-0000-0000-000000000003', 'SUPERADMIN', 'Super Administrator (user editing)', true, true, 'seed', now(), 'seed', now(), 'SuperAdmin'),
 ('11111111-0000-0000-0000-000000000004', 'SYSADMIN', 'System Administrator (user registration)', true, true, 'seed', now(), 'seed', now(), 'System Administrator');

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
 ('22222222-0000-0000-0000-000000000001', '11111111-0000-0000-0000-000000000003', true, 'seed', now(), 'seed', now()),
 ('22222222-0000-0000-0000-000000000001', '11111111-0000-0000-0000-000000000004', true, 'seed', now(), 'seed', now()),
 ('22222222-0000-0000-0000-000000000002', '11111111-0000-0000-0000-000000000002', true, 'seed', now(), 'seed', now()),
 ('22222222-0000-0000-0000-000000000003', '11111111-0000-0000-0000-000000000002', true, 'seed', now(), 'seed', now());

INSERT INTO t_mst_user (id_user, id_login, id_org_type, id_org, id_role, fullname, email_address, username, is_external, is_active, created_by, created_date) VALUES
 ('33333333-0000-0000-0000-000000000001', '22222222-0000-0000-0000-000000000001', 'ORG04', 'ORG-PELDAREN', '11111111-0000-0000-0000-000000000001',
  'Super Administrator', 'admin@peldaren.local', 'admin', false, true, 'seed', now()),
 ('33333333-0000-0000-0000-000000000002', '22222222-0000-0000-0000-000000000002', 'ORG01', 'ORG-APPLICANT-01', '11111111-0000-0000-0000-000000000002',
  'Example Applicant', 'applicant@peldaren.local', 'applicant@peldaren.local', true, true, 'seed', now()),
 ('33333333-0000-0000-0000-000000000003', '22222222-0000-0000-0000-000000000003', 'ORG01', 'ORG-APPLICANT-01', '11111111-0000-0000-0000-000000000002',
  'New Applicant', 'new.applicant@peldaren.local', 'new.applicant@peldaren.local', true, true, 'seed', now());

-- The example applicant's place in its organisation (user group 1), which ApplicantController.Details asks for.
INSERT INTO t_map_user_org (id_user, id_org, id_user_group, is_default_org, is_active) VALUES
 ('33333333-0000-0000-0000-000000000002', 'ORG-APPLICANT-01', '1', 1, 1);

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
 ('44444444-0000-0000-0000-000000000019', 'MyProfile', 'My profile', 'MyProfile', 'Account', NULL, false, 19, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000020', 'AddUser', 'Register external user', 'AddUser', 'Account', NULL, false, 20, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000021', 'AddExternal', 'Add external user', 'AddExternal', 'Account', NULL, false, 21, true, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000022', 'AOCApply', 'Apply for an air operator certificate', 'Register1', 'PAOCOrganization', NULL, false, 22, false, true, 'seed', now());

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
 ('55555555-2000-0000-0000-000000000019', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000019'),
 ('55555555-1000-0000-0000-000000000020', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000020'),
 ('55555555-1000-0000-0000-000000000021', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0000-000000000021'),
 ('55555555-2000-0000-0000-000000000022', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000022');

-- The technical licences' worklists (AJAXController.GetApplicantByTechnicalStatus*): internal staff open the new ones
-- with their approval page, applicants all of their own. Applicants request an applicant's move to their organisation.
INSERT INTO t_mst_menu (id_menu, menu_name, menu_title, menu_action, menu_controller, menu_params, is_notification, menu_order, is_sa, is_active, created_by, created_date) VALUES
 ('44444444-0000-0000-0017-000000000001', 'TechnicalInternal', 'Technical licences', 'GetApplicantByTechnicalStatusInternal', 'AJAX', 'wfStatus=WFS01&totalData=0', false, 5, true, true, 'seed', now()),
 ('44444444-0000-0000-0017-000000000002', 'TechnicalExternal', 'Technical licences', 'GetApplicantByTechnicalStatusExternal', 'AJAX', NULL, false, 5, false, true, 'seed', now()),
 ('44444444-0000-0000-0017-000000000003', 'MutationRegister', 'Request an applicant mutation', 'Register', 'MutationApplicant', NULL, false, 9, false, true, 'seed', now());
INSERT INTO t_mst_mapping_role_menu (id_maping_role_id, id_role, id_menu) VALUES
 ('55555555-1000-0000-0017-000000000001', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0017-000000000001'),
 ('55555555-2000-0000-0017-000000000002', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0017-000000000002'),
 ('55555555-2000-0000-0017-000000000003', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0017-000000000003');

-- The exam groups' worklists: the passed written exams at the print step, to print as a group, and the groups whose
-- scan is to be uploaded.
INSERT INTO t_mst_menu (id_menu, menu_name, menu_title, menu_action, menu_controller, menu_params, is_notification, menu_order, is_sa, is_active, created_by, created_date) VALUES
 ('44444444-0000-0000-0019-000000000001', 'PrintExam', 'Exams to print', 'GetPrintExamInternal', 'AJAX', 'wfStatus=WFS05', false, 23, true, true, 'seed', now()),
 ('44444444-0000-0000-0019-000000000002', 'UploadScanExam', 'Exam scans to upload', 'GetUpluadScanExamInternal', 'AJAX', 'wfStatus=WFS06', false, 24, true, true, 'seed', now());
INSERT INTO t_mst_mapping_role_menu (id_maping_role_id, id_role, id_menu) VALUES
 ('55555555-1000-0000-0019-000000000001', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0019-000000000001'),
 ('55555555-1000-0000-0019-000000000002', '11111111-0000-0000-0000-000000000001', '44444444-0000-0000-0019-000000000002');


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
-- record id; page and query default to ApprovalAct and p_sn={1}&p_id_trx_license={2}. The aircraft registrations that
-- ISNUAAircraft and ISTUAAircraft store (WL48, WL49) go to ISNUAAircraft's approval page (ISTUAAircraft has none).
CREATE TEMP TABLE wf_def (sop text, ctl text, acts text, revise text, page text, query text);
INSERT INTO wf_def VALUES
    ('WL01', 'SPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL03', 'PPLApplicant', '01 02 03 04 05 06', 'Revise', NULL, NULL),
    ('WL07', 'PPLApplicant', '01 02 03 04 05 06', 'RenewalRevise', NULL, NULL),
    ('WL08', 'SPPLApplicant', '01 02 03 07 04 05 08 06', 'Revise', NULL, NULL),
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
    ('WL48', 'ISNUAAircraft', '01', NULL, NULL, 'p_sn={1}&p_id_trx_aircraft={2}'),
    ('WL49', 'ISNUAAircraft', '01', NULL, NULL, 'p_sn={1}&p_id_trx_aircraft={2}'),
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
-- ATPL's print step opens the ATPL printing page that issues the licence number, ATPLRenewal's RenewalApprovalAct04
-- (ATPLApplicant's ApprovalAct04 is its data verification page).
UPDATE t_mst_wf_activity SET form_url = replace(form_url, 'ATPLApplicant/ApprovalAct04', 'ATPLRenewal/RenewalApprovalAct04')
WHERE id_wf_activity = 'WL13-05';

INSERT INTO t_mst_mapping_sop_approval (id_mapping_sop_approval, id_sop_type, id_wf_activity, id_approval_group, is_active,
                                        created_by, created_date)
SELECT 'MSA-' || id_wf_activity, id_sop_type, wf_process_name, 'AG01', true, 'system', localtimestamp
FROM t_mst_wf_activity WHERE id_sop_type IN (SELECT sop FROM wf_def);

DROP TABLE wf_def;

-- ===== Section: reference data (lookups, parameters, licence categories/types, SOP types, locations, prices, sequences) =====
-- Every row of this section is written ON CONFLICT DO NOTHING: where another section already holds a row with the
-- same key (a lookup both need), that row stands.

-- Licence categories (lookup group "license category", t_mst_hl_license_category with the application each belongs
-- to: APP01 personnel, APP02 aircraft, APP03 organisation), licence types ("license type", t_mst_hl_license_type),
-- SOP types ("sop type", t_mst_hl_sop_type and t_mst_mapping_sop_category; lookup_abbr I initial, R renewal) and the
-- register form of each SOP type (t_mst_mapping_form, the controller and action HomeController.GotoSopRegisterForm
-- sends to). The hierarchy rows take the ids of what they place, e.g. t_mst_hl_sop_type WL03 places SOP type WL03.
-- A conversion type rating (CTR FAC, FEL, FOO) is an SOP type of the licence type it adds a rating to: its form
-- reads the applicant's licence of that type.
-- So are the AMEL exams (BCE, BCI, RLE): AMEL and its exam forms read the applicant's last exam of the AMEL type.
CREATE TEMP TABLE seed_category (id text, name text, app text);
INSERT INTO seed_category VALUES
    ('LCAT01', 'Personnel Licence', 'APP01'),
    ('LCAT02', 'Organisation Certificate', 'APP03'),
    ('LCAT03', 'Aircraft Certificate', 'APP02'),
    ('LCAT04', 'Design and Production Organisation Approval', 'APP03');

CREATE TEMP TABLE seed_type (id text, abbr text, name text, category text);
INSERT INTO seed_type VALUES
    ('LC01', 'SPL', 'Student Pilot Licence', 'LCAT01'),
    ('LC02', 'PPL', 'Private Pilot Licence', 'LCAT01'),
    ('LC03', 'SPPL', 'Sport Pilot Licence', 'LCAT01'),
    ('LC04', 'CPL', 'Commercial Pilot Licence', 'LCAT01'),
    ('LC05', 'IR', 'Instrument Rating', 'LCAT01'),
    ('LC06', 'ATPL', 'Airline Transport Pilot Licence', 'LCAT01'),
    ('LC07', 'FEL', 'Flight Engineer Licence', 'LCAT01'),
    ('LC08', 'FOOL', 'Flight Operations Officer Licence', 'LCAT01'),
    ('LC09', 'FAC', 'Flight Attendant Certificate', 'LCAT01'),
    ('LC10', 'AMEL', 'Aircraft Maintenance Engineer Licence', 'LCAT01'),
    ('LC11', 'CFI', 'Flight Instructor Rating', 'LCAT01'),
    ('LC12', 'EPL', 'English Proficiency Level', 'LCAT01'),
    ('LC13', 'LOA', 'Letter of Authorization', 'LCAT01'),
    ('LC14', 'TAC', 'Temporary Airman Certificate', 'LCAT01'),
    ('LC18', 'CCRP', 'Competency Check Rating Pilot', 'LCAT01'),
    ('LC19', 'WTI', 'Written Test Instrument', 'LCAT01'),
    ('LC20', 'CTRP', 'Conversion Type Rating Pilot', 'LCAT01'),
    ('LC24', 'RPTKA', 'Foreign Personnel Employment Plan', 'LCAT01'),
    ('LC25', 'VAL', 'Licence Validation', 'LCAT01'),
    ('LC26', 'AUTH', 'Authentication Letter', 'LCAT01'),
    ('OC01', 'AOC', 'Air Operator Certificate', 'LCAT02'),
    ('OC02', 'AMO', 'Approved Maintenance Organisation Certificate', 'LCAT02'),
    ('OC03', 'ATO', 'Approved Training Organisation Certificate', 'LCAT02'),
    ('OC04', 'DOA', 'Design Organisation Approval', 'LCAT04'),
    ('AC01', 'DO', 'Aircraft Deregistration', 'LCAT03'),
    ('AC02', 'PKPU', 'Aircraft Registration Certificate', 'LCAT03'),
    ('AC03', 'PPP', 'Aircraft Import Approval', 'LCAT03'),
    ('AC04', 'PPPPU', 'Aircraft Registration Mark Reservation', 'LCAT03'),
    ('AC05', 'PSNA', 'Aircraft Nationality Mark Certificate', 'LCAT03'),
    ('AC06', 'PSPPU', 'Certificate of Airworthiness', 'LCAT03');

CREATE TEMP TABLE seed_sop (id text, abbr text, name text, type text, controller text, action text);
INSERT INTO seed_sop VALUES
    ('WL01', 'I', 'SPL Initial', 'LC01', 'SPLApplicant', 'Register'),
    ('WL03', 'I', 'PPL Initial (Aircraft Category Rating)', 'LC02', 'PPLApplicant', 'Register'),
    ('WL07', 'R', 'PPL Renewal', 'LC02', 'PPLApplicant', 'Renewal'),
    ('WL08', 'I', 'SPPL Initial', 'LC03', 'SPPLApplicant', 'Register'),
    ('WL06', 'I', 'CPL Initial', 'LC04', 'CPLApplicant', 'Register'),
    ('WL09', 'R', 'CPL Renewal', 'LC04', 'CPLApplicant', 'Renewal'),
    ('WL10', 'I', 'Instrument Rating on PPL', 'LC05', 'IRPPLApplicant', 'Register'),
    ('WL11', 'C', 'Instrument Rating on CPL', 'LC05', 'IRCPLApplicant', 'Register'),
    ('WL13', 'I', 'ATPL Initial', 'LC06', 'ATPLApplicant', 'Register'),
    ('WL14', 'R', 'ATPL Renewal', 'LC06', 'ATPLRenewal', 'Renewal'),
    ('WL12', 'I', 'FEL Initial', 'LC07', 'FELApplicant', 'Register'),
    ('WL16', 'R', 'FEL Renewal', 'LC07', 'FELApplicant', 'Renewal'),
    ('WL18', 'I', 'FOOL Initial', 'LC08', 'FOOLApplicant', 'Register'),
    ('WL17', 'R', 'FOOL Renewal', 'LC08', 'FOOLApplicant', 'Renewal'),
    ('WL15', 'I', 'FAC Initial', 'LC09', 'FACApplicant', 'Register'),
    ('WL19', 'R', 'FAC Renewal', 'LC09', 'FACApplicant', 'Renewal'),
    ('WL35', 'I', 'AMEL Initial', 'LC10', 'AMELApplicant', 'Register'),
    ('WL38', 'R', 'AMEL Renewal', 'LC10', 'AMELApplicant', 'Renewal'),
    ('WL39', 'N', 'AMEL Renewal without Change', 'LC10', 'AMELApplicant', 'NewForm'),
    ('WL33', 'I', 'CFI Initial', 'LC11', 'CFIApplicant', 'Register'),
    ('WL34', 'R', 'CFI Renewal', 'LC11', 'CFIApplicant', 'Renewal'),
    ('WL20', 'I', 'English Proficiency Assessment', 'LC12', 'EPLApplicant', 'Register'),
    ('WL24', 'I', 'LOA Initial', 'LC13', 'LOAApplicant', 'Register'),
    ('WL25', 'R', 'LOA Renewal', 'LC13', 'LOAApplicant', 'Renewal'),
    ('WL23', 'I', 'TAC Initial', 'LC14', 'TACApplicant', 'Register'),
    ('WL21', 'R', 'TAC Renewal', 'LC14', 'TACApplicant', 'Renewal'),
    ('WL26', 'I', 'RLE Initial', 'LC10', 'RLEApplicant', 'Register'),
    ('WL27', 'I', 'BCE Initial', 'LC10', 'BCEApplicant', 'Register'),
    ('WL28', 'I', 'BCI Initial', 'LC10', 'BCIApplicant', 'Register'),
    ('WL29', 'I', 'CCRP Initial', 'LC18', 'CCRPApplicant', 'Register'),
    ('WL31', 'I', 'WTI Initial', 'LC19', 'WTIApplicant', 'Register'),
    ('WL30', 'I', 'CTRP Initial', 'LC20', 'CTRPApplicant', 'Register'),
    ('WL32', 'I', 'CTR FAC Initial', 'LC09', 'CTRFACApplicant', 'Register'),
    ('WL36', 'I', 'CTR FEL Initial', 'LC07', 'CTRFELApplicant', 'Register'),
    ('WL37', 'I', 'CTR FOO Initial', 'LC08', 'CTRFOOApplicant', 'Register'),
    ('WL40', 'I', 'RPTKA Application', 'LC24', 'RPTKAApplicant', 'Register'),
    ('WL41', 'R', 'RPTKA Approval', 'LC24', 'RPTKAApproval', 'Register'),
    ('WL42', 'I', 'Validation Initial', 'LC25', 'ValidasiApplicant', 'Register'),
    ('WL43', 'R', 'Validation Renewal', 'LC25', 'ValidasiApplicant', 'Renewal'),
    ('WL44', 'I', 'Authentication Letter', 'LC26', 'AuthenticationLetter', 'Register'),
    ('OL01', 'I', 'Air Operator Certification', 'OC01', 'PAOCOrganization', 'Register1'),
    ('OL02', 'I', 'Maintenance Organisation Certification', 'OC02', 'PAMCOrganization', 'Register1'),
    ('OL03', 'I', 'Training Organisation Certification', 'OC03', 'TrainingCenterOrganization', 'Register'),
    ('OL04', 'I', 'Design Organisation Approval', 'OC04', 'PSODPAOrganization', 'Register'),
    ('WL45', 'I', 'Aircraft Deregistration', 'AC01', 'DOAirCraft', 'Register'),
    ('WL05', 'I', 'Aircraft Registration', 'AC02', 'PKPUAircraft', 'Register'),
    ('WL04', 'I', 'Aircraft Import', 'AC03', 'PPPAircraft', 'Register'),
    ('WL46', 'I', 'Registration Mark Reservation', 'AC04', 'PPPPUAircraft', 'Register'),
    ('WL47', 'I', 'Nationality Mark Certificate', 'AC05', 'PSNAAircraft', 'Register'),
    ('WL02', 'I', 'Certificate of Airworthiness', 'AC06', 'PSPPUAircraft', 'Register'),
    ('WL48', 'I', 'New Aircraft Registration (ISNU)', 'AC02', 'ISNUAAircraft', 'Register'),
    ('WL49', 'I', 'Aircraft Registration (ISTU)', 'AC02', 'ISTUAAircraft', 'Register');

INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
SELECT id, 'license category', NULL, name, true, 'system', now() FROM seed_category
UNION ALL SELECT id, 'license type', abbr, name, true, 'system', now() FROM seed_type
UNION ALL SELECT id, 'sop type', abbr, name, true, 'system', now() FROM seed_sop
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_hl_license_category (id_hl_lic_category, id_license_category, id_application, is_active, created_by, created_date)
SELECT id, id, app, true, 'system', now() FROM seed_category ON CONFLICT DO NOTHING;
INSERT INTO t_mst_hl_license_type (id_hl_lic_type, id_hl_lic_category, id_license_type, is_active, created_by, created_date)
SELECT id, category, id, true, 'system', now() FROM seed_type ON CONFLICT DO NOTHING;
INSERT INTO t_mst_hl_sop_type (id_hl_sop_type, id_hl_lic_type, id_sop_type, is_active, created_by, created_date)
SELECT id, type, id, true, 'system', now() FROM seed_sop ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_sop_category (id_mapping_sop_category, id_sop_type, id_license_category, is_active, created_by, created_date)
SELECT s.id, s.id, t.category, true, 'system', now() FROM seed_sop s JOIN seed_type t ON t.id = s.type ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_form (id_form, id_hl_sop_type, form_activity_wf, form_name, form_title, form_controller,
                                form_action, is_active, created_by, created_date)
SELECT 'REG-' || id, id, NULL, action, name, controller, action, true, 'system', now() FROM seed_sop ON CONFLICT DO NOTHING;

-- Licence prices, one per SOP type (the checkout bills each application with the first active price of its SOP
-- type; id_sub_license is the state revenue code).
INSERT INTO t_mst_license_price (id_mst_lic_price, id_sop_type, id_sub_license, per_lic_price, is_active, description,
                                 lic_unit, created_by, created_date)
SELECT 'PRC-' || s.id, s.id, '425' || substr(s.id, 3), CASE t.category WHEN 'LCAT01' THEN 250000 ELSE 1000000 END, true,
       s.name, CASE t.category WHEN 'LCAT01' THEN 'per licence' ELSE 'per certificate' END, 'system', now()
FROM seed_sop s JOIN seed_type t ON t.id = s.type ON CONFLICT DO NOTHING;

-- Number sequences (the generators in functions.sql): one per licence type, TAC type, invoices and radio numbers,
-- and the yearly registration numbers of each application.
INSERT INTO t_mst_license_seq_number (id_mst_lic_seq_no, id_lic_type, lic_prefix_1, lic_prefix_2, lic_sequence_no,
                                      lic_suffix_1, lic_suffix_2, is_active, created_by, created_date)
SELECT 'SEQ-' || id, id, abbr, NULL, 0, NULL, NULL, true, 'system', now() FROM seed_type
UNION ALL VALUES ('SEQ-TAC01', 'TAC01', 'TAC', 'PPL', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-TAC02', 'TAC02', 'TAC', 'CPL', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-TAC03', 'TAC03', 'TAC', 'ATPL', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-TAC04', 'TAC04', 'TAC', 'FOO', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-TAC05', 'TAC05', 'TAC', 'FAC', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-TAC06', 'TAC06', 'TAC', 'FE', 0, NULL, NULL, true, 'system', now()),
    ('SEQ-INVOICE', 'INVOICE', 'INV', NULL, 0, NULL, NULL, true, 'system', now()),
    ('SEQ-RADIO', 'RADIO', NULL, NULL, 0, NULL, NULL, true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_license_seq_reg_number (id_mst_lic_seq_reg_no, id_reg_type, reg_prefix, reg_sequence_no, reg_year,
                                          is_active, created_by, created_date)
VALUES ('REG-APP01', 'APP01', 'REG-P', 0, extract(year FROM now()), true, 'system', now()),
       ('REG-APP02', 'APP02', 'REG-A', 0, extract(year FROM now()), true, 'system', now()),
       ('REG-APP03', 'APP03', 'REG-O', 0, extract(year FROM now()), true, 'system', now())
ON CONFLICT DO NOTHING;

-- The WTI SOP type goes with the pilot licences (sp_get_mapping_licensetypeandwti_by_licensetypeid).
INSERT INTO t_mst_mapping_licensetype_wti (id_mapping_licensetype_wti, id_license_type, id_sop_type, is_active, created_by, created_date)
VALUES ('WTI-LC02', 'LC02', 'WL31', true, 'system', now()), ('WTI-LC04', 'LC04', 'WL31', true, 'system', now()),
       ('WTI-LC06', 'LC06', 'WL31', true, 'system', now())
ON CONFLICT DO NOTHING;

-- Jobs, the licence types each job may apply for (t_mst_job_access) and the jobs of each organisation type.
-- JOB01/JOB06 fill the flight-crew technical form, JOB02/JOB07 the cabin-crew one (ApplicantController.Technical).
INSERT INTO t_mst_job (id_job, job_name, description, is_active, created_by, created_date) VALUES
    ('JOB01', 'Pilot', 'Flight crew', true, 'system', now()),
    ('JOB02', 'Flight Attendant', 'Cabin crew', true, 'system', now()),
    ('JOB03', 'Flight Operations Officer', 'Flight dispatch', true, 'system', now()),
    ('JOB04', 'Aircraft Maintenance Engineer', 'Maintenance', true, 'system', now()),
    ('JOB05', 'Flight Engineer', 'Flight crew', true, 'system', now()),
    ('JOB06', 'Flight Instructor', 'Flight crew', true, 'system', now()),
    ('JOB07', 'Cabin Crew Instructor', 'Cabin crew', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_job_access (id_access, id_job, id_hl_lic_type, is_active, created_by, created_date)
SELECT j.job || '-' || t, j.job, t, true, 'system', now()
FROM (VALUES ('JOB01', ARRAY['LC01', 'LC02', 'LC03', 'LC04', 'LC05', 'LC06', 'LC12', 'LC13', 'LC14', 'LC18', 'LC19', 'LC20', 'LC24', 'LC25', 'LC26']),
             ('JOB02', ARRAY['LC09', 'LC24']),
             ('JOB03', ARRAY['LC08', 'LC24']),
             ('JOB04', ARRAY['LC10', 'LC24']),
             ('JOB05', ARRAY['LC07', 'LC24']),
             ('JOB06', ARRAY['LC02', 'LC04', 'LC06', 'LC11', 'LC12', 'LC19']),
             ('JOB07', ARRAY['LC09'])) j(job, types), unnest(j.types) t
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_org_type_job (id_mapping_org_type_job, id_org_type, id_job, is_active, created_by, created_date)
SELECT o.org || '-' || j, o.org, j, true, 'system', now()
FROM (VALUES ('ORG01', ARRAY['JOB01', 'JOB02', 'JOB03', 'JOB04', 'JOB05', 'JOB06', 'JOB07']),
             ('ORG02', ARRAY['JOB04']),
             ('ORG03', ARRAY['JOB01', 'JOB02', 'JOB06', 'JOB07'])) o(org, jobs), unnest(o.jobs) j
ON CONFLICT DO NOTHING;

-- The least time back (or ahead) each skill date of a form may reach (MstMappingSkillLessTimeDAL): for the SOP types
-- of every controller that asks, the skills it asks for.
INSERT INTO t_mst_mapping_skill_less_time (id_mapping_skill_less_time, id_sop_type, id_skill_type, less_years,
                                           less_months, less_days, is_active, created_by, created_date)
SELECT s.id || '-' || k, s.id, k, 0, CASE k WHEN 'SKILL01' THEN -12 WHEN 'SKILL10' THEN -36 ELSE -6 END, 0, true,
       'system', now()
FROM seed_sop s
JOIN (VALUES ('ATPLApplicant', ARRAY['SKILL01']), ('ATPLRenewal', ARRAY['SKILL01', 'SKILL03', 'SKILL04']),
             ('CCRPApplicant', ARRAY['SKILL02', 'SKILL03']), ('CFIApplicant', ARRAY['SKILL01']),
             ('CPLApplicant', ARRAY['SKILL01', 'SKILL02', 'SKILL03', 'SKILL04']),
             ('CTRFACApplicant', ARRAY['SKILL01', 'SKILL05', 'SKILL06', 'SKILL07']),
             ('CTRFELApplicant', ARRAY['SKILL01', 'SKILL05', 'SKILL06', 'SKILL07']),
             ('CTRFOOApplicant', ARRAY['SKILL01', 'SKILL06', 'SKILL07', 'SKILL08']),
             ('CTRPApplicant', ARRAY['SKILL01', 'SKILL03', 'SKILL09']), ('EPLApplicant', ARRAY['SKILL10']),
             ('FACApplicant', ARRAY['SKILL01', 'SKILL05', 'SKILL06', 'SKILL07']),
             ('FELApplicant', ARRAY['SKILL01', 'SKILL05', 'SKILL06', 'SKILL07']),
             ('FOOLApplicant', ARRAY['SKILL01', 'SKILL05', 'SKILL06', 'SKILL07', 'SKILL08']),
             ('IRCPLApplicant', ARRAY['SKILL01', 'SKILL04']), ('IRPPLApplicant', ARRAY['SKILL01', 'SKILL04']),
             ('PPLApplicant', ARRAY['SKILL01', 'SKILL02', 'SKILL03', 'SKILL04']), ('SPLApplicant', ARRAY['SKILL01']),
             ('SPPLApplicant', ARRAY['SKILL01', 'SKILL02', 'SKILL03']), ('WTIApplicant', ARRAY['SKILL01'])) c(controller, skills)
  ON c.controller = s.controller, unnest(c.skills) k
ON CONFLICT DO NOTHING;

-- The medical classes the licence forms offer (t_mst_mapping_sop_medical_class): class 1 for the professional
-- licences, class 2 for the others.
INSERT INTO t_mst_mapping_sop_medical_class (id_mst_mapping_sop_medical_class, id_sop_type, id_medical_class,
                                             order_data, is_active, created_by, created_date)
SELECT s.id || '-' || m.id, s.id, m.id, m.ord, true, 'system', now()
FROM seed_sop s JOIN seed_type t ON t.id = s.type AND t.category = 'LCAT01',
     (VALUES ('MED01', 1), ('MED02', 2)) m(id, ord)
ON CONFLICT DO NOTHING;

-- The documents the personnel licence forms (pilot licences, the other licences, their exams and letters) ask the
-- applicant to upload.
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
VALUES ('UPL01', 'document category', NULL, 'Identity Card', true, 'system', now()),
       ('UPL02', 'document category', NULL, 'Medical Certificate', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_sop_document (id_mapping_sop_document, id_sop_type, id_doc_category, doc_order, is_mandatory,
                                        custom_filter, is_active, created_by, created_date)
SELECT s.id || '-' || d.id, s.id, d.id, d.ord, true, NULL, true, 'system', now()
FROM seed_sop s, (VALUES ('UPL01', 1), ('UPL02', 2)) d(id, ord)
WHERE s.controller IN ('PPLApplicant', 'SPLApplicant', 'SPPLApplicant', 'CPLApplicant', 'ATPLApplicant', 'ATPLRenewal',
                       'IRPPLApplicant', 'IRCPLApplicant', 'FELApplicant', 'FACApplicant', 'FOOLApplicant', 'CTRFACApplicant',
                       'CTRFELApplicant', 'CTRFOOApplicant', 'CTRPApplicant', 'CCRPApplicant', 'CFIApplicant', 'EPLApplicant',
                       'RLEApplicant', 'BCEApplicant', 'BCIApplicant', 'TACApplicant', 'LOAApplicant', 'ValidasiApplicant',
                       'WTIApplicant', 'AMELApplicant', 'AuthenticationLetter', 'RPTKAApplicant', 'RPTKAApproval')
ON CONFLICT DO NOTHING;

-- The documents the code names by id: the RPTKA approval letter and the WTI result.
INSERT INTO t_mst_mapping_sop_document (id_mapping_sop_document, id_sop_type, id_doc_category, doc_order, is_mandatory,
                                        custom_filter, is_active, created_by, created_date)
VALUES ('WL40-UPL87', 'WL40', 'UPL87', 1, false, NULL, true, 'system', now()),
       ('WL41-UPL87', 'WL41', 'UPL87', 1, false, NULL, true, 'system', now()),
       ('WL31-UPL129', 'WL31', 'UPL129', 1, false, NULL, true, 'system', now())
ON CONFLICT DO NOTHING;
-- The basic certificates of the AMEL exams (ids PELDAREN.Helpers.ExamCertificateType; the BCE form preselects the one
-- whose abbreviation is its SOP type) and the certificates each exam SOP type asks for.
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
VALUES ('EBC01', 'basic certificate', 'WL27', 'Basic Knowledge', true, 'system', now()),
       ('EBC02', 'basic certificate', 'WL26', 'Aircraft Type', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_basic_sertificate (id_mapping_basic_sertificate, id_sop_type, id_basic_sertificate, doc_order,
                                             is_active, created_by, created_date)
VALUES ('WL27-EBC01', 'WL27', 'EBC01', 1, true, 'system', now()), ('WL27-EBC02', 'WL27', 'EBC02', 2, true, 'system', now()),
       ('WL28-EBC01', 'WL28', 'EBC01', 1, true, 'system', now()), ('WL28-EBC02', 'WL28', 'EBC02', 2, true, 'system', now()),
       ('WL26-EBC02', 'WL26', 'EBC02', 1, true, 'system', now())
ON CONFLICT DO NOTHING;
-- The written test (WTI) is the CPL's, and a CPL applicant holds a PPL (t_mst_mapping_req_license_type); its subjects.
INSERT INTO t_mst_mapping_req_license_type (id_mapping_req_license_type, id_license_category, id_license_type, id_sop_type,
                                            id_req_license_type, is_active, created_by, created_date)
VALUES ('REQ-WL31', 'LCAT01', 'LC19', 'WL31', 'LC04', true, 'system', now()),
       ('REQ-LC04', 'LCAT01', 'LC04', NULL, 'LC02', true, 'system', now())
ON CONFLICT DO NOTHING;
-- A pilot's letter of authorization (LOA Initial, LOAApplicantController.Register) is issued on the pilot licence held.
INSERT INTO t_mst_mapping_req_license_type (id_mapping_req_license_type, id_license_category, id_license_type, id_sop_type,
                                            id_req_license_type, is_active, created_by, created_date)
VALUES ('REQ-WL24-LC02', 'LCAT01', 'LC13', 'WL24', 'LC02', true, 'system', now()),
       ('REQ-WL24-LC04', 'LCAT01', 'LC13', 'WL24', 'LC04', true, 'system', now()),
       ('REQ-WL24-LC06', 'LCAT01', 'LC13', 'WL24', 'LC06', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
VALUES ('SUBJ01', 'written exam subject', NULL, 'Air Law', true, 'system', now()),
       ('SUBJ02', 'written exam subject', NULL, 'Meteorology', true, 'system', now()),
       ('SUBJ03', 'written exam subject', NULL, 'Air Navigation', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_sop_subject (id_mapping_sop_subject, id_sop_type, id_subject, order_data, is_active, created_by,
                                       created_date)
VALUES ('WL31-SUBJ01', 'WL31', 'SUBJ01', 1, true, 'system', now()), ('WL31-SUBJ02', 'WL31', 'SUBJ02', 2, true, 'system', now()),
       ('WL31-SUBJ03', 'WL31', 'SUBJ03', 3, true, 'system', now())
ON CONFLICT DO NOTHING;

-- The documents of the organisation and aircraft forms. For the air operator certificate (OL01) custom_filter names
-- the group a page asks for: UPDOC01, UPDOC02, UPDOC03 and UPDOC0401 the applicant's uploads of phases 1 to 4;
-- JOBAID01, APPLET02, JOBAID03 and UPDOC0402..UPDOC0404 the files the staff attach on the approval pages. The aircraft
-- forms ask by SOP type alone (PKPU WL05, PPP WL04, PSPPU WL02, ISNUA WL48, ISTUA WL49).
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
SELECT v.id, 'document category', NULL, v.val, true, 'system', now() FROM (VALUES
    ('ODOC01', 'Pre-application Statement of Intent'), ('ODOC02', 'Company Profile'),
    ('ODOC03', 'Operations Manual'), ('ODOC04', 'Maintenance Control Manual'), ('ODOC05', 'Compliance Statement'),
    ('ODOC06', 'Demonstration Flight Plan'), ('ODOC07', 'Operations Specifications'), ('ODOC08', 'Inspection Report'),
    ('ODOC09', 'Corrective Action Plan'), ('ODOC10', 'Pre-application Meeting Job Aid'),
    ('ODOC11', 'Formal Application Acceptance Letter'), ('ODOC12', 'Document Evaluation Job Aid'),
    ('ADOC01', 'Certificate of Ownership'), ('ADOC02', 'Bill of Sale'), ('ADOC03', 'Import Permit Application'),
    ('ADOC04', 'Airworthiness Inspection Report')
) v(id, val)
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_sop_document (id_mapping_sop_document, id_sop_type, id_doc_category, doc_order, is_mandatory,
                                        custom_filter, is_active, created_by, created_date)
SELECT v.sop || '-' || v.doc, v.sop, v.doc, v.ord, true, v.grp, true, 'system', now() FROM (VALUES
    ('OL01', 'ODOC01', 1, 'UPDOC01'), ('OL01', 'ODOC02', 2, 'UPDOC01'), ('OL01', 'ODOC03', 1, 'UPDOC02'),
    ('OL01', 'ODOC04', 2, 'UPDOC02'), ('OL01', 'ODOC05', 1, 'UPDOC03'), ('OL01', 'ODOC06', 1, 'UPDOC0401'),
    ('OL01', 'ODOC07', 1, 'UPDOC0402'), ('OL01', 'ODOC08', 1, 'UPDOC0403'), ('OL01', 'ODOC09', 1, 'UPDOC0404'),
    ('OL01', 'ODOC10', 1, 'JOBAID01'), ('OL01', 'ODOC11', 1, 'APPLET02'), ('OL01', 'ODOC12', 1, 'JOBAID03'),
    ('WL05', 'ADOC01', 1, NULL), ('WL05', 'ADOC02', 2, NULL), ('WL04', 'ADOC03', 1, NULL), ('WL02', 'ADOC04', 1, NULL),
    ('WL48', 'ADOC01', 1, NULL), ('WL48', 'ADOC02', 2, NULL), ('WL49', 'ADOC01', 1, NULL), ('WL49', 'ADOC02', 2, NULL)
) v(sop, doc, ord, grp)
ON CONFLICT DO NOTHING;

-- Lookup groups the code names (t_mst_lookup.lookup_group, spelled as the code spells them).
INSERT INTO t_mst_lookup (id_lookup, lookup_group, lookup_abbr, lookup_value, is_active, created_by, created_date)
SELECT v.id, v.grp, v.abbr, v.val, true, 'system', now() FROM (VALUES
    ('APP01', 'application', NULL, 'Personnel Licensing'),
    ('APP02', 'application', NULL, 'Aircraft Certification'),
    ('APP03', 'application', NULL, 'Organisation Certification'),
    ('ORG01', 'organization type', NULL, 'Air Operator'),
    ('ORG02', 'organization type', NULL, 'Maintenance Organisation'),
    ('ORG03', 'organization type', NULL, 'Training Organisation'),
    ('ORG04', 'organization type', NULL, 'Civil Aviation Authority'),
    ('GEN01', 'gender', 'M', 'Male'),
    ('GEN02', 'gender', 'F', 'Female'),
    ('IDT01', 'identity type', NULL, 'National Identity Card'),
    ('IDT02', 'identity type', NULL, 'Passport'),
    ('HAIR01', 'hair color', NULL, 'Black'),
    ('HAIR02', 'hair color', NULL, 'Brown'),
    ('HAIR03', 'hair color', NULL, 'Blond'),
    ('EYE01', 'eye color', NULL, 'Black'),
    ('EYE02', 'eye color', NULL, 'Brown'),
    ('EYE03', 'eye color', NULL, 'Blue'),
    ('MNT01', 'menu type', NULL, 'Menu'),
    ('MNT02', 'menu type', NULL, 'Sub Menu'),
    ('YN01', 'YesNoQuestion', 'Y', 'Yes'),
    ('YN02', 'YesNoQuestion', 'N', 'No'),
    ('AST01', 'air_sim type', NULL, 'Aircraft'),
    ('AST02', 'air_sim type', NULL, 'Simulator'),
    -- English proficiency levels: the EPL form posts the level's id as its number (t_trx_lic_epc.level).
    ('1', 'lavel', NULL, '1'),
    ('2', 'lavel', NULL, '2'),
    ('3', 'lavel', NULL, '3'),
    ('4', 'lavel', NULL, '4'),
    ('5', 'lavel', NULL, '5'),
    ('6', 'lavel', NULL, '6'),
    ('PPIC01', 'Position / PIC', NULL, 'Pilot in Command'),
    ('PPIC02', 'Position / PIC', NULL, 'Second in Command'),
    ('POS01', 'position', NULL, 'Captain'),
    ('POS02', 'position', NULL, 'First Officer'),
    ('POS03', 'position', NULL, 'Flight Engineer'),
    ('PM01', 'position management', NULL, 'Accountable Manager'),
    ('PM02', 'position management', NULL, 'Director of Operations'),
    ('PM03', 'position management', NULL, 'Director of Maintenance'),
    ('PM04', 'position management', NULL, 'Quality Manager'),
    ('CTP01', 'Certification Team Designated Position', NULL, 'Certification Project Manager'),
    ('CTP02', 'Certification Team Designated Position', NULL, 'Certification team member'),
    ('ALT01', 'airlines type', NULL, 'Scheduled Passenger'),
    ('ALT02', 'airlines type', NULL, 'Non-scheduled Passenger'),
    ('ALT03', 'airlines type', NULL, 'Cargo'),
    ('OPT01', 'operation type', NULL, 'Commercial Air Transport'),
    ('OPT02', 'operation type', NULL, 'General Aviation'),
    ('FOP01', 'facility operation', NULL, 'Line Maintenance'),
    ('FOP02', 'facility operation', NULL, 'Base Maintenance'),
    ('MF01', 'maintenance facility', NULL, 'Hangar'),
    ('MF02', 'maintenance facility', NULL, 'Workshop'),
    ('LOI01', 'letter intent', NULL, 'Letter of Intent'),
    ('LOI02', 'letter intent', NULL, 'Pre-application Statement of Intent'),
    ('APPLET01', 'application letter', NULL, 'Formal Application Letter'),
    ('APPLET02', 'application letter', NULL, 'Application Letter Report'),
    ('PA01', 'product aircraft', NULL, 'Aeroplane'),
    ('PA02', 'product aircraft', NULL, 'Helicopter'),
    ('PA03', 'product aircraft', NULL, 'Engine'),
    ('PA04', 'product aircraft', NULL, 'Propeller'),
    ('LTE01', 'license type exam', 'LC02', 'PPL Written Exam'),
    ('LTE02', 'license type exam', 'LC04', 'CPL Written Exam'),
    ('LTE03', 'license type exam', 'LC06', 'ATPL Written Exam'),
    ('UDOC01', 'user document', NULL, 'Identity Card'),
    ('UDOC02', 'user document', NULL, 'Letter of Assignment'),
    ('TRS01', 'TAC Field Reissuance Sequal', NULL, 'Original Issuance'),
    ('TRS02', 'TAC Field Reissuance Sequal', NULL, 'Reissuance'),
    ('TVD01', 'TAC Valid For Days', NULL, '30'),
    ('TVD02', 'TAC Valid For Days', NULL, '60'),
    ('TVD03', 'TAC Valid For Days', NULL, '90'),
    ('TAC01', 'license type tac', 'LC02', 'TAC on Private Pilot Licence'),
    ('TAC02', 'license type tac', 'LC04', 'TAC on Commercial Pilot Licence'),
    ('TAC03', 'license type tac', 'LC06', 'TAC on Airline Transport Pilot Licence'),
    ('TAC04', 'license type tac', 'LC08', 'TAC on Flight Operations Officer Licence'),
    ('TAC05', 'license type tac', 'LC09', 'TAC on Flight Attendant Certificate'),
    ('TAC06', 'license type tac', 'LC07', 'TAC on Flight Engineer Licence'),
    ('JOBAID01', 'Job Aid Phase 4', NULL, 'Operations Manual Review'),
    ('JOBAID02', 'Job Aid Phase 4', NULL, 'Maintenance Programme Review'),
    ('JOBAID03', 'Job Aid Phase 4', NULL, 'Training Programme Review'),
    ('JOBAID04', 'Job Aid Phase 5', NULL, 'Demonstration Flight'),
    ('JOBAID05', 'Job Aid Phase 5', NULL, 'Base Inspection'),
    ('UPDOC01', 'organization document', NULL, 'Pre-application Documents'),
    ('UPDOC02', 'organization document', NULL, 'Formal Application Documents'),
    ('UPDOC03', 'organization document', NULL, 'Document Evaluation'),
    ('UPDOC0401', 'organization document', NULL, 'Demonstration and Inspection Documents'),
    ('UPDOC0402', 'organization document', NULL, 'Operations Specifications'),
    ('UPDOC0403', 'organization document', NULL, 'Inspection Report'),
    ('UPDOC0404', 'organization document', NULL, 'Corrective Action Plan'),
    ('UPL87', 'document category', NULL, 'RPTKA Approval Letter'),
    ('UPL129', 'document category', NULL, 'Written Test Instrument Result'),
    ('STATUS05', 'application status', NULL, 'Revised'),
    ('STATUS12', 'application status', NULL, 'Approved after Revision'),
    ('ACR01', 'aircraft class rating', NULL, 'Single-Engine Land'),
    ('ACR02', 'aircraft class rating', NULL, 'Multi-Engine Land'),
    ('ACR13', 'aircraft class rating', NULL, 'Multi-Engine Turbojet'),
    ('CAT01', 'category aircraft', NULL, 'Aeroplane'),
    ('CAT02', 'category aircraft', NULL, 'Helicopter'),
    ('VAL01', 'validation type', NULL, 'Validation'),
    ('VAL02', 'validation type', NULL, 'Conversion'),
    ('MED01', 'medical class', NULL, 'Class 1'),
    ('MED02', 'medical class', NULL, 'Class 2'),
    ('SKILL01', 'skill type', NULL, 'Medical Certificate'),
    ('SKILL02', 'skill type', NULL, 'Proficiency Check'),
    ('SKILL03', 'skill type', NULL, 'Instrument Rating Check'),
    ('SKILL04', 'skill type', NULL, 'Type Rating'),
    ('SKILL05', 'skill type', NULL, 'Crew Resource Management'),
    ('SKILL06', 'skill type', NULL, 'Dangerous Goods'),
    ('SKILL07', 'skill type', NULL, 'Aviation Security'),
    ('SKILL08', 'skill type', NULL, 'Emergency Training'),
    ('SKILL09', 'skill type', NULL, 'Competency Check'),
    ('SKILL10', 'skill type', NULL, 'English Proficiency'),
    ('RNK01', 'SC_RANK', NULL, 'Junior Inspector'),
    ('RNK02', 'SC_RANK', NULL, 'Senior Inspector'),
    ('SCP01', 'SC_POSITION', NULL, 'Inspector'),
    ('SCP02', 'SC_POSITION', NULL, 'Head of Section'),
    ('EDU01', 'SC_EDUCATION', NULL, 'Diploma'),
    ('EDU02', 'SC_EDUCATION', NULL, 'Bachelor'),
    ('EDU03', 'SC_EDUCATION', NULL, 'Master'),
    ('SCG01', 'SC_GENDER', NULL, 'Male'),
    ('SCG02', 'SC_GENDER', NULL, 'Female')
) v(id, grp, abbr, val)
ON CONFLICT DO NOTHING;

-- Parameters the code reads (t_mst_parameter). Mail goes to the pickup folder Web.config names, so no SSL.
INSERT INTO t_mst_parameter (id_parameter, param_value, param_description, is_active, created_by, created_date) VALUES
    ('SMTP_SERVER', '127.0.0.1', 'Mail server (mail is written to the pickup folder of Web.config)', true, 'system', now()),
    ('SMTP_PORT', '25', 'Mail server port', true, 'system', now()),
    ('SMTP_IS_SSL_ENABLED', 'false', 'Whether mail goes over SSL', true, 'system', now()),
    ('SMTP_CREDENTIAL_USER_ACCOUNT', 'noreply@peldaren.local', 'Mail account (and sender of queued mail)', true, 'system', now()),
    ('SMTP_CREDENTIAL_USER_PASSWORD', '', 'Mail account password', true, 'system', now()),
    ('MAX_FILE_UPLOAD_SIZE', '2', 'Largest document upload, in megabytes', true, 'system', now()),
    ('PAYMENT_REQUEST', '/Home/Billing', 'Where the checkout sends a payment request', true, 'system', now()),
    ('INVOICE_EXPIRED_DAYS', '7', 'Days an unpaid invoice stays open (sp_expired_invoice)', true, 'system', now())
ON CONFLICT DO NOTHING;

-- The mail sp_expired_license_by_email queues.
INSERT INTO t_mst_email_template (code, mail_subject_template, mail_body_template, description, is_active, created_by, created_date)
VALUES ('LICENSE_EXPIRED', 'License {license_no} has expired',
        '<p>Dear {fullname},</p><p>your license {license_no} has expired. Please apply for its renewal.</p>',
        'Sent once when a license expires', true, 'system', now())
ON CONFLICT DO NOTHING;

-- Countries, and a few states, districts, sub-districts and villages for the address cascades.
INSERT INTO t_mst_loc_country (id_country, country_name, country_code, is_active, created_by, created_date) VALUES
    ('ID', 'Indonesia', 'IDN', true, 'system', now()), ('SG', 'Singapore', 'SGP', true, 'system', now()),
    ('MY', 'Malaysia', 'MYS', true, 'system', now()), ('AU', 'Australia', 'AUS', true, 'system', now()),
    ('US', 'United States', 'USA', true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_loc_state (id_state, id_country, state_name, state_code, is_active, gov_state_code, created_by, created_date) VALUES
    ('31', 'ID', 'DKI Jakarta', 'JK', true, 31, 'system', now()), ('32', 'ID', 'Jawa Barat', 'JB', true, 32, 'system', now()),
    ('51', 'ID', 'Bali', 'BA', true, 51, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_loc_district (id_district, id_state, district_name, district_code, is_active, gov_district_code,
                                gov_state_code, created_by, created_date) VALUES
    ('3171', '31', 'Jakarta Pusat', '3171', true, 3171, 31, 'system', now()),
    ('3172', '31', 'Jakarta Utara', '3172', true, 3172, 31, 'system', now()),
    ('3273', '32', 'Kota Bandung', '3273', true, 3273, 32, 'system', now()),
    ('5171', '51', 'Kota Denpasar', '5171', true, 5171, 51, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_loc_subdistrict (id_subdist, id_district, subdist_name, subdist_code, is_active, gov_subdist_code,
                                   gov_district_code, created_by, created_date) VALUES
    ('317101', '3171', 'Gambir', '317101', true, 317101, 3171, 'system', now()),
    ('317102', '3171', 'Sawah Besar', '317102', true, 317102, 3171, 'system', now()),
    ('317201', '3172', 'Penjaringan', '317201', true, 317201, 3172, 'system', now()),
    ('327301', '3273', 'Coblong', '327301', true, 327301, 3273, 'system', now()),
    ('517101', '5171', 'Denpasar Selatan', '517101', true, 517101, 5171, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_loc_village (id_village, id_subdist, village_name, village_code, postal_code, is_active,
                               gov_village_code, gov_subdist_code, created_by, created_date) VALUES
    ('3171011001', '317101', 'Gambir', '3171011001', '10110', true, 3171011001, 317101, 'system', now()),
    ('3171011002', '317101', 'Cideng', '3171011002', '10150', true, 3171011002, 317101, 'system', now()),
    ('3171021001', '317102', 'Pasar Baru', '3171021001', '10710', true, 3171021001, 317102, 'system', now()),
    ('3172011001', '317201', 'Penjaringan', '3172011001', '14440', true, 3172011001, 317201, 'system', now()),
    ('3273011001', '327301', 'Dago', '3273011001', '40135', true, 3273011001, 327301, 'system', now()),
    ('5171011001', '517101', 'Sanur', '5171011001', '80227', true, 5171011001, 517101, 'system', now())
ON CONFLICT DO NOTHING;

-- Aircraft types the type-rating lists offer, by aircraft class rating (ACR13 is the class AJAXController asks for).
INSERT INTO t_mst_aircraft_type (id_mst_aircraft_type, aircraft_type, icao_code, description, is_active, created_by,
                                 creation_date, aircraft_category, group_category) VALUES
    ('ACT-B737', 'Boeing 737-800', 'B738', 'Narrow-body jet', 1, 'system', now(), 'Aeroplane', 'ACR13'),
    ('ACT-A320', 'Airbus A320', 'A320', 'Narrow-body jet', 1, 'system', now(), 'Aeroplane', 'ACR13'),
    ('ACT-C172', 'Cessna 172', 'C172', 'Single-engine piston', 1, 'system', now(), 'Aeroplane', 'ACR01')
ON CONFLICT DO NOTHING;

-- Who the aircraft approval page (ISNUAAircraft.ApprovalAct01) disposes an aircraft registration (WL05, WL48, WL49)
-- to: the licensing group, whose members the page offers.
INSERT INTO t_mst_mapping_aircraft_approval (id_mst_mapping_aircraft_approval, id_sop_type_aircarft, id_approval_group,
                                             disposition, is_active, created_by, created_date)
VALUES ('a1a1a1a1-0000-0000-0000-000000000005', 'WL05', 'AG01', 1, true, 'system', now()),
       ('a1a1a1a1-0000-0000-0000-000000000048', 'WL48', 'AG01', 1, true, 'system', now()),
       ('a1a1a1a1-0000-0000-0000-000000000049', 'WL49', 'AG01', 1, true, 'system', now())
ON CONFLICT DO NOTHING;
INSERT INTO t_mst_mapping_aircraft_approval_dtl (id_mst_map_aircraft_app_dtl, id_mst_mapping_aircraft_approval,
                                                 id_approval_group, is_approved, is_active, created_by, created_date)
VALUES ('a1a1a1a1-0000-0000-0001-000000000005', 'a1a1a1a1-0000-0000-0000-000000000005', 'AG01', true, true, 'system', now()),
       ('a1a1a1a1-0000-0000-0001-000000000048', 'a1a1a1a1-0000-0000-0000-000000000048', 'AG01', true, true, 'system', now()),
       ('a1a1a1a1-0000-0000-0001-000000000049', 'a1a1a1a1-0000-0000-0000-000000000049', 'AG01', true, true, 'system', now())
ON CONFLICT DO NOTHING;

-- The applicant role's menu entries that open the ISNUA and ISTUA registration forms with their SOP type.
INSERT INTO t_mst_menu (id_menu, menu_name, menu_title, menu_action, menu_controller, menu_params, is_notification, menu_order, is_sa, is_active, created_by, created_date) VALUES
 ('44444444-0000-0000-0000-000000000048', 'ISNUAApply', 'Register a new aircraft (ISNU)', 'Register', 'ISNUAAircraft', 'id_sop_type=WL48', false, 23, false, true, 'seed', now()),
 ('44444444-0000-0000-0000-000000000049', 'ISTUAApply', 'Register an aircraft (ISTU)', 'Register', 'ISTUAAircraft', 'id_sop_type=WL49', false, 24, false, true, 'seed', now());
INSERT INTO t_mst_mapping_role_menu (id_maping_role_id, id_role, id_menu) VALUES
 ('55555555-2000-0000-0000-000000000048', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000048'),
 ('55555555-2000-0000-0000-000000000049', '11111111-0000-0000-0000-000000000002', '44444444-0000-0000-0000-000000000049');

-- Aircraft manufacturers the aircraft forms offer.
INSERT INTO t_mst_manufacturer (id_manufacturer, id_nationality, manufacturer_code, manufacturer_name, creation_date, is_active)
VALUES ('MFR01', 'US', 'BOEING', 'The Boeing Company', now(), 1),
       ('MFR02', 'ID', 'PTDI', 'PT Dirgantara Indonesia', now(), 1)
ON CONFLICT DO NOTHING;
DROP TABLE seed_category, seed_type, seed_sop;
