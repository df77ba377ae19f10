#!/bin/sh
# Installs Mono and PostgreSQL where they are missing, starts PostgreSQL, creates the database with the
# schema loaded afresh, and builds. Run as root (it installs with apt-get and administers PostgreSQL).
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete postgresql
fi
service postgresql start
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\""
su postgres -c "psql -tA -c \"SELECT 1 FROM pg_database WHERE datname = 'welririx'\"" | grep -q 1 || su postgres -c "createdb welririx"
PGPASSWORD=postgres psql -q -h localhost -U postgres -d welririx -v ON_ERROR_STOP=1 \
    -c "SET client_min_messages = warning" -f src/WinterAverage.sql -f stubs/Welririx/Welririx.sql
dotnet build -nologo -v q example/Example.csproj
