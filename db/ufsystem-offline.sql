-- Menu rows of the offline client: export a sample (with data) for it, import its upload file.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('48', '离线客户端', NULL, NULL, NULL, 48),
('4801', '导出样表', 'aspx/OffLineClient/ExportFile.aspx', '48', 'desktop', 4801),
('4802', '导入上传文件', 'aspx/OffLineClient/Import.aspx', '48', 'desktop', 4802);
