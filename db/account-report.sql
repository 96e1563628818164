-- Sample assignment, report data and report state, fetch templates of the account database. Run on
-- every start; adds what is missing.

-- One operation on a sample: an assignment (下发) of the sample to reporting firms, or a devolvement
-- (下放) of the supervision of some of those firms to another firm.
--   SampleOperateID  the operation's number
--   SampleID         the sample (HB_SampleAttrib.SampleAttribID)
--   OperateType      A assignment, D devolvement
--   AssignFirmCode   the firm that supervises the operation's firms: the assigning firm (A), or the firm
--                    the supervision was devolved to (D)
--   OwnerFirmCode    the firm that owns the sample (the assigning firm; for D the devolving firm)
--   IsMustAudit      Y when a report must pass the audit before it is submitted (A only)
--   ReportNotice     the notice sent with the assignment (up to 4000 characters)
--   OperatorID       the user who made or last changed it; AssignTime when it was made
--   TableStamp       changes with every change; a change with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_SampleOperate (
  SampleOperateID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  OperateType char(1) NOT NULL DEFAULT 'A',
  AssignFirmCode varchar(20) NOT NULL,
  OwnerFirmCode varchar(20) NOT NULL,
  IsMustAudit char(1) NOT NULL DEFAULT 'N',
  ReportNotice text NULL,
  OperatorID varchar(20) NULL,
  AssignTime datetime NOT NULL,
  TableStamp varchar(30) NOT NULL,
  KEY (SampleID),
  KEY (AssignFirmCode)
);

-- The reporting firms of an operation: for A the firms that fill in the sample, for D the firms whose
-- reports the devolved-to firm supervises (always firms the sample is assigned to).
CREATE TABLE IF NOT EXISTS HB_SampleOperateFirm (
  SampleOperateID int NOT NULL,
  ReportFirmCode varchar(20) NOT NULL,
  PRIMARY KEY (SampleOperateID, ReportFirmCode),
  KEY (ReportFirmCode)
);

-- A firm's report of a sample for one period (a "surface"): its state, stamp and cell data.
--   SurfaceID        the report's number
--   SampleID         the sample; ReportFirmCode and ReportFirmName the firm that reports (the name as
--                    saved, for firms deleted later)
--   Period           the first day of the period (yyyy-01-01 year, yyyy-01/07-01 half-year,
--                    yyyy-01/04/07/10-01 quarter, yyyy-mm-01 month, the day itself for a daily sample)
--   Version          the data version ('0' the firm's own report)
--   State            0 not filled, 1 filled, 2 audit failed, 3 submitted, 4 submission cancelled,
--                    5 force-submitted, 6 cancellation requested, 7 sealed
--   STimeStamp       changes with every change of data or state; a change with an old stamp is refused
--   ReportNote       the note sent with the data
--   SampleData       the cell data as ReportService receives it: a DataSet XML whose table CellData has
--                    the columns SampleID, SheetID, CellCoor, SName (alias) and Value
--   IncidentData     the additional sheets' XML sent with the data, kept as received
--   OperatorID, ModifyTime  who saved it last and when
CREATE TABLE IF NOT EXISTS HB_Report (
  SurfaceID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  ReportFirmCode varchar(20) NOT NULL,
  ReportFirmName varchar(100) NULL,
  Period date NOT NULL,
  Version varchar(20) NOT NULL DEFAULT '0',
  State char(1) NOT NULL DEFAULT '1',
  STimeStamp varchar(30) NOT NULL,
  ReportNote text NULL,
  SampleData longtext NULL,
  IncidentData longtext NULL,
  OperatorID varchar(20) NULL,
  ModifyTime datetime NULL,
  UNIQUE KEY (SampleID, ReportFirmCode, Period, Version),
  KEY (ReportFirmCode)
);

-- The fetch template (取数公式) of a sample: the formulas that fetch ledger data into its cells, as
-- ReportService receives them; TempleteStamp changes with every save.
CREATE TABLE IF NOT EXISTS HB_FetchTemplete (
  SampleID int NOT NULL PRIMARY KEY,
  TempleteData longtext NULL,
  TempleteStamp varchar(30) NOT NULL
);
