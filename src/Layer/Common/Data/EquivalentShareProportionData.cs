/*
 * Defines a single RESTable, with constants for its name and its three columns, holding one row
 * per other firm.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 等效持股比例：表 RESTable，母公司对合并范围中每个其他单位的等效持股比例（ShareProportion 为小数，0.6 即 60%）。
	/// </summary>
	public class EquivalentShareProportionData : DataSet
	{
		public const string RESTable = "RESTable";
		public const string C_OtherFirmCode = "OtherFirmCode";
		public const string C_OtherFirmName = "OtherFirmName";
		public const string C_ShareProportion = "ShareProportion";

		public EquivalentShareProportionData()
		{
			DataSetName = "EquivalentShareProportionData";
			DataTable table = Tables.Add(RESTable);
			table.Columns.Add(C_OtherFirmCode, typeof(string));
			table.Columns.Add(C_OtherFirmName, typeof(string));
			// Decimal keeps proportions such as 0.35 exact, so 0.35 × 1000 gives 350 with no
			// binary rounding.
			table.Columns.Add(C_ShareProportion, typeof(decimal));
		}
	}
}
