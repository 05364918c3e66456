#!/usr/bin/env bash
# Creates the database and its user on this machine's MariaDB and loads db/schema.sql.
set -euo pipefail
cd "$(dirname "$0")"
mariadb -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS autoweighing CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'aws'@'localhost' IDENTIFIED BY 'aws';
CREATE USER IF NOT EXISTS 'aws'@'127.0.0.1' IDENTIFIED BY 'aws';
GRANT ALL ON autoweighing.* TO 'aws'@'localhost';
GRANT ALL ON autoweighing.* TO 'aws'@'127.0.0.1';
SQL
mariadb -u root autoweighing < schema.sql
