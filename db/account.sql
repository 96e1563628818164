-- Account database: firms and their links to users and databases, system parameters. Run on every
-- start (then each part's db/account-*.sql); adds what is missing.
CREATE TABLE IF NOT EXISTS HB_Firm (
  FirmCode varchar(20) NOT NULL PRIMARY KEY,
  FirmName varchar(100) NOT NULL,
  IsSealed char(1) NOT NULL DEFAULT '0'
);

-- The firms a user may operate; IsDefault '1' marks the user's current firm.
CREATE TABLE IF NOT EXISTS HB_UserFirm (
  UserCode varchar(20) NOT NULL,
  FirmCode varchar(20) NOT NULL,
  IsDefault char(1) NOT NULL DEFAULT '0',
  PRIMARY KEY (UserCode, FirmCode)
);

-- A firm's databases; Status 'O' in use (an operating database: a consolidation firm), 'F' stopped.
CREATE TABLE IF NOT EXISTS HB_FirmDB (
  FirmCode varchar(20) NOT NULL,
  DbRegisterCode varchar(50) NOT NULL,
  Status char(1) NOT NULL DEFAULT 'O',
  PRIMARY KEY (FirmCode, DbRegisterCode)
);

INSERT IGNORE INTO HB_Firm (FirmCode, FirmName) VALUES ('001', '示例集团');
INSERT IGNORE INTO HB_FirmDB (FirmCode, DbRegisterCode, Status) VALUES ('001', 'HBBB_001', 'O');
INSERT IGNORE INTO HB_UserFirm (UserCode, FirmCode, IsDefault) VALUES ('demo', '001', '1');
INSERT IGNORE INTO HB_Firm (FirmCode, FirmName) VALUES ('002', '示例分析账套');
-- Three reporting firms beside 001, each an operating firm as 001 is.
INSERT IGNORE INTO HB_Firm (FirmCode, FirmName) VALUES ('101', '示例子公司一'), ('102', '示例子公司二'), ('103', '示例子公司三');
INSERT IGNORE INTO HB_FirmDB (FirmCode, DbRegisterCode, Status) VALUES ('101', 'HBBB_001', 'O'), ('102', 'HBBB_001', 'O'), ('103', 'HBBB_001', 'O');
INSERT IGNORE INTO HB_UserFirm (UserCode, FirmCode, IsDefault) VALUES ('demo', '101', '0'), ('demo', '102', '0'), ('demo', '103', '0');

-- System parameters of the account.
CREATE TABLE IF NOT EXISTS HB_SysPara (
  ParaName varchar(50) NOT NULL PRIMARY KEY,
  ParaValue varchar(255) NOT NULL
);
INSERT IGNORE INTO HB_SysPara (ParaName, ParaValue) VALUES ('LineNumPerPage', '20');

