/*
 * Builds the BasicIndex, ComplexIndex and SampleAlias tables. BasicIndex and SampleAlias come from
 * static helpers that other data sets also call, so their columns are the same wherever those
 * tables appear.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的指标定义：基础指标 BasicIndex（表 HB_BasicIndex）、复合指标 ComplexIndex
	/// （表 HB_ComplexIndex）和样表的单元别名 SampleAlias。
	/// </summary>
	public class IndexData : DataSet
	{
		public IndexData()
		{
			DataSetName = "IndexData";
			AddBasicIndex(this);
			DataTable complex = Tables.Add("ComplexIndex");
			complex.Columns.Add("ComplexIndexID", typeof(int));
			complex.Columns.Add("SampleID", typeof(int));
			complex.Columns.Add("ComplexIndexName", typeof(string));
			complex.Columns.Add("ComplexIndexCellCoor", typeof(string));
			complex.Columns.Add("ComplexIndexAlias", typeof(string));
			complex.Columns.Add("IsTotal", typeof(string));
			SampleEditData.AddSampleAlias(this);
		}

		/// <summary>
		/// Appends a BasicIndex table to any DataSet; DefineDraftData also calls it. Calling it on
		/// a set that already has a BasicIndex table throws DuplicateNameException.
		/// </summary>
		internal static void AddBasicIndex(DataSet data)
		{
			DataTable basic = data.Tables.Add("BasicIndex");
			basic.Columns.Add("BasicIndexID", typeof(int));
			basic.Columns.Add("SampleID", typeof(int));
			basic.Columns.Add("SheetID", typeof(int));
			basic.Columns.Add("BasicIndexName", typeof(string));
			basic.Columns.Add("BasicIndexCellCoor", typeof(string));
			basic.Columns.Add("BasicIndexAlias", typeof(string));
		}
	}
}
