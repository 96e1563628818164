/*
 * Builds the sample-format schema from four internal static helpers, each of which adds one table
 * to a given DataSet. The constructor calls all four. DefineDraftData, IndexData and
 * SampleFormulaData reuse some of them, so the shared tables keep one column layout.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表格式：表 CellContent（表格文件内容，CellContentStamp 即样表的时间戳）、
	/// SheetAttrib（表页）、SampleAlias（单元别名）、SampleFormula（公式）。
	/// </summary>
	public class SampleEditData : DataSet
	{
		public SampleEditData()
		{
			DataSetName = "SampleEditData";
			AddCellContent(this);
			AddSheetAttrib(this);
			AddSampleAlias(this);
			AddSampleFormula(this);
		}

		/// <summary>
		/// Each helper calls Tables.Add with a fixed name, so calling the same helper twice on one
		/// set throws DuplicateNameException.
		/// </summary>
		internal static void AddCellContent(DataSet data)
		{
			DataTable table = data.Tables.Add("CellContent");
			table.Columns.Add("SampleAttribID", typeof(int));
			// Content holds raw bytes as a byte[] column, and CellContentStamp is stored beside it
			// as a string.
			table.Columns.Add("Content", typeof(byte[]));
			table.Columns.Add("CellContentStamp", typeof(string));
		}

		internal static void AddSheetAttrib(DataSet data)
		{
			DataTable table = data.Tables.Add("SheetAttrib");
			table.Columns.Add("SheetAttribID", typeof(int));
			table.Columns.Add("SampleAttribID", typeof(int));
			table.Columns.Add("SName", typeof(string));
			table.Columns.Add("SOrder", typeof(int));
			table.Columns.Add("Symbol", typeof(string));
			// SOrder and CaleOrder are separate integers, so a sheet can keep two independent
			// orderings.
			table.Columns.Add("CaleOrder", typeof(int));
		}

		internal static void AddSampleAlias(DataSet data)
		{
			DataTable table = data.Tables.Add("SampleAlias");
			table.Columns.Add("AliasID", typeof(int));
			table.Columns.Add("SampleAttribID", typeof(int));
			table.Columns.Add("SName", typeof(string));
			table.Columns.Add("CellCoor", typeof(string));
			table.Columns.Add("SType", typeof(string));
		}

		internal static void AddSampleFormula(DataSet data)
		{
			DataTable table = data.Tables.Add("SampleFormula");
			table.Columns.Add("FormulaID", typeof(int));
			table.Columns.Add("SampleAttribID", typeof(int));
			table.Columns.Add("FType", typeof(string));
			table.Columns.Add("Content", typeof(string));
			table.Columns.Add("UseFirmID", typeof(string));
		}
	}
}
