-- The task queue of the system database: a task submitted to run later (ConsolidateSystem.SubmitTask), read by the
-- task pages through CR_SysConnStr and run by the queue (the consolidation-run part).
--   TaskGuid          the task's id; TaskName, Memo what it is; UserCode, FirmName who submitted it and when (SubmitTime)
--   Mobile, Email     where to send notice when it ends
--   AssemblyName, TypeName, MethodName  the type to create (its constructor takes Arguments) and the method to call
--   Arguments         the constructor's arguments, serialized as XML (System.Xml.Serialization of object[])
--   AccConnStr        the account database it runs on
--   State             W waiting, R running, F finished, E failed; Message the result or the error
CREATE TABLE IF NOT EXISTS HB_Task (
  TaskID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TaskGuid varchar(50) NOT NULL UNIQUE,
  TaskName varchar(100) NOT NULL,
  UserCode varchar(20) NULL,
  FirmName varchar(100) NULL,
  SubmitTime datetime NOT NULL,
  Memo varchar(200) NULL,
  Mobile varchar(50) NULL,
  Email varchar(100) NULL,
  AssemblyName varchar(200) NOT NULL,
  TypeName varchar(200) NOT NULL,
  MethodName varchar(100) NOT NULL,
  Arguments longtext NULL,
  AccConnStr varchar(500) NOT NULL,
  State char(1) NOT NULL DEFAULT 'W',
  Message varchar(500) NULL
);
