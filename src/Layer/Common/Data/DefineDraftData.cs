/*
 * Assembles the work-draft schema by reusing the CellContent, SheetAttrib, SampleFormula and
 * BasicIndex builders from SampleEditData and IndexData. It then adds its own SampleAlias and
 * DraftDefine tables.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 工作底稿定义：样表格式（CellContent、SheetAttrib、SampleFormula）、别名 SampleAlias
	/// （AliasID、SName、CellCoor、SType、SheetAttribID，按位置读取）、基础指标 BasicIndex
	/// 和底稿定义 DraftDefine（表 HB_DraftDefine，按位置读取）。
	/// </summary>
	public class DefineDraftData : DataSet
	{
		public DefineDraftData()
		{
			DataSetName = "DefineDraftData";
			SampleEditData.AddCellContent(this);
			SampleEditData.AddSheetAttrib(this);
			// This SampleAlias has SheetAttribID in place of the SampleAttribID column that
			// SampleEditData.AddSampleAlias adds. Calling that helper as well would throw
			// DuplicateNameException, because table names in a DataSet must be unique.
			DataTable alias = Tables.Add("SampleAlias");
			alias.Columns.Add("AliasID", typeof(int));
			alias.Columns.Add("SName", typeof(string));
			alias.Columns.Add("CellCoor", typeof(string));
			alias.Columns.Add("SType", typeof(string));
			alias.Columns.Add("SheetAttribID", typeof(int));
			SampleEditData.AddSampleFormula(this);
			IndexData.AddBasicIndex(this);
			// Readers take these columns by position, so adding a column anywhere but the end
			// shifts every later index.
			DataTable draft = Tables.Add("DraftDefine");
			draft.Columns.Add("DraftDefineID", typeof(int));
			draft.Columns.Add("DraftItemName", typeof(string));
			draft.Columns.Add("AliasName", typeof(string));
			draft.Columns.Add("SName", typeof(string));
			draft.Columns.Add("CellCoor", typeof(string));
			draft.Columns.Add("ShowType", typeof(string));
			draft.Columns.Add("ColidateItemCode", typeof(string));
			draft.Columns.Add("ColidateItemName", typeof(string));
			draft.Columns.Add("ColidateDirection", typeof(string));
			draft.Columns.Add("IsFormulaCell", typeof(string));
		}
	}
}
