/*
 * Loads and replaces index definitions for a sample into the tables of IndexData. Reads fill
 * BasicIndex, optionally ComplexIndex, and SampleAlias, and IndexSearchesSystem uses the basic
 * aliases when resolving index names. A replacement deletes every index of one kind for the sample
 * and inserts the given rows inside one transaction.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表的基础指标（表 HB_BasicIndex）和复合指标（表 HB_ComplexIndex）。
	/// </summary>
	public class IndexDefineSystem
	{
		private string strConn;

		public IndexDefineSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>定义指标所需的数据：基础指标和别名，type 为 complex 时再加复合指标</summary>
		public IndexData GetDefineIndexNeedDataBySampleID(int sampleID, string type)
		{
			IndexData data = new IndexData();
			SqlHelper.Fill(strConn, data.Tables["BasicIndex"], "select BasicIndexID, SampleID, SheetID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias from HB_BasicIndex where SampleID = @p0 order by BasicIndexID", sampleID);
			// Any type other than "complex" leaves the ComplexIndex table empty;
			// IndexSearchesSystem passes "basic" to get only basic indexes and aliases.
			if (type == "complex")
			{
				SqlHelper.Fill(strConn, data.Tables["ComplexIndex"], "select ComplexIndexID, SampleID, ComplexIndexName, ComplexIndexCellCoor, ComplexIndexAlias, IsTotal from HB_ComplexIndex where SampleID = @p0 order by ComplexIndexID", sampleID);
			}
			// Aliases are matched on SampleAttribID, so the sample ID doubles as the sample
			// attribute ID here.
			SqlHelper.Fill(strConn, data.Tables["SampleAlias"], "select AliasID, SampleAttribID, SName, CellCoor, SType from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", sampleID);
			return data;
		}

		/// <summary>替换样表的基础指标（operateType 为 Basic）或复合指标（Complex）</summary>
		public bool UpdateSampleDefinedIndexData(int sampleID, string operateType, IndexData data)
		{
			bool basic = operateType == "Basic";
			// An unknown operateType returns false before any database work, so nothing is
			// deleted.
			if (!basic && operateType != "Complex")
			{
				return false;
			}
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Delete and inserts share one transaction, so a failing insert leaves the old
				// indexes in place. IDs in the given rows are not written, because new rows get
				// fresh IDs from the database.
				SqlHelper.Execute(transaction, "delete from " + (basic ? "HB_BasicIndex" : "HB_ComplexIndex") + " where SampleID = @p0", sampleID);
				foreach (DataRow row in data.Tables[basic ? "BasicIndex" : "ComplexIndex"].Rows)
				{
					if (basic)
					{
						SqlHelper.Execute(transaction, "insert into HB_BasicIndex (SampleID, SheetID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias) values (@p0, @p1, @p2, @p3, @p4)",
							sampleID, row["SheetID"], row["BasicIndexName"], row["BasicIndexCellCoor"], row["BasicIndexAlias"]);
					}
					else
					{
						SqlHelper.Execute(transaction, "insert into HB_ComplexIndex (SampleID, ComplexIndexName, ComplexIndexCellCoor, ComplexIndexAlias, IsTotal) values (@p0, @p1, @p2, @p3, @p4)",
							sampleID, row["ComplexIndexName"], row["ComplexIndexCellCoor"], row["ComplexIndexAlias"], row["IsTotal"]);
					}
				}
			});
			return true;
		}

		/// <summary>表页（号）上定义的基础指标（表 BasicIndex）</summary>
		public IndexData GetDefinedIndexDataBySheetIDList(string[] sheetIDs)
		{
			IndexData data = new IndexData();
			// One query per sheet, each appending to the same BasicIndex table. The rows are
			// grouped in the order of sheetIDs and sorted by ID within each sheet.
			foreach (string id in sheetIDs)
			{
				SqlHelper.Fill(strConn, data.Tables["BasicIndex"], "select BasicIndexID, SampleID, SheetID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias from HB_BasicIndex where SheetID = @p0 order by BasicIndexID",
					SELSARO.HBBB.Common.Util.HBBBString.GetInt(id));
			}
			return data;
		}
	}
}
