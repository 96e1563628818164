-- Menu rows of the samples (report templates).
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('35', '样表', NULL, NULL, NULL, 35),
('3501', '样表定义', 'aspx/Sample/SampleAttribList.aspx', '35', 'desktop', 3501),
('3502', '样表模板', 'aspx/SampleTemplate/SampleTemplateList.aspx', '35', 'desktop', 3502),
('3503', '计算公式定义', 'aspx/DefineFormula/FormulaSampleList.aspx', '35', 'desktop', 3503),
('3504', '指标定义', 'aspx/Sample/IndexDefineSampleList.aspx', '35', 'desktop', 3504),
('3505', '工作底稿定义', 'aspx/Sample/DraftSampleList.aspx', '35', 'desktop', 3505),
('3506', '删除已用样表', 'aspx/Sample/DeleteUsedSample.aspx', '35', 'desktop', 3506),
('3507', '建表向导', 'aspx/Template/GuideIntro.aspx', '35', 'desktop', 3507);
