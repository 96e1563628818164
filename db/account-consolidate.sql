-- Consolidation setup of the account database: consolidation schemes (sorts), their instances and member
-- firms, the users' work parameters, consolidation items and first-period consolidated data. Run on every
-- start; adds what is missing.

-- A consolidation scheme ("合并分类") of a firm for one sample.
--   ID                 the scheme's number (other tables name it SortID)
--   FirmCode           the firm that defined it; SampleID the sample (HB_SampleAttrib); the sample's name and
--                      period type are read from HB_SampleAttrib
--   SortName           unique within the firm and sample; Creater, CreateTime (as the page shows it), Memo
--   HasReportFirstData 1 when first-period consolidated data has been entered (HB_ConsolidateFirstData)
--   SortStamp          changes with every change; a change with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_ConsolidateSort (
  ID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  SampleID int NOT NULL,
  SortName varchar(100) NOT NULL,
  Creater varchar(50) NULL,
  CreateTime varchar(20) NULL,
  Memo varchar(500) NULL,
  HasReportFirstData tinyint(1) NOT NULL DEFAULT 0,
  SortStamp varchar(30) NOT NULL,
  KEY (FirmCode, SampleID)
);

-- An instance of a scheme for one period: the parent firm and the member firms (the range) whose reports of
-- that period are consolidated. One instance per scheme and period.
--   During               the first day of the period (as HB_Report.Period)
--   FatherFirmCode/Name  the parent firm, one of the members
--   IfConsolidated       Y when the consolidation has been run for it, else N
--   IfEliminationRelate  Y when elimination vouchers have been generated for it, else N
--   IfRate               Y when the equity proportions have been applied, else N
--   InstanceStamp        changes with every change; a change with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_ConsolidateInstance (
  ID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  SampleID int NOT NULL,
  SortID int NOT NULL,
  During date NOT NULL,
  FatherFirmCode varchar(20) NOT NULL,
  FatherFirmName varchar(100) NULL,
  IfConsolidated char(1) NOT NULL DEFAULT 'N',
  IfEliminationRelate char(1) NOT NULL DEFAULT 'N',
  IfRate char(1) NOT NULL DEFAULT 'N',
  InstanceStamp varchar(30) NOT NULL,
  UNIQUE KEY (SortID, During)
);

-- The member firms of an instance; ReportFirmStamp is the stamp (HB_Report.STimeStamp) of the firm's report
-- when the instance was saved.
CREATE TABLE IF NOT EXISTS HB_ConsolidateInstanceSon (
  InstanceID int NOT NULL,
  JoinFirmCode varchar(20) NOT NULL,
  JoinFirmName varchar(100) NULL,
  ReportFirmStamp varchar(30) NULL,
  PRIMARY KEY (InstanceID, JoinFirmCode)
);

-- A user's consolidation work parameters: the sample, scheme and instance that the consolidation and
-- elimination pages work on (one row per user; saving replaces it), with the instance's period and parent.
CREATE TABLE IF NOT EXISTS HB_ConsolidateWorkPara (
  UserCode varchar(20) NOT NULL PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  SampleID int NOT NULL,
  SortID int NOT NULL,
  SortName varchar(100) NULL,
  InstanceID int NOT NULL,
  During date NOT NULL,
  FatherFirmCode varchar(20) NULL,
  FatherFirmName varchar(100) NULL
);

-- The instance's members when the user saved the work parameters, with their report stamps then; a later
-- difference tells that the range or the reported data changed (ConsolidateWorkParaSystem.IsChangeWorkPara).
CREATE TABLE IF NOT EXISTS HB_ConsolidateWorkParaSon (
  UserCode varchar(20) NOT NULL,
  JoinFirmCode varchar(20) NOT NULL,
  JoinFirmName varchar(100) NULL,
  ReportFirmStamp varchar(30) NULL,
  PRIMARY KEY (UserCode, JoinFirmCode)
);

-- Consolidation items ("合并科目") of a firm.
--   ConsolidateItemCode  4, 7 or 10 letters or digits; FatherCode the 4 or 7 character prefix (NULL at the top)
--   ConsolidateItemType  C, O, R, or S (preset by the system); TypeName its name
--   SystemName           the name given when the item was created; ConsolidateItemName the current name
--   IsInclude            Y when the item goes into the consolidated summary under RateName
--   Status               0 new, 1 in use, 2 paused; Stamp changes with every change
CREATE TABLE IF NOT EXISTS HB_ConsolidateItem (
  ConsolidateItemID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  ConsolidateItemCode varchar(20) NOT NULL,
  FatherCode varchar(20) NULL,
  ConsolidateItemName varchar(100) NOT NULL,
  ConsolidateItemType char(1) NOT NULL,
  TypeName varchar(50) NULL,
  SystemName varchar(100) NULL,
  RateName varchar(100) NULL,
  IsInclude char(1) NOT NULL DEFAULT 'N',
  Status char(1) NOT NULL DEFAULT '0',
  Stamp varchar(30) NOT NULL,
  UNIQUE KEY (FirmCode, ConsolidateItemCode)
);

-- First-period consolidated data of a scheme: the consolidated report of the period before its first
-- instance, entered by hand (ConsolidateReportService). ReportData is the cell data as the service receives
-- it (a DataSet XML like HB_Report.SampleData); Period the period it belongs to.
CREATE TABLE IF NOT EXISTS HB_ConsolidateFirstData (
  SortID int NOT NULL PRIMARY KEY,
  SampleID int NOT NULL,
  FirmCode varchar(20) NOT NULL,
  Period date NOT NULL,
  ReportData longtext NULL,
  ModifyTime datetime NULL
);
