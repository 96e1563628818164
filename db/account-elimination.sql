-- Eliminations of the account database: elimination relations, voucher templates, elimination vouchers and
-- their items, and the balance-deal rules of instances. Run on every start; adds what is missing.

-- An elimination relation ("抵销关系") of a firm: the consolidation items debited and credited by its
-- elimination vouchers.
--   State         0 not applied, 1 applied, 2 stopped; applying needs both items in use (HB_ConsolidateItem.Status 1)
--   BanlanceDeal  the default difference rule (N/G/S/D/L/A, see HB_BalanceDealRule)
--   ParentID      set on a substitute ("替代") relation: the relation whose differences it takes (its debit item
--                 takes a credit surplus, its credit item a debit surplus); substitutes are not listed on their own
--   TimeStamp     changes with every change; a change with an old stamp is refused
CREATE TABLE IF NOT EXISTS HB_EliminationRelate (
  EliminationRelateID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  EliminationRelateName varchar(100) NOT NULL,
  DebtorItemCode varchar(20) NOT NULL,
  LenderItemCode varchar(20) NOT NULL,
  State char(1) NOT NULL DEFAULT '0',
  BanlanceDeal char(1) NOT NULL DEFAULT 'N',
  ParentID int NULL,
  TimeStamp varchar(30) NOT NULL,
  KEY (FirmCode)
);

-- A voucher template ("抵销分录模板") of a firm and its lines.
CREATE TABLE IF NOT EXISTS HB_VoucherTemplate (
  VoucherID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirmCode varchar(20) NOT NULL,
  VoucherCode varchar(30) NOT NULL,
  VoucherName varchar(100) NOT NULL,
  Type varchar(10) NULL,
  DateFill varchar(20) NULL,
  Filler varchar(50) NULL,
  VoucherTimeStamp varchar(30) NOT NULL,
  KEY (FirmCode)
);

CREATE TABLE IF NOT EXISTS HB_VoucherItemTemplate (
  ItemID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  VoucherID int NOT NULL,
  Summary varchar(200) NULL,
  ConsolidateItemCode varchar(20) NOT NULL,
  ConsolidateItemName varchar(100) NULL,
  DebtorMoney decimal(20,2) NOT NULL DEFAULT 0,
  LenderMoney decimal(20,2) NOT NULL DEFAULT 0,
  KEY (VoucherID)
);

-- An elimination voucher ("抵销分录") of an instance.
--   VoucherSort          A generated (one per relation and pair of firms, or per sale or investment), M manual
--   VoucherCode          its number within the instance and sort
--   EliminationRelateID  the relation it was generated from (0 for the others)
--   Status               T valid, F void
CREATE TABLE IF NOT EXISTS HB_EliminationVoucher (
  EliminationVoucherID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  ConsolidateInstanceID int NOT NULL,
  VoucherCode varchar(30) NOT NULL,
  VoucherSort char(1) NOT NULL,
  EliminationRelateID int NOT NULL DEFAULT 0,
  Status char(1) NOT NULL DEFAULT 'T',
  DateFill varchar(20) NULL,
  Filler varchar(50) NULL,
  FirmCode varchar(20) NOT NULL,
  FirmName varchar(100) NULL,
  VoucherTimeStamp varchar(30) NOT NULL,
  KEY (ConsolidateInstanceID, VoucherSort)
);

CREATE TABLE IF NOT EXISTS HB_EliminationVoucherItem (
  VoucherItemID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  EliminationVoucherID int NOT NULL,
  VoucherSummary varchar(200) NULL,
  ConsolidateItemCode varchar(20) NOT NULL,
  ConsolidateItemName varchar(100) NULL,
  DebtorMoney decimal(20,2) NOT NULL DEFAULT 0,
  LenderMoney decimal(20,2) NOT NULL DEFAULT 0,
  KEY (EliminationVoucherID)
);

-- The balance-deal rule of a relation in an instance, saved when vouchers are generated.
--   PriorityFirmCode  the firm whose reported amount is taken for both sides when it is one of the pair
--   BalanceRule       N no handling (the difference goes to the substitute relation), G the larger, S the smaller,
--                     D the debit side's, L the credit side's, A the average of the two amounts
--   IsInclude         Y pairs with the instance's parent firm are eliminated too, T they are not, F the relation has
--                     a substitute (pairs with the parent are always eliminated)
CREATE TABLE IF NOT EXISTS HB_BalanceDealRule (
  RuleID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SampleID int NOT NULL,
  InstanceID int NOT NULL,
  FirmCode varchar(20) NOT NULL,
  EliminationRelateID int NOT NULL,
  PriorityFirmCode varchar(20) NULL,
  PriorityFirmName varchar(100) NULL,
  BalanceRule char(1) NOT NULL DEFAULT 'N',
  IsInclude char(1) NOT NULL DEFAULT 'T',
  UNIQUE KEY (InstanceID, EliminationRelateID)
);
