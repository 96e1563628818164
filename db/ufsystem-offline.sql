-- Menu rows of the offline client: export a sample (with data) for it, import its upload file, export the
-- template data file (the page stands in the application root's Tmp/).
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('48', '离线客户端', NULL, NULL, NULL, 48),
('4801', '导出样表', 'aspx/OffLineClient/ExportFile.aspx', '48', 'desktop', 4801),
('4802', '导入上传文件', 'aspx/OffLineClient/Import.aspx', '48', 'desktop', 4802),
('4803', '导出模板数据', '../Tmp/ExportTemplate.aspx', '48', 'desktop', 4803);
