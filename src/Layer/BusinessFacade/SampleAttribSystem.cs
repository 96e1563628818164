/*
 * Stores sample definitions in HB_SampleAttrib and moves them through the Apply states F
 * (unapplied), T (applied) and U (ceased). Every write matches the caller's SampleAttribStamp and
 * sets a new one from SampleEditSystem.NewStamp, so a write with an old stamp affects no row and
 * returns false. Reads share one select through Select. Deletion runs in a transaction and clears
 * dependent rows only after the sample row itself is gone.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表属性：一个单位定义的样表，未应用（F）时可改格式和删除，应用（T）后可停用（U）再启用；
	/// 每次修改都换新的时间戳，带旧时间戳的修改不做。
	/// </summary>
	public class SampleAttribSystem
	{
		/// <summary>
		/// Ends with a space so that where fragments can be appended directly. The left join keeps
		/// samples whose firm has no HB_Firm row.
		/// </summary>
		private const string SELECT_SQL = "select a.SampleAttribID, a.FirmCode, f.FirmName, a.SName, a.SType, a.SException, a.CreateFirmName, " +
			"date_format(a.CreateTime, '%Y-%m-%d %H:%i:%s') as CreateTime, a.Memo, a.Apply, a.SampleGuid, a.SampleAttribStamp " +
			"from HB_SampleAttrib a left join HB_Firm f on f.FirmCode = a.FirmCode ";

		/// <summary>删除样表时一并删除的、以样表号关联的表和列</summary>
		private static readonly string[] sampleTables = { "HB_CellContent.SampleAttribID", "HB_SheetAttrib.SampleAttribID", "HB_SampleAlias.SampleAttribID",
			"HB_SampleFormula.SampleAttribID", "HB_BasicIndex.SampleID", "HB_ComplexIndex.SampleID", "HB_DraftDefine.SampleID", "HB_InvestFetch.SampleID",
			"HB_SampleOperate.SampleID", "HB_Report.SampleID", "HB_AuditFormula.SampleID", "HB_AuditResult.SampleID" };

		private string strConn;

		public SampleAttribSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private SampleAttribData Select(string where, params object[] values)
		{
			SampleAttribData data = new SampleAttribData();
			SqlHelper.Fill(strConn, data.Tables["SampleAttrib"], SELECT_SQL + where, values);
			return data;
		}

		/// <summary>单位的一页样表（页号从 0 起），rowCount 为单位的样表总数</summary>
		public SampleAttribData GetSampleAttribList(string firmCode, out int rowCount, int pageIndex)
		{
			int lines = new HBBBSysParaSystem(strConn).LineNumPerPage;
			// rowCount counts the firm's samples in every Apply state, matching the unfiltered
			// page query below.
			rowCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleAttrib where FirmCode = @p0", firmCode));
			return Select("where a.FirmCode = @p0 order by a.SampleAttribID limit @p1, @p2", firmCode, Math.Max(pageIndex, 0) * lines, lines);
		}

		public SampleAttribData GetSampleAttribByID(int sampleAttribID)
		{
			return Select("where a.SampleAttribID = @p0", sampleAttribID);
		}

		/// <summary>单位可用的（已应用的）样表</summary>
		public SampleAttribData GetCanUsedSampleByFirmID(string firmCode)
		{
			return Select("where a.FirmCode = @p0 and a.Apply = 'T' order by a.SampleAttribID", firmCode);
		}

		/// <summary>单位用过的样表：已应用的和停用的</summary>
		public SampleAttribData GetUsedSampleByFirmID(string firmCode)
		{
			return Select("where a.FirmCode = @p0 and a.Apply <> 'F' order by a.SampleAttribID", firmCode);
		}

		/// <summary>新建样表：行中写回样表号、GUID 和时间戳</summary>
		public bool CreateSampleAttrib(SampleAttribData data)
		{
			// Only the first row is used; an empty table throws IndexOutOfRangeException before
			// any insert.
			DataRow row = data.Tables["SampleAttrib"].Rows[0];
			string guid = Guid.NewGuid().ToString();
			string stamp = SampleEditSystem.NewStamp();
			object id = SqlHelper.Scalar(strConn,
				"insert into HB_SampleAttrib (FirmCode, SName, SType, CreateFirmName, CreateTime, Memo, Apply, SampleGuid, SampleAttribStamp) " +
				"values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8); select last_insert_id()",
				row["FirmCode"], row["SName"], row["SType"], row["CreateFirmName"], row["CreateTime"], row["Memo"], row["Apply"], guid, stamp);
			// Writing back the id, GUID and stamp lets the caller make stamped updates without
			// re-reading.
			row["SampleAttribID"] = Convert.ToInt32(id);
			row["SampleGuid"] = guid;
			row["SampleAttribStamp"] = stamp;
			return true;
		}

		/// <summary>修改样表的名称、期间类型和说明（创建信息和应用状态不变）；成功时行中写回新时间戳</summary>
		public bool UpdateSampleAttrib(SampleAttribData data)
		{
			DataRow row = data.Tables["SampleAttrib"].Rows[0];
			string stamp = SampleEditSystem.NewStamp();
			// Zero rows means a changed stamp or a missing sample; the row then keeps its old
			// stamp.
			if (SqlHelper.Execute(strConn, "update HB_SampleAttrib set SName = @p2, SType = @p3, Memo = @p4, SampleAttribStamp = @p5 where SampleAttribID = @p0 and SampleAttribStamp = @p1",
				row["SampleAttribID"], row["SampleAttribStamp"], row["SName"], row["SType"], row["Memo"], stamp) != 1)
			{
				return false;
			}
			row["SampleAttribStamp"] = stamp;
			return true;
		}

		/// <summary>改变应用状态 from → to</summary>
		internal static bool ChangeApply(string connStr, int sampleAttribID, string stamp, string from, string to)
		{
			// The row must also still be in the from state, so for example ceasing an unapplied
			// sample changes nothing and returns false. The new stamp is not returned, so a caller
			// must re-read before its next stamped change.
			return SqlHelper.Execute(connStr, "update HB_SampleAttrib set Apply = @p3, SampleAttribStamp = @p4 where SampleAttribID = @p0 and SampleAttribStamp = @p1 and Apply = @p2",
				sampleAttribID, stamp, from, to, SampleEditSystem.NewStamp()) == 1;
		}

		/// <summary>停用已应用的样表</summary>
		public bool SampleCease(int sampleAttribID, string stamp)
		{
			return ChangeApply(strConn, sampleAttribID, stamp, "T", "U");
		}

		/// <summary>重新启用停用的样表</summary>
		public bool SampleEmploy(int sampleAttribID, string stamp)
		{
			return ChangeApply(strConn, sampleAttribID, stamp, "U", "T");
		}

		/// <summary>删除未应用的样表及其格式</summary>
		public bool DeleteSampleAttrib(int sampleAttribID, string stamp)
		{
			return Delete(sampleAttribID, stamp, "Apply = 'F'");
		}

		/// <summary>删除用过的（已应用或停用的）样表及其全部数据</summary>
		public bool DeleteUsedSample(int sampleAttribID, string stamp)
		{
			return Delete(sampleAttribID, stamp, "Apply <> 'F'");
		}

		/// <summary>
		/// applyCondition is pasted into the delete text and decides which Apply states may be
		/// deleted.
		/// </summary>
		private bool Delete(int sampleAttribID, string stamp, string applyCondition)
		{
			bool deleted = false;
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				deleted = SqlHelper.Execute(transaction, "delete from HB_SampleAttrib where SampleAttribID = @p0 and SampleAttribStamp = @p1 and " + applyCondition, sampleAttribID, stamp) == 1;
				if (deleted)
				{
					// Firm rows are removed through a join with HB_SampleOperate, so this must run
					// before the loop deletes those operations.
					SqlHelper.Execute(transaction, "delete f from HB_SampleOperateFirm f join HB_SampleOperate o on o.SampleOperateID = f.SampleOperateID where o.SampleID = @p0", sampleAttribID);
					foreach (string tableColumn in sampleTables)
					{
						string[] parts = tableColumn.Split('.');
						SqlHelper.Execute(transaction, "delete from " + parts[0] + " where " + parts[1] + " = @p0", sampleAttribID);
					}
				}
			});
			// deleted is set inside the delegate; it stays false when the stamp or state did not
			// match.
			return deleted;
		}

		/// <summary>单位可合并的（已应用的）样表</summary>
		public SampleAttribData GetCanConsolidationSampleByFirmID(string firmCode)
		{
			// Consolidation uses the same applied-only list.
			return GetCanUsedSampleByFirmID(firmCode);
		}
	}
}
