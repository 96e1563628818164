-- Menu rows of the eliminations: relations, voucher templates, generating and browsing vouchers, reconciliation.
INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('55', '抵销', NULL, NULL, NULL, 55),
('5501', '抵销关系', 'aspx/EliminationRelate/EliminationRelateList.aspx', '55', 'desktop', 5501),
('5502', '新增抵销关系', 'aspx/EliminationRelate/CreateEliminationRelate.aspx', '55', 'desktop', 5502),
('5503', '抵销分录模板', 'aspx/VoucherTemplate/VoucherTemplateList.aspx', '55', 'desktop', 5503),
('5504', '新增抵销分录模板', 'aspx/VoucherTemplate/EditVoucherTemplate.aspx', '55', 'desktop', 5504),
('5505', '生成抵销分录', 'aspx/EliminationVoucher/GenerateEliminationVoucher.aspx', '55', 'desktop', 5505),
('5506', '自动抵销分录', 'aspx/EliminationVoucher/EliminationVoucherWorkPara.aspx?Type=A', '55', 'desktop', 5506),
('5507', '手工抵销分录', 'aspx/EliminationVoucher/EliminationVoucherWorkPara.aspx?Type=M', '55', 'desktop', 5507),
('5508', '抵销分录汇总', 'aspx/EliminationVoucher/EliminationVoucherWorkPara.aspx?Type=S', '55', 'desktop', 5508),
('5509', '对账', 'aspx/Balance/SampleList.aspx', '55', 'desktop', 5509);
