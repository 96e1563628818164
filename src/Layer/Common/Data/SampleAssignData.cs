/*
 * Defines one wide SampleOperate table whose seventeen columns serve several queries. Any column a
 * query does not fill stays DBNull in its rows.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样本的下发和下放（表 HB_SampleOperate、HB_SampleOperateFirm）：表 SampleOperate。各查询只填其中用到的列：
	/// 一次操作（SampleOperateID、AssignTime、OperatorID、ReportNotice、IsMustAudite、TableStamp、FirmCount），
	/// 下发到的单位（retrievableFirmCode/Name，可下放的单位为 reportFirmCode/Name），单位收到的样表
	/// （SampleID、SampleGUID、SName、SType、AssignFirmCode/Name）。
	/// </summary>
	public class SampleAssignData : DataSet
	{
		public SampleAssignData()
		{
			DataSetName = "SampleAssignData";
			// The table name is written here as a literal and also defined as
			// SampleOperateTable.TABLE_NAME. The two must stay equal, or lookups through that
			// constant will not find this table.
			DataTable table = Tables.Add("SampleOperate");
			table.Columns.Add("SampleOperateID", typeof(int));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("SampleGUID", typeof(string));
			table.Columns.Add("SName", typeof(string));
			table.Columns.Add("SType", typeof(string));
			table.Columns.Add("AssignFirmCode", typeof(string));
			table.Columns.Add("AssignFirmName", typeof(string));
			table.Columns.Add("AssignTime", typeof(string));
			table.Columns.Add("OperatorID", typeof(string));
			table.Columns.Add("ReportNotice", typeof(string));
			// IsMustAudite is a string flag, and FirmCount is the only integer column apart from
			// the two IDs.
			table.Columns.Add("IsMustAudite", typeof(string));
			table.Columns.Add("TableStamp", typeof(string));
			table.Columns.Add("FirmCount", typeof(int));
			table.Columns.Add("retrievableFirmCode", typeof(string));
			table.Columns.Add("retrievableFirmName", typeof(string));
			table.Columns.Add("reportFirmCode", typeof(string));
			table.Columns.Add("reportFirmName", typeof(string));
		}
	}
}
