-- Audit formulas and audit results of the account database. Run on every start; adds what is missing.

-- The audit formulas of a sample.
--   FormulaID    the formula's number
--   SampleID     the sample (HB_SampleAttrib.SampleAttribID)
--   FormulaName  the condition: "expression compare expression", compare one of =, ==, <>, !=, >, <, >=, <=;
--                an expression is made of numbers, cells (an alias of the sample or a coordinate such as C5),
--                + - * / and parentheses, e.g. 资产合计=货币资金+应收账款
--   MsgLayer     0 warning (shown only), 1 error (the audit fails)
--   MsgContent   the message shown when the condition does not hold
--   Stamp        changes with every change; a change or delete with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_AuditFormula (
  FormulaID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  FormulaName varchar(1000) NOT NULL,
  MsgLayer char(1) NOT NULL DEFAULT '1',
  MsgContent varchar(1000) NULL,
  Stamp varchar(30) NOT NULL,
  KEY (SampleID)
);

-- The result of each audit formula in the last audit of a firm's report (ReportType 0: FirmCode the reporting
-- firm) or of a consolidation sort's consolidated result (ReportType 1: ConsolidateSortID the sort, FirmCode
-- the firm that ran the audit) for one period (the first day, as HB_Report.Period). IsPass Y or N; LeftValue and
-- RightValue the values of the two sides; AuditDate when it was audited. A new audit replaces the rows.
CREATE TABLE IF NOT EXISTS HB_AuditResult (
  AuditResultID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  Period date NOT NULL,
  ReportType char(1) NOT NULL DEFAULT '0',
  FirmCode varchar(20) NOT NULL,
  ConsolidateSortID varchar(20) NOT NULL DEFAULT '',
  FormulaID int NOT NULL,
  IsPass char(1) NOT NULL,
  LeftValue decimal(28,6) NULL,
  RightValue decimal(28,6) NULL,
  AuditDate datetime NOT NULL,
  KEY (SampleID, Period, ReportType),
  KEY (FormulaID)
);
