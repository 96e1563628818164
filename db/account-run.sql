-- Consolidation results and total schemes of the account database. Run on every start; adds what is missing.

-- The result of a consolidation run (ConsolidateSystem.Consolidate) of an instance: one row per kind.
--   Version     C<sort id> the consolidated report, A<sort id> the adjustment table (the eliminations' changes only)
--               (VersionHelper.GetVersion)
--   ReportData  the cell data as HB_Report.SampleData (a DataSet XML, table CellData: SampleID, SheetID, CellCoor,
--               SName, Value): the member firms' cells summed, plus the instance's valid elimination vouchers on the
--               cells the draft (HB_DraftDefine) gives a consolidation item, then the sample's formula cells
--               (HB_SampleFormula) recalculated
--   OperatorID, ModifyTime  who ran it and when
CREATE TABLE IF NOT EXISTS HB_ConsolidateResult (
  ResultID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SortID int NOT NULL,
  InstanceID int NOT NULL,
  SampleID int NOT NULL,
  Period date NOT NULL,
  Version varchar(20) NOT NULL,
  ReportData longtext NULL,
  OperatorID varchar(20) NULL,
  ModifyTime datetime NULL,
  UNIQUE KEY (SampleID, Period, Version)
);

-- A total scheme ("汇总分类") of a firm (OperFirmCode) for one sample and its firms; the summed report of a period is
-- the sum of the firms' reports (HB_Report version 0).
CREATE TABLE IF NOT EXISTS HB_TotalSort (
  ID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TotalName varchar(100) NOT NULL,
  SampleID int NOT NULL,
  OperFirmCode varchar(20) NOT NULL,
  KEY (OperFirmCode, SampleID)
);

CREATE TABLE IF NOT EXISTS HB_TotalSortSon (
  TotalID int NOT NULL,
  FirmCode varchar(20) NOT NULL,
  FirmName varchar(100) NULL,
  PRIMARY KEY (TotalID, FirmCode)
);
