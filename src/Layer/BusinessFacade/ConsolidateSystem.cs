using System;
using System.Data;
using SELSARO.HBBB.Common.DataAccess;
using System.Xml.Serialization;
using System.IO;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并。这里只有 ReportService.GetConsolidateString 和排队生成抵销分录（SubmitTask）所用的方法：合并结果由合并部分（执行合并）生成，
	/// 它还没有时没有合并数据，结果为空的 DataSet。
	/// </summary>
	public class ConsolidateSystem
	{
		private string strConn;

		public ConsolidateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表一期的合并数据（表页 sheetIDString、别名 aliaString、版本 version）的 XML</summary>
		public string GetConsolidateString(string period, string sampleID, string sheetIDString, string aliaString, string version)
		{
			return new DataSet("NewDataSet").GetXml();
		}

		/// <summary>
		/// 提交一个任务给任务队列（UFSYSTEM 的 HB_Task，状态 W 等待）：队列以 arguments 构造 assemblyName 中的 typeName，再调 methodName。
		/// arguments 以 XML 保存（object[] 的 XmlSerializer 序列化）。
		/// </summary>
		public bool SubmitTask(string sysConnStr, string taskGuid, string taskName, string userCode, string firmName, DateTime submitTime, string memo,
			string mobile, string email, string assemblyName, string typeName, string methodName, object[] arguments, string accConnStr)
		{
			Type[] types = new Type[arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
			{
				types[i] = arguments[i].GetType();
			}
			StringWriter writer = new StringWriter();
			new XmlSerializer(typeof(object[]), types).Serialize(writer, arguments);
			return SqlHelper.Execute(sysConnStr, "insert into HB_Task (TaskGuid, TaskName, UserCode, FirmName, SubmitTime, Memo, Mobile, Email, AssemblyName, TypeName, MethodName, " +
				"Arguments, AccConnStr, State) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, 'W')", taskGuid, taskName, userCode, firmName, submitTime,
				memo, mobile, email, assemblyName, typeName, methodName, writer.ToString(), accConnStr) == 1;
		}

	}
}
