/*
 * Reads, creates, updates and deletes consolidation instances and their member firm lists through
 * SqlHelper. Every read goes through Select, which appends a where clause to one shared join query
 * and can also load the member rows of each instance it finds. Each write runs inside a
 * SqlHelper.Transaction delegate, and the method returns the delegate's result. Update and delete
 * guard against concurrent edits by matching the stored stamp and treating an affected-row count
 * other than one as a conflict. Create and update write the new id and stamp back into the
 * caller's DataRow only when the delegate returned true.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并实例：合并分类一期的实例（HB_ConsolidateInstance，每个分类每期一个），及其合并范围
	/// （HB_ConsolidateInstanceSon）。每次修改都换新的时间戳，带旧时间戳的修改和删除不做。
	/// </summary>
	public class ConsolidateInstanceSystem
	{
		/// <summary>
		/// The left joins keep an instance even when its sort or sample row is missing; SortName
		/// and SampleName then come back null. During is formatted as yyyy-mm-dd text for
		/// PeriodName and PeriodDate. The trailing space lets a where clause be appended directly.
		/// </summary>
		private const string SELECT_SQL = "select i.ID, i.FirmCode, i.SampleID, a.SName as SampleName, a.SType as SampleType, i.SortID, s.SortName, " +
			"date_format(i.During, '%Y-%m-%d') as During, i.FatherFirmCode, i.FatherFirmName, i.IfConsolidated, i.IfEliminationRelate, i.IfRate, i.InstanceStamp " +
			"from HB_ConsolidateInstance i left join HB_ConsolidateSort s on s.ID = i.SortID left join HB_SampleAttrib a on a.SampleAttribID = i.SampleID ";

		private string strConn;

		public ConsolidateInstanceSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>按条件取实例（期间名称按样表类型），withSon 为 true 时一并取其合并范围</summary>
		private ConsolidateInstanceData Select(bool withSon, string where, params object[] values)
		{
			ConsolidateInstanceData data = new ConsolidateInstanceData();
			DataTable table = data.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE];
			SqlHelper.Fill(strConn, table, SELECT_SQL + where, values);
			foreach (DataRow row in table.Rows)
			{
				// The display period is computed for each row from the sample type and the
				// formatted During text, so it exists only in the DataSet and is never read from
				// the table.
				row[ConsolidateInstanceData.C_DuringInPage] = ReportSystem.PeriodName(HBBBString.ToString(row["SampleType"]), HBBBString.ToString(row["During"]));
				if (withSon)
				{
					// Member rows of every instance found are added to the one son table.
					// InstanceID is what tells them apart when a query returns several instances.
					SqlHelper.Fill(strConn, data.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCESON],
						"select InstanceID, JoinFirmCode, JoinFirmName, ReportFirmStamp from HB_ConsolidateInstanceSon where InstanceID = @p0 order by JoinFirmCode", row["ID"]);
				}
			}
			return data;
		}

		/// <summary>合并分类的实例，近的期间在前</summary>
		public ConsolidateInstanceData GetConsolidateInstanceListBySortID(string firmCode, string sortID)
		{
			return Select(false, "where i.FirmCode = @p0 and i.SortID = @p1 order by i.During desc", firmCode, HBBBString.GetInt(sortID));
		}

		/// <summary>一个实例及其合并范围；没有时两表都为空</summary>
		public ConsolidateInstanceData GetConsolidateInstanceByID(string firmCode, string instanceID)
		{
			return Select(true, "where i.FirmCode = @p0 and i.ID = @p1", firmCode, HBBBString.GetInt(instanceID));
		}

		/// <summary>合并分类在一期的实例及其合并范围</summary>
		public ConsolidateInstanceData GetConsolidateInstanceByPeriod(string firmCode, string sampleID, string sortID, string period)
		{
			// The period text is converted with PeriodDate so that it compares against the date
			// column During.
			return Select(true, "where i.FirmCode = @p0 and i.SampleID = @p1 and i.SortID = @p2 and i.During = @p3",
				firmCode, HBBBString.GetInt(sampleID), HBBBString.GetInt(sortID), ReportStateSystem.PeriodDate(period));
		}

		/// <summary>新建实例及其合并范围；该分类这一期已有实例时不建，返回 false。行中写回实例号和时间戳</summary>
		public bool CreateConsolidataInstance(string firmCode, ConsolidateInstanceData data)
		{
			// Only the first instance row is used, and the table must hold one, or Rows[0] throws.
			DataRow row = data.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE].Rows[0];
			// The stamp is made before the transaction so the same value goes to the database and
			// back into the row.
			string stamp = SampleEditSystem.NewStamp();
			int id = 0;
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// The duplicate check looks only at SortID and During, and it runs in the same
				// transaction before the insert. When it finds a row, nothing is written and done
				// is false.
				if (Convert.ToInt32(SqlHelper.Scalar(transaction, "select count(*) from HB_ConsolidateInstance where SortID = @p0 and During = @p1",
					row["SortID"], ReportStateSystem.PeriodDate(HBBBString.ToString(row["During"])))) > 0)
				{
					return false;
				}
				// The insert and last_insert_id run as one command, so Scalar returns the
				// generated instance id.
				id = Convert.ToInt32(SqlHelper.Scalar(transaction, "insert into HB_ConsolidateInstance (FirmCode, SampleID, SortID, During, FatherFirmCode, FatherFirmName, " +
					"IfConsolidated, IfEliminationRelate, IfRate, InstanceStamp) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9); select last_insert_id()",
					firmCode, row["SampleID"], row["SortID"], ReportStateSystem.PeriodDate(HBBBString.ToString(row["During"])), row["FatherFirmCode"], row["FatherFirmName"],
					row["IfConsolidated"], row["IfEliminationRelate"], row["IfRate"], stamp));
				SaveSons(transaction, id, data);
				return true;
			});
			if (done)
			{
				row["ID"] = id;
				row["InstanceStamp"] = stamp;
			}
			return done;
		}

		/// <summary>修改实例的母公司和合并范围（期间不变）；时间戳不符时不改，返回 false。成功时行中写回新时间戳</summary>
		public bool UpdateConsolidateInstance(string firmCode, string sampleID, ConsolidateInstanceData data)
		{
			DataRow row = data.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE].Rows[0];
			int id = HBBBString.GetInt(HBBBString.ToString(row["ID"]));
			string stamp = SampleEditSystem.NewStamp();
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Parameters bind by name, so @p0 to @p3 are the key and the old stamp, and @p4 to
				// @p6 are the new values. Because InstanceStamp always gets a new value, a
				// matching row always counts as one affected row. Zero means the stamp was stale
				// or the instance does not exist.
				if (SqlHelper.Execute(transaction, "update HB_ConsolidateInstance set FatherFirmCode = @p4, FatherFirmName = @p5, InstanceStamp = @p6 " +
					"where ID = @p0 and FirmCode = @p1 and SampleID = @p2 and InstanceStamp = @p3",
					id, firmCode, HBBBString.GetInt(sampleID), row["InstanceStamp"], row["FatherFirmCode"], row["FatherFirmName"], stamp) != 1)
				{
					return false;
				}
				// The member list is replaced as a whole, by deleting every son row and
				// reinserting the DataSet's son rows.
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateInstanceSon where InstanceID = @p0", id);
				SaveSons(transaction, id, data);
				return true;
			});
			if (done)
			{
				row["InstanceStamp"] = stamp;
			}
			return done;
		}

		/// <summary>
		/// The son table is read in full, so every member row in the DataSet is attached to the
		/// given id. With insert ignore, a row that clashes with an existing key is skipped instead
		/// of failing the transaction.
		/// </summary>
		private static void SaveSons(MySqlTransaction transaction, int id, ConsolidateInstanceData data)
		{
			foreach (DataRow son in data.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCESON].Rows)
			{
				SqlHelper.Execute(transaction, "insert ignore into HB_ConsolidateInstanceSon (InstanceID, JoinFirmCode, JoinFirmName, ReportFirmStamp) values (@p0, @p1, @p2, @p3)",
					id, son["JoinFirmCode"], son["JoinFirmName"], son["ReportFirmStamp"]);
			}
		}

		/// <summary>删除实例及其合并范围；时间戳不符时不删，返回 false</summary>
		public bool DeleteConsolidateInstance(string firmCode, string sampleID, string sortID, string instanceID, string period, string instanceStamp)
		{
			int id = HBBBString.GetInt(instanceID);
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Member rows are removed only after this delete matched exactly one instance on
				// id, firm, sample, sort and stamp.
				if (SqlHelper.Execute(transaction, "delete from HB_ConsolidateInstance where ID = @p0 and FirmCode = @p1 and SampleID = @p2 and SortID = @p3 and InstanceStamp = @p4",
					id, firmCode, HBBBString.GetInt(sampleID), HBBBString.GetInt(sortID), instanceStamp) != 1)
				{
					return false;
				}
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateInstanceSon where InstanceID = @p0", id);
				return true;
			});
		}
	}
}
