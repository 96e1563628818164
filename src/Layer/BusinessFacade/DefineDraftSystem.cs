/*
 * Loads and saves a sample's working-draft definitions together with the sample layout data the
 * draft editor needs. The three getters share FillDraft and the SampleEditSystem fill helpers and
 * differ only in which tables of DefineDraftData they fill. UpdateSampleDefineDraftData wraps
 * SaveDraft in a transaction. SaveDraft is internal static and takes the transaction as an
 * argument, so it can also run inside a transaction opened elsewhere.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表的工作底稿定义（表 HB_DraftDefine）及定义时要用的样表格式、别名、公式和基础指标。
	/// </summary>
	public class DefineDraftSystem
	{
		private string strConn;

		public DefineDraftSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private void FillDraft(DataTable table, int sampleID)
		{
			// Rows are ordered by cell coordinate and then by ID, so several definitions on one
			// cell keep their insertion order.
			SqlHelper.Fill(strConn, table, "select DraftDefineID, DraftItemName, AliasName, SName, CellCoor, ShowType, ColidateItemCode, ColidateItemName, ColidateDirection, IsFormulaCell " +
				"from HB_DraftDefine where SampleID = @p0 order by CellCoor, DraftDefineID", sampleID);
		}

		/// <summary>定义底稿所需的全部数据：格式、表页、别名、公式、基础指标和已有的底稿定义</summary>
		public DefineDraftData GetDefineSampleDraftNeedDataBySampleID(int sampleID)
		{
			// Reuses the layout loading, then adds basic indices and saved drafts to the same
			// DataSet.
			DefineDraftData data = GetDefineSampleDraftDataBySampleID(sampleID);
			SqlHelper.Fill(strConn, data.Tables["BasicIndex"], "select BasicIndexID, SampleID, SheetID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias from HB_BasicIndex where SampleID = @p0 order by BasicIndexID", sampleID);
			FillDraft(data.Tables["DraftDefine"], sampleID);
			return data;
		}

		/// <summary>样表的格式、表页、别名和公式</summary>
		public DefineDraftData GetDefineSampleDraftDataBySampleID(int sampleID)
		{
			DefineDraftData data = new DefineDraftData();
			SampleEditSystem.FillCellContent(strConn, data.Tables["CellContent"], sampleID);
			SampleEditSystem.FillSheets(strConn, data.Tables["SheetAttrib"], sampleID);
			SqlHelper.Fill(strConn, data.Tables["SampleAlias"], "select AliasID, SName, CellCoor, SType, SheetAttribID from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", sampleID);
			SampleEditSystem.FillFormulas(strConn, data.Tables["SampleFormula"], sampleID);
			return data;
		}

		/// <summary>样表的格式和已保存的底稿定义</summary>
		public DefineDraftData GetSampleDefinedDraftDataBySampleID(int sampleID)
		{
			// Loads only the cell layout and the drafts; no aliases, formulas or basic indices.
			DefineDraftData data = new DefineDraftData();
			SampleEditSystem.FillCellContent(strConn, data.Tables["CellContent"], sampleID);
			FillDraft(data.Tables["DraftDefine"], sampleID);
			return data;
		}

		/// <summary>替换样表的底稿定义</summary>
		public bool UpdateSampleDefineDraftData(int sampleID, DefineDraftData data)
		{
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SaveDraft(transaction, sampleID, data.Tables["DraftDefine"]);
			});
			return true;
		}

		internal static void SaveDraft(MySqlTransaction transaction, int sampleID, DataTable drafts)
		{
			// Delete-then-insert replaces the whole definition, so an empty drafts table leaves
			// the sample with no drafts.
			SqlHelper.Execute(transaction, "delete from HB_DraftDefine where SampleID = @p0", sampleID);
			foreach (DataRow row in drafts.Rows)
			{
				// Columns are read by position 1 to 9, so the table must keep FillDraft's column
				// order with DraftDefineID at 0. That ID is never written, and the sampleID
				// argument is used instead of any value in the row.
				SqlHelper.Execute(transaction, "insert into HB_DraftDefine (SampleID, DraftItemName, AliasName, SName, CellCoor, ShowType, ColidateItemCode, ColidateItemName, ColidateDirection, IsFormulaCell) " +
					"values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
					sampleID, row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9]);
			}
		}

		/// <summary>样表的投资取数定义中的合并科目（表 InvestFetch：AliasName、ConsolidateItemName 等）</summary>
		public InvestFetchData GetInvestConsolidateItemFetchData(int sampleID)
		{
			// Delegates to InvestFetchSystem with the same connection.
			return new InvestFetchSystem(strConn).GetInvestFetchAndConItemDataBySampleID(sampleID);
		}
	}
}
