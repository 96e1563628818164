-- Menu rows of the purchase records.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('20', '基础设置', NULL, NULL, NULL, 20),
('2001', '采购记录', 'aspx/Purchase/PurchaseList.aspx', '20', 'desktop', 2001),
('2002', '采购记录浏览', 'aspx/Purchase/PurchaseBrowse.aspx', '20', 'desktop', 2002);
