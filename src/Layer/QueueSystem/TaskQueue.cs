/*
 * RunNext does one step per call: check the time windows, read at most one waiting HB_Task row for
 * this account, claim it by moving it from W to R, run it by reflection, then store the final
 * state and a message of at most 500 characters. Instances keep only the connection string and
 * account, so nothing is carried between calls. Execute chooses the constructor from the runtime
 * types of the deserialized arguments, and ReadArguments gathers the extra types the XmlSerializer
 * needs from this assembly.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.QueueSystem
{
	/// <summary>
	/// 任务队列的执行者（代替服务 TaskService）：在队列的时间段内（HB_QueueTimeSpan，没有定义时间段时随时）按执行顺序取第一个等待的任务
	/// （HB_Task），以其类型名在已载入的程序集中找到类型并执行，记下结果（F 完成或 E 失败及消息）。任务有两种写法：类型的构造函数接受保存的参数
	/// 时，以参数构造再调无参的方法（排队生成抵销分录）；否则以无参构造，再以参数调方法（排队合并）。
	/// </summary>
	public class TaskQueue
	{
		private string strConn;
		private string account;

		/// <summary>account 不为空时只执行连接串中含此账套库名的任务（一个系统库由几个站点共用时，各站点的队列只取自己的任务）</summary>
		public TaskQueue(string sysConnStr, string account)
		{
			strConn = sysConnStr;
			// A null account is stored as an empty string so the query parameter is never null.
			this.account = account == null ? "" : account;
		}

		/// <summary>时刻 now 是否在队列的某个时间段内（结束早于开始的时间段跨过午夜）</summary>
		public bool InTimeSpan(DateTime now)
		{
			DataTable spans = new DataTable();
			SqlHelper.Fill(strConn, spans, "select StartTime, EndTime from HB_QueueTimeSpan");
			// With no rows in HB_QueueTimeSpan the queue is open at every time of day.
			if (spans.Rows.Count == 0)
			{
				return true;
			}
			foreach (DataRow span in spans.Rows)
			{
				TimeSpan start = (TimeSpan)span["StartTime"], end = (TimeSpan)span["EndTime"], time = now.TimeOfDay;
				// Both ends are inclusive; e.g. 22:00–06:00 has start > end, so 23:30 (after
				// start) and 05:00 (before end) match while 12:00 does not.
				if (start <= end ? time >= start && time <= end : time >= start || time <= end)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>在时间段内时执行下一个等待的任务；返回执行了的任务号，没有执行时为 null</summary>
		public string RunNext(DateTime now)
		{
			if (!InTimeSpan(now))
			{
				return null;
			}
			DataTable tasks = new DataTable();
			SqlHelper.Fill(strConn, tasks, "select TaskGuid, TypeName, MethodName, Arguments from HB_Task where State = 'W' and instr(lower(AccConnStr), lower(@p0)) > 0" +
				SELSARO.HBBB.BusinessFacade.TaskManageSystem.WAITING_ORDER + " limit 1", account);
			if (tasks.Rows.Count == 0)
			{
				return null;
			}
			DataRow task = tasks.Rows[0];
			string guid = Convert.ToString(task["TaskGuid"]);
			// 删除了的任务不再执行：只有仍在等待的任务能被取走
			if (SqlHelper.Execute(strConn, "update HB_Task set State = 'R' where TaskGuid = @p0 and State = 'W'", guid) != 1)
			{
				// If another caller claimed or removed the row first, the update affects 0 rows
				// and nothing runs; a later call looks again.
				return null;
			}
			string state = "F", message;
			try
			{
				object result = Execute(Convert.ToString(task["TypeName"]), Convert.ToString(task["MethodName"]), Convert.ToString(task["Arguments"]));
				// Only a returned false counts as failure; any other result, including null from a
				// void method, counts as finished.
				message = result is bool && !(bool)result ? "执行失败" : "执行完成";
				if (result is bool && !(bool)result)
				{
					state = "E";
				}
			}
			catch (Exception ex)
			{
				// Reflection wraps exceptions thrown by the task in TargetInvocationException, so
				// the inner message is the one worth storing.
				Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
				state = "E";
				message = inner.Message;
			}
			// Any exception from the task was caught above, so this update always runs after a
			// claim and the row leaves state R.
			SqlHelper.Execute(strConn, "update HB_Task set State = @p1, Message = @p2 where TaskGuid = @p0", guid, state, message.Length > 500 ? message.Substring(0, 500) : message);
			return guid;
		}

		/// <summary>按类型名找类型，读出参数，构造并调方法</summary>
		private static object Execute(string typeName, string methodName, string arguments)
		{
			Type type = FindType(typeName);
			object[] args = ReadArguments(arguments);
			Type[] types = Type.GetTypeArray(args);
			ConstructorInfo constructor = type.GetConstructor(types);
			// A single argument whose exact type has no constructor falls back to a constructor
			// taking object, as SubmitToQueue(object) has.
			if (constructor == null && args.Length == 1)
			{
				constructor = type.GetConstructor(new Type[] { typeof(object) });
			}
			if (constructor != null && args.Length > 0)
			{
				// Constructor style: e.g. one EliminationArgs builds the object, then the named
				// parameterless method runs.
				return type.GetMethod(methodName, Type.EmptyTypes).Invoke(constructor.Invoke(args), null);
			}
			// With no arguments, or no matching constructor, the default constructor is used and
			// the arguments go to the method instead.
			return type.GetMethod(methodName).Invoke(Activator.CreateInstance(type), args);
		}

		private static Type FindType(string typeName)
		{
			// Only assemblies already loaded are searched, in their current order; the first one
			// holding the full type name wins.
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(typeName);
				if (type != null)
				{
					return type;
				}
			}
			throw new TypeLoadException("找不到任务的类型 " + typeName);
		}

		/// <summary>参数为 object[] 的 XmlSerializer 序列化：其中各元素的类型（xsi:type）在本程序集中按名字找</summary>
		private static object[] ReadArguments(string xml)
		{
			if (xml == null || xml.Trim() == "")
			{
				return new object[0];
			}
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			ArrayList types = new ArrayList();
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlAttribute attribute = node.Attributes == null ? null : node.Attributes["type", "http://www.w3.org/2001/XMLSchema-instance"];
				// Prefixed xsi:type values refer to schema built-ins the serializer already knows;
				// only bare type names need lookup.
				if (attribute == null || attribute.Value.IndexOf(':') >= 0)
				{
					continue;
				}
				foreach (Type type in typeof(TaskQueue).Assembly.GetTypes())
				{
					// Matching is by simple name among public types, each added once, so the
					// serializer knows every element type of the object[].
					if (type.Name == attribute.Value && type.IsPublic && !types.Contains(type))
					{
						types.Add(type);
					}
				}
			}
			return (object[])new XmlSerializer(typeof(object[]), (Type[])types.ToArray(typeof(Type))).Deserialize(new StringReader(xml));
		}
	}
}
