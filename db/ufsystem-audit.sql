-- Menu rows of the audit: audit formulas, running an audit, audit results.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('60', '审核', NULL, NULL, NULL, 60),
('6001', '审核公式定义', 'aspx/Audit/AuditFormulaList.aspx', '60', 'desktop', 6001),
('6002', '审核执行', 'aspx/Audit/ExecAudit.aspx', '60', 'desktop', 6002),
('6003', '审核结果查询', 'aspx/Audit/AuditResult.aspx', '60', 'desktop', 6003);
