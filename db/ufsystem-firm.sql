-- Menu rows of the firm classification trees, private databases and analysis firms.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('2040', '单位分类', 'aspx/FirmSort/FirmSort.aspx', '20', 'desktop', 2040),
('1040', '私有数据库', 'aspx/PrivateDB/PrivateDBList.aspx', '10', 'desktop', 1040),
('1041', '分析账套', 'aspx/AnalyseFirm/AnalyseFirmList.aspx', '10', 'desktop', 1041),
('1042', '分析账套资源', 'aspx/AnalyseFirm/AnalyseFirmResList.aspx', '10', 'desktop', 1042);
