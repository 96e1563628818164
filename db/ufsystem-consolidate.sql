-- Menu rows of the consolidation setup: schemes, work parameters and consolidation items.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('50', '合并', NULL, NULL, NULL, 50),
('5001', '合并科目', 'aspx/ConsolidateItem/ConsolidateItemList.aspx', '50', 'desktop', 5001),
('5002', '合并分类', 'aspx/ConsolidateSort/ConsolidateSortList.aspx', '50', 'desktop', 5002),
('5003', '合并工作参数', 'aspx/ConsolidateSort/WorkParaMain.aspx', '50', 'desktop', 5003);
