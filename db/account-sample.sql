-- Samples (report templates) of the account database: their attributes, format, indexes, working-paper
-- draft and formulas, and the sample templates. Run on every start; adds what is missing.

-- A sample defined by a firm.
--   SampleAttribID     the sample's number (other tables name it SampleAttribID or SampleID)
--   FirmCode           the firm that defined it (HB_Firm); lists show a firm's own samples
--   SName, Memo        name and description
--   SType              period type: Y year, H half-year, S quarter, M month, D day (O once is only shown)
--   SException         free text kept with the sample (not written by the sample pages)
--   CreateFirmName, CreateTime  who created it and when
--   Apply              F not applied (its format may still change), T applied, U suspended
--   SampleGuid         a fixed identity of the sample (the editing lock and later parts use it)
--   SampleAttribStamp  changes with every change of the sample or its format (the CellContentStamp
--                      of its format is the same value); a change with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_SampleAttrib (
  SampleAttribID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  SName varchar(100) NOT NULL,
  SType char(1) NOT NULL,
  SException varchar(255) NULL,
  CreateFirmName varchar(100) NULL,
  CreateTime datetime NOT NULL,
  Memo varchar(500) NULL,
  Apply char(1) NOT NULL DEFAULT 'F',
  SampleGuid char(36) NOT NULL,
  SampleAttribStamp varchar(30) NOT NULL,
  KEY (FirmCode)
);

-- The sample's cell file (the spreadsheet control's format), stored as the service receives it.
CREATE TABLE IF NOT EXISTS HB_CellContent (
  SampleAttribID int NOT NULL PRIMARY KEY,
  Content longblob NULL
);

-- The sheets of a sample: name, order, symbol (H, G, J, F) and calculation order.
CREATE TABLE IF NOT EXISTS HB_SheetAttrib (
  SheetAttribID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleAttribID int NOT NULL,
  SName varchar(100) NOT NULL,
  SOrder int NULL,
  Symbol varchar(10) NULL,
  CaleOrder int NULL,
  KEY (SampleAttribID)
);

-- Cell aliases of a sample: alias name SName for the cell CellCoor (SheetAttribID when known).
CREATE TABLE IF NOT EXISTS HB_SampleAlias (
  AliasID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleAttribID int NOT NULL,
  SName varchar(100) NOT NULL,
  CellCoor varchar(50) NULL,
  SType varchar(10) NULL,
  SheetAttribID int NULL,
  KEY (SampleAttribID)
);

-- Formulas of a sample: Content "alias=expression", FType M (multiply/divide) or A (add/subtract).
CREATE TABLE IF NOT EXISTS HB_SampleFormula (
  FormulaID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleAttribID int NOT NULL,
  FType varchar(10) NULL,
  Content text NULL,
  UseFirmID varchar(20) NULL,
  KEY (SampleAttribID)
);

-- Basic indexes of a sample: a named cell (coordinate and alias) of a sheet.
CREATE TABLE IF NOT EXISTS HB_BasicIndex (
  BasicIndexID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  SheetID int NULL,
  BasicIndexName varchar(100) NOT NULL,
  BasicIndexCellCoor varchar(50) NULL,
  BasicIndexAlias varchar(100) NULL,
  KEY (SampleID)
);

-- Composite indexes of a sample: a name, a cell, an alias expression and a total flag.
CREATE TABLE IF NOT EXISTS HB_ComplexIndex (
  ComplexIndexID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  ComplexIndexName varchar(100) NOT NULL,
  ComplexIndexCellCoor varchar(50) NULL,
  ComplexIndexAlias text NULL,
  IsTotal varchar(10) NULL,
  KEY (SampleID)
);

-- The working-paper draft of a sample: per cell an item name, its alias, show type (Y shown),
-- consolidation item (code, name) and direction (J debit, D credit).
CREATE TABLE IF NOT EXISTS HB_DraftDefine (
  DraftDefineID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  DraftItemName varchar(100) NULL,
  AliasName varchar(100) NULL,
  SName varchar(100) NULL,
  CellCoor varchar(50) NULL,
  ShowType varchar(10) NULL,
  ColidateItemCode varchar(50) NULL,
  ColidateItemName varchar(100) NULL,
  ColidateDirection varchar(10) NULL,
  IsFormulaCell varchar(10) NULL,
  KEY (SampleID)
);

-- Investment fetch items of a sample's draft: consolidation item, alias and cell, type.
CREATE TABLE IF NOT EXISTS HB_InvestFetch (
  ItemID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  ConsolidateItemCode varchar(50) NULL,
  ConsolidateItemName varchar(100) NULL,
  AliasName varchar(100) NULL,
  CellCoor varchar(50) NULL,
  Type varchar(10) NULL,
  KEY (SampleID)
);

-- Sample templates: reusable cell layouts; Type S system (every firm sees it, not changed), T a firm's own.
CREATE TABLE IF NOT EXISTS HB_SampleTemplate (
  SampleTemplateID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NULL,
  TName varchar(100) NOT NULL,
  CellContent longblob NULL,
  Type char(1) NOT NULL DEFAULT 'T',
  CreateTime datetime NOT NULL,
  TemplateStamp varchar(30) NOT NULL,
  KEY (FirmCode)
);
INSERT INTO HB_SampleTemplate (FirmCode, TName, CellContent, Type, CreateTime, TemplateStamp)
SELECT NULL, '空白模板', '', 'S', NOW(), '1' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM HB_SampleTemplate WHERE Type = 'S');
