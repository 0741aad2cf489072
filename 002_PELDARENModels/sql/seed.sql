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

-- Approval groups of the seeded users. SA (the super-administrator's; his Session appCode) acts on every workflow step;
-- APL holds the applicants, for the steps that are theirs (revise, view). The workflow section maps activities to
-- groups (t_mst_mapping_sop_approval), which is what CustomAuthorize(Roles = "ACTnn") checks for users without is_sa.
INSERT INTO t_mst_approval_group (id_approval_group, group_code, group_name, is_active, created_by, created_date) VALUES
 ('AG-SA', 'SA', 'Super Administrator', true, 'seed', now()),
 ('AG-APL', 'APL', 'Applicants', true, 'seed', now());

INSERT INTO t_mst_approval_group_member (id_member, id_approval_group, id_user, is_active, created_by, created_date) VALUES
 ('AGM-SA-ADMIN', 'AG-SA', '33333333-0000-0000-0000-000000000001', true, 'seed', now()),
 ('AGM-APL-APPLICANT', 'AG-APL', '33333333-0000-0000-0000-000000000002', true, 'seed', now()),
 ('AGM-APL-NEW', 'AG-APL', '33333333-0000-0000-0000-000000000003', true, 'seed', now());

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

-- ===== Section: reference data (lookups, parameters, licence categories/types, SOP types, locations, prices, sequences) =====
