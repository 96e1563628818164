/*
 * Manages consolidation sorts (HB_ConsolidateSort) through SqlHelper. Reads share one join query
 * with the sample attributes and differ only in their where clause. Create inserts a row and
 * writes the new id and stamp back into the caller's row. Update changes only the memo, under a
 * stamp check. Delete runs in a transaction that removes the sort only when no instance uses it,
 * then clears the sort's first-period data.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并分类：单位为一个样表定义的合并方案（HB_ConsolidateSort），同一样表下名称不重复。有合并实例的分类不能删除；
	/// 每次修改都换新的时间戳，带旧时间戳的修改和删除不做。
	/// </summary>
	public class ConsolidateSortSystem
	{
		/// <summary>
		/// The left join keeps a sort whose sample row is missing, with a null SampleName and
		/// SampleType. The trailing space lets the where clause be appended.
		/// </summary>
		private const string SELECT_SQL = "select s.ID, s.FirmCode, s.SampleID, a.SName as SampleName, a.SType as SampleType, s.SortName, s.Creater, s.CreateTime, " +
			"s.Memo, s.HasReportFirstData, s.SortStamp from HB_ConsolidateSort s left join HB_SampleAttrib a on a.SampleAttribID = s.SampleID ";

		private string strConn;

		public ConsolidateSortSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private ConsolidateSortData Select(string where, params object[] values)
		{
			ConsolidateSortData data = new ConsolidateSortData();
			SqlHelper.Fill(strConn, data.Tables[ConsolidateSortData.CONSOLIDATESORT], SELECT_SQL + where, values);
			return data;
		}

		/// <summary>单位一个样表的合并分类</summary>
		public ConsolidateSortData GetConsolidateSortListBySampleID(string firmCode, string sampleID)
		{
			// The id strings are turned into integers with HBBBString.GetInt before they are
			// bound.
			return Select("where s.FirmCode = @p0 and s.SampleID = @p1 order by s.ID", firmCode, Common.Util.HBBBString.GetInt(sampleID));
		}

		public ConsolidateSortData GetConsolidateSortByID(string firmCode, string sortID)
		{
			return Select("where s.FirmCode = @p0 and s.ID = @p1", firmCode, Common.Util.HBBBString.GetInt(sortID));
		}

		public ConsolidateSortData GetConsolidateSortBySortName(string firmCode, string sampleID, string sortName)
		{
			return Select("where s.FirmCode = @p0 and s.SampleID = @p1 and s.SortName = @p2", firmCode, Common.Util.HBBBString.GetInt(sampleID), sortName);
		}

		/// <summary>新建合并分类（期初数据未录入）：行中写回分类号和时间戳</summary>
		public bool CreateConsolidateSort(string firmCode, ConsolidateSortData data)
		{
			DataRow row = data.Tables[ConsolidateSortData.CONSOLIDATESORT].Rows[0];
			string stamp = SampleEditSystem.NewStamp();
			// HasReportFirstData starts at 0. The same command returns last_insert_id, which
			// becomes the row's ID.
			object id = SqlHelper.Scalar(strConn, "insert into HB_ConsolidateSort (FirmCode, SampleID, SortName, Creater, CreateTime, Memo, HasReportFirstData, SortStamp) " +
				"values (@p0, @p1, @p2, @p3, @p4, @p5, 0, @p6); select last_insert_id()",
				firmCode, row["SampleID"], row["SortName"], row["Creater"], row["CreateTime"], row["Memo"], stamp);
			row["ID"] = Convert.ToInt32(id);
			row["SortStamp"] = stamp;
			// The method returns true once the insert has produced an id. The caller's row then
			// holds the stored ID and SortStamp.
			return true;
		}

		/// <summary>修改合并分类的说明（名称、创建信息和期初数据标志不变）；成功时行中写回新时间戳</summary>
		public bool UpdateConsolidateSort(string firmCode, ConsolidateSortData data)
		{
			DataRow row = data.Tables[ConsolidateSortData.CONSOLIDATESORT].Rows[0];
			string stamp = SampleEditSystem.NewStamp();
			// The match needs id, firm and the caller's stamp. Any other count than one leaves the
			// row's old stamp in place and returns false.
			if (SqlHelper.Execute(strConn, "update HB_ConsolidateSort set Memo = @p3, SortStamp = @p4 where ID = @p0 and FirmCode = @p1 and SortStamp = @p2",
				row["ID"], firmCode, row["SortStamp"], row["Memo"], stamp) != 1)
			{
				return false;
			}
			row["SortStamp"] = stamp;
			return true;
		}

		/// <summary>删除合并分类及其期初数据；有合并实例或时间戳不符时不删，返回 false</summary>
		public bool DeleteConsolidateSortBySortID(string firmCode, string sampleID, string sortID, string sortStamp)
		{
			int id = Common.Util.HBBBString.GetInt(sortID);
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// The not exists test counts instances of this sort id under any firm. A sort with
				// even one instance, or a mismatched firm, sample or stamp, deletes nothing and
				// returns false.
				if (SqlHelper.Execute(transaction, "delete from HB_ConsolidateSort where ID = @p0 and FirmCode = @p1 and SampleID = @p2 and SortStamp = @p3 " +
					"and not exists (select 1 from HB_ConsolidateInstance i where i.SortID = @p0)", id, firmCode, Common.Util.HBBBString.GetInt(sampleID), sortStamp) != 1)
				{
					return false;
				}
				// The first-period data is removed only after the sort row itself was deleted,
				// inside the same transaction.
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateFirstData where SortID = @p0", id);
				return true;
			});
		}
	}
}
