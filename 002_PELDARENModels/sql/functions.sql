-- One PostgreSQL function per stored procedure that DbEntities imports (ModelDB.ssdl). The EF provider calls them as
-- SELECT * FROM "public"."<name>"(@p1, @p2, ...) with the arguments in the order of the SSDL parameters; a function
-- with a *_Result class returns a table whose columns are named and typed as that class's properties.
-- Each part has its own section; keep new functions inside your section.

-- ===== Section: workflow functions (sp_wf_*) =====

-- ===== Section: other procedures =====
