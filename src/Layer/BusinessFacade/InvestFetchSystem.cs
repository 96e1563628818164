/*
 * Reads and replaces the investment-fetch rows of one sample in HB_InvestFetch. The read joins
 * each row to its sample and to the consolidation items of the firm that owns the sample. The
 * write deletes every row of the sample and inserts the rows of the given table, all on one
 * transaction.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表底稿的投资取数定义（表 HB_InvestFetch）；合并科目名称取自样表所属单位的合并科目。
	/// </summary>
	public class InvestFetchSystem
	{
		private string strConn;

		public InvestFetchSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		public InvestFetchData GetInvestFetchAndConItemDataBySampleID(int sampleID)
		{
			InvestFetchData data = new InvestFetchData();
			// The left join keeps rows whose code has no item for the owner firm. For those rows
			// coalesce falls back to the name stored on the row itself.
			SqlHelper.Fill(strConn, data.Tables["InvestFetch"], "select f.ItemID, f.SampleID, f.ConsolidateItemCode, coalesce(i.ConsolidateItemName, f.ConsolidateItemName) as ConsolidateItemName, f.AliasName, f.CellCoor, f.Type " +
				"from HB_InvestFetch f join HB_SampleAttrib a on a.SampleAttribID = f.SampleID left join HB_ConsolidateItem i on i.FirmCode = a.FirmCode and i.ConsolidateItemCode = f.ConsolidateItemCode " +
				"where f.SampleID = @p0 order by f.ItemID", sampleID);
			return data;
		}

		/// <summary>替换样表的投资取数定义</summary>
		public bool UpdateSampleInvestFetchData(int sampleID, InvestFetchData data)
		{
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SqlHelper.Execute(transaction, "delete from HB_InvestFetch where SampleID = @p0", sampleID);
				foreach (DataRow row in data.Tables["InvestFetch"].Rows)
				{
					// ItemID is not supplied, and the sampleID argument is written in place of any
					// SampleID carried in the rows.
					SqlHelper.Execute(transaction, "insert into HB_InvestFetch (SampleID, ConsolidateItemCode, ConsolidateItemName, AliasName, CellCoor, Type) values (@p0, @p1, @p2, @p3, @p4, @p5)",
						sampleID, row["ConsolidateItemCode"], row["ConsolidateItemName"], row["AliasName"], row["CellCoor"], row["Type"]);
				}
			});
			return true;
		}
	}
}
