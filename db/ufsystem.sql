-- System database UFSYSTEM: the function menu (FuncTree.aspx). Run on every start; adds what is missing.
CREATE TABLE IF NOT EXISTS HB_FuncInfo (
  FuncID varchar(20) NOT NULL PRIMARY KEY,
  FuncName varchar(100) NOT NULL,
  FuncUrl varchar(255) NULL,
  FatherId varchar(20) NULL,
  FuncTarget varchar(50) NULL,
  funcOrder int NOT NULL DEFAULT 0
);

-- Menu rows (each part's file db/ufsystem-*.sql adds its own): FuncUrl is relative to HBBB/FuncTree.aspx, FuncTarget is a frame of common/main.aspx.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('10', '系统', NULL, NULL, NULL, 10),
('1001', '操作账套选择', 'aspx/OperateFirmSelect/OperateFirmSelect.aspx', '10', 'desktop', 1001);
