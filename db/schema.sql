-- AutoWeighingSystem: the plainest tables the B_* methods need, and the seed rows a job needs to begin.
SET NAMES utf8mb4;

CREATE TABLE IF NOT EXISTS MultiLanguage (
  FormName varchar(100) NOT NULL,
  ControlName varchar(100) NOT NULL,
  Language varchar(10) NOT NULL,
  ControlText varchar(500) NOT NULL,
  PRIMARY KEY (FormName, ControlName, Language)
) DEFAULT CHARSET=utf8mb4;
