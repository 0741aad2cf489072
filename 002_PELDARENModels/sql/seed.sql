-- Reference data of the licensing database (loaded after schema.sql and functions.sql into a fresh database).
-- Each part has its own section; keep new rows inside your section.

-- ===== Section: users, roles, organisations and menus (sign-in) =====

-- ===== Section: workflow definitions (activities, approval groups, SOP mappings) =====

-- ===== Section: reference data (lookups, parameters, licence categories/types, SOP types, locations, prices, sequences) =====
