-- Menu rows of report assignment, report state, filling in reports, devolving and fetch formulas.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('40', '报表', NULL, NULL, NULL, 40),
('4001', '样表下发', 'aspx/Report/SampleList.aspx', '40', 'desktop', 4001),
('4002', '报表状态', 'aspx/Report/SampleStateList.aspx', '40', 'desktop', 4002),
('4003', '报表填报', 'aspx/Report/SampleReportList.aspx', '40', 'desktop', 4003),
('4004', '下放管理', 'aspx/Devolve/DevolveList.aspx', '40', 'desktop', 4004),
('4005', '取数公式定义', 'aspx/U8Fetch/SampleListForU8Fetch.aspx', '40', 'desktop', 4005),
('4006', '取数参数', 'U8Fetch/WebFetchParameter.aspx', '40', 'desktop', 4006);
