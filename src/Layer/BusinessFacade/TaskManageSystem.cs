/*
 * Works on the task and queue-time tables of the system database through one connection string.
 * Each listing method returns a new DataSet holding one named table. Task lists reuse
 * TASK_COLUMNS, which renames columns and turns the one-letter State codes into display text.
 * AdjustTaskPriority reads the waiting tasks in queue order through GetAllUndoTasks, then rewrites
 * Priority for all of them in one transaction. Time-span methods store only the time of day and
 * read it back on the current date.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Enum;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 任务队列的管理（系统库 UFSYSTEM：任务 HB_Task，队列时间段 HB_QueueTimeSpan）：任务列表、查询、删除，
	/// 等待任务的执行顺序（HB_Task.Priority，没有调过的排在后面，按提交的先后），队列可以执行任务的时间段。
	/// </summary>
	public class TaskManageSystem
	{
		private string strConn;

		/// <summary>等待的任务按执行顺序</summary>
		internal const string WAITING_ORDER = " order by Priority is null, Priority, HB_Task.TaskID";

		/// <summary>
		/// Any State other than W, R or F is shown as failed.
		/// </summary>
		private const string TASK_COLUMNS = "select TaskGuid as TaskId, TaskName, UserCode as SubmittedBy, FirmName as SubmitFirm, SubmitTime, Memo, " +
			"case State when 'W' then '等待' when 'R' then '正在执行' when 'F' then '已执行' else '执行失败' end as Status, Message from HB_Task ";

		public TaskManageSystem(string sysConnStr)
		{
			strConn = sysConnStr;
		}

		/// <summary>全部任务（表 GetAllSubmittedTasks），最近提交的在前</summary>
		public DataSet GetAllSubmittedTasks()
		{
			DataSet data = new DataSet("TaskData");
			// Newest first; TaskID breaks ties between equal submit times.
			SqlHelper.Fill(strConn, data.Tables.Add("GetAllSubmittedTasks"), TASK_COLUMNS + "order by SubmitTime desc, TaskID desc");
			return data;
		}

		/// <summary>删除一个还没有开始执行的任务</summary>
		public bool RemoveTask(string taskId)
		{
			// A task in any state except 'R' can be removed; a running or unknown task gives
			// false.
			return SqlHelper.Execute(strConn, "delete from HB_Task where TaskGuid = @p0 and State <> 'R'", taskId) == 1;
		}

		/// <summary>提交过任务的用户（表 SubmittedBy）和任务的种类（表 Category）</summary>
		public DataSet GetSubmitorAndCategory()
		{
			DataSet data = new DataSet("TaskData");
			SqlHelper.Fill(strConn, data.Tables.Add("SubmittedBy"), "select distinct UserCode as SubmittedBy from HB_Task order by UserCode");
			SqlHelper.Fill(strConn, data.Tables.Add("Category"), "select distinct TaskName as Category from HB_Task order by TaskName");
			return data;
		}

		/// <summary>按提交人、种类和状态查询任务（表 QueryResult）；已执行含执行失败的</summary>
		public DataSet GetQueryResult(string submittedBy, string category, StatusQueryCondition status)
		{
			// Maps the filter to a set of state letters: Done covers F and E, and any other value
			// covers all four. instr tests membership; for example, State 'E' in "FE" gives 2, so
			// the row matches.
			string states = status == StatusQueryCondition.Waiting ? "W" : status == StatusQueryCondition.Running ? "R" : status == StatusQueryCondition.Done ? "FE" : "WRFE";
			DataSet data = new DataSet("TaskData");
			SqlHelper.Fill(strConn, data.Tables.Add("QueryResult"), TASK_COLUMNS + "where UserCode = @p0 and TaskName = @p1 and instr(@p2, State) > 0 order by SubmitTime desc, TaskID desc",
				submittedBy, category, states);
			return data;
		}

		/// <summary>等待执行的任务（表 AllUndoTasks），按执行顺序</summary>
		public DataSet GetAllUndoTasks()
		{
			DataSet data = new DataSet("TaskData");
			// WAITING_ORDER sorts on "Priority is null" first, which is 0 when a priority is set.
			// Tasks with a priority therefore come before unset ones, and the unset ones follow by
			// TaskID.
			SqlHelper.Fill(strConn, data.Tables.Add("AllUndoTasks"), "select TaskGuid as TaskId, TaskName, UserCode as SubmittedBy, FirmName as SubmitFirm, SubmitTime from HB_Task where State = 'W'" + WAITING_ORDER);
			return data;
		}

		/// <summary>把等待的任务移到第 newPosition 位（从 1 起），其他等待的任务依次排列</summary>
		public void AdjustTaskPriority(string taskId, int newPosition)
		{
			// The current order is read before the transaction, and each other task's new position
			// is derived from it.
			DataTable tasks = GetAllUndoTasks().Tables["AllUndoTasks"];
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				int position = 1;
				foreach (DataRow task in tasks.Rows)
				{
					if (Convert.ToString(task["TaskId"]) == taskId)
					{
						continue;
					}
					// Skips the slot the moved task will take. Example: for waiting A, B, C, D
					// with D moved to 2, A gets 1, B skips to 3, C gets 4 and D gets 2.
					if (position == newPosition)
					{
						position++;
					}
					SqlHelper.Execute(transaction, "update HB_Task set Priority = @p0 where TaskGuid = @p1", position++, task["TaskId"]);
				}
				// Clamped to the range from 1 to the number of waiting tasks. Moving to 9 among 4
				// tasks gives 4, after the others took 1 to 3.
				SqlHelper.Execute(transaction, "update HB_Task set Priority = @p0 where TaskGuid = @p1", Math.Max(1, Math.Min(newPosition, tasks.Rows.Count)), taskId);
			});
		}

		/// <summary>队列的时间段（表 AllTimeSpan：TimeSpanID、StartTime、EndTime（当天的时刻）、QueueDescription）</summary>
		public DataSet GetAllTimeSpan()
		{
			DataSet data = new DataSet("QueueData");
			// timestamp(current_date, ...) puts the stored time of day on today's date, so the
			// column reads as a DateTime.
			SqlHelper.Fill(strConn, data.Tables.Add("AllTimeSpan"), "select TimeSpanID, timestamp(current_date, StartTime) as StartTime, timestamp(current_date, EndTime) as EndTime, QueueDescription " +
				"from HB_QueueTimeSpan order by StartTime, TimeSpanID");
			return data;
		}

		public bool DeleteTimeSpan(int timeSpanID)
		{
			return SqlHelper.Execute(strConn, "delete from HB_QueueTimeSpan where TimeSpanID = @p0", timeSpanID) == 1;
		}

		/// <summary>新的时间段（只取时刻）</summary>
		public bool InsertQueueInfo(DateTime startTime, DateTime endTime, string description)
		{
			// TimeOfDay drops the date part of both arguments before storing.
			return SqlHelper.Execute(strConn, "insert into HB_QueueTimeSpan (StartTime, EndTime, QueueDescription) values (@p0, @p1, @p2)", startTime.TimeOfDay, endTime.TimeOfDay, description) == 1;
		}

		/// <summary>一个时间段（表 QueueInfo）</summary>
		public DataSet GetQueueInfo(int timeSpanID)
		{
			DataSet data = new DataSet("QueueData");
			SqlHelper.Fill(strConn, data.Tables.Add("QueueInfo"), "select TimeSpanID, timestamp(current_date, StartTime) as StartTime, timestamp(current_date, EndTime) as EndTime, QueueDescription " +
				"from HB_QueueTimeSpan where TimeSpanID = @p0", timeSpanID);
			return data;
		}

		public bool UpdateQueueInfo(int timeSpanID, DateTime startTime, DateTime endTime, string description)
		{
			return SqlHelper.Execute(strConn, "update HB_QueueTimeSpan set StartTime = @p1, EndTime = @p2, QueueDescription = @p3 where TimeSpanID = @p0",
				timeSpanID, startTime.TimeOfDay, endTime.TimeOfDay, description) == 1;
		}
	}
}
