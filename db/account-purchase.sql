-- Purchase records of a firm: one per purchase date; State 1 once applied.
CREATE TABLE IF NOT EXISTS HB_Purchase (
  PurchaseID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  PurchaseDate date NOT NULL,
  mCapitalization decimal(19,4) NOT NULL DEFAULT 0,
  mCapital decimal(19,4) NOT NULL DEFAULT 0,
  mSurplus decimal(19,4) NOT NULL DEFAULT 0,
  mAllot decimal(19,4) NOT NULL DEFAULT 0,
  State tinyint(1) NOT NULL DEFAULT 0,
  TimeStamp varchar(30) NOT NULL,
  UNIQUE KEY (FirmCode, PurchaseDate)
);
