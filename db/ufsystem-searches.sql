-- Menu rows of the searches: index search and consolidation-sort search.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('75', '查询', NULL, NULL, NULL, 75),
('7501', '指标查询', 'aspx/IndexSearches/IndexSearchesGuid.aspx?AnalyType=Normal', '75', 'desktop', 7501),
('7502', '合并分类查询', 'aspx/IndexSearches/ConsolidateSearchesGuid.aspx?AnalyType=Normal', '75', 'desktop', 7502);
