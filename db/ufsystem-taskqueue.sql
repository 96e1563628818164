-- The task queue's order and time windows (after ufsystem-task.sql, which creates HB_Task), and the menu rows of the
-- consolidation run, totals and the task queue.
--   HB_Task.Priority  the place of a waiting task set by TaskAdjust (1 first); tasks never moved have none and follow
--                     in the order they were submitted
ALTER TABLE HB_Task ADD COLUMN IF NOT EXISTS Priority int NULL;

-- A time window of the queue: tasks run only while the time of day is between StartTime and EndTime (a window whose
-- end is before its start runs past midnight); with no window defined they run at any time.
CREATE TABLE IF NOT EXISTS HB_QueueTimeSpan (
  TimeSpanID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  StartTime time NOT NULL,
  EndTime time NOT NULL,
  QueueDescription varchar(200) NULL
);

INSERT IGNORE INTO HB_FuncInfo (FuncID, FuncName, FuncUrl, FatherId, FuncTarget, funcOrder) VALUES
('5010', '合并计算', 'aspx/Consolidation/Consolidation.aspx', '50', 'desktop', 5010),
('5011', '合并报表查询', 'aspx/Consolidation/ConsolidateQuery.aspx', '50', 'desktop', 5011),
('5012', '合并草表', 'aspx/Consolidation/DraftQuery.aspx', '50', 'desktop', 5012),
('5013', '投资和权益', 'aspx/Consolidation/InvestRightQueryWorkPara.aspx', '50', 'desktop', 5013),
('5014', '汇总分类', 'aspx/Total/TotalSort.aspx', '50', 'desktop', 5014),
('1010', '任务队列', 'aspx/TaskManage/TaskList.aspx', '10', 'desktop', 1010);
