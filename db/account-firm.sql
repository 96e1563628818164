-- Firm classification trees, private databases and analysis firms. Run on every start; adds what is missing.

-- Firm classification trees: NodeProperty R root, S group, E company (NodeCode is the firm code).
-- A root has no FatherID and is its own RootID; Stamp changes with every update.
CREATE TABLE IF NOT EXISTS HB_FirmSort (
  NodeID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  NodeCode varchar(50) NOT NULL DEFAULT '',
  NodeName varchar(100) NOT NULL,
  FatherID int NULL,
  RootID int NOT NULL DEFAULT 0,
  NodeProperty char(1) NOT NULL,
  Stamp bigint NOT NULL DEFAULT 0,
  KEY (RootID),
  KEY (FatherID)
);

-- Registered private databases (the databases of analysis firms); Instance is the server's port when given.
CREATE TABLE IF NOT EXISTS HB_DbRegister (
  DbRegisterID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  DbRegisterCode varchar(50) NOT NULL UNIQUE,
  Computer varchar(100) NOT NULL,
  Instance varchar(50) NOT NULL DEFAULT '',
  DBName varchar(64) NOT NULL,
  DbUser varchar(50) NOT NULL,
  Pwd varchar(100) NOT NULL DEFAULT '',
  Memo varchar(255) NOT NULL DEFAULT ''
);

-- The analysis template stored (BinTransSvr) when a firm is linked to a private database.
ALTER TABLE HB_FirmDB ADD COLUMN IF NOT EXISTS TemplateID varchar(50) NULL;
