/*
 * Defines a SampleAssignStat table with two integer counts per sample alongside its name, its type
 * and its owning firm; it has no keys or rows.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 单位样表的下发统计：表 SampleAssignStat。AssignCount 下发次数，retrievableFirmCount 下发到的单位数；
	/// Hypo_FirmCode/Hypo_FirmName 为样表所属单位。
	/// </summary>
	public class SampleAssignStatData : DataSet
	{
		public SampleAssignStatData()
		{
			DataSetName = "SampleAssignStatData";
			DataTable table = Tables.Add("SampleAssignStat");
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("SName", typeof(string));
			table.Columns.Add("SType", typeof(string));
			// Both counts are int columns. Readers must match the Hypo_ firm column names exactly
			// as written.
			table.Columns.Add("AssignCount", typeof(int));
			table.Columns.Add("retrievableFirmCount", typeof(int));
			table.Columns.Add("Hypo_FirmName", typeof(string));
			table.Columns.Add("Hypo_FirmCode", typeof(string));
		}
	}
}
