#!/bin/bash
# Builds everything and runs the tests against a fresh PostgreSQL database (peldaren_test).
set -e
source "$(dirname "$0")/build/env.sh"
pg_start
# One test run at a time per machine: they share the database peldaren_test.
exec 9>/tmp/peldaren-test.lock; flock 9
db_create peldaren_test fresh
dotnet test "$ROOT/tests/PELDAREN.Tests/PELDAREN.Tests.csproj" -nologo "$@"
