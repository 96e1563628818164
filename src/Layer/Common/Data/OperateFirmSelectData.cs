/*
 * Defines a UserFirmTable of firm code and name, with IsAnalyse and IsDefault stored as strings
 * rather than bools; DataSetName keeps the DataSet default.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 用户可操作的账套。
	/// </summary>
	public class OperateFirmSelectData : DataSet
	{
		public OperateFirmSelectData()
		{
			DataTable table = Tables.Add("UserFirmTable");
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("FirmName", typeof(string));
			table.Columns.Add("IsAnalyse", typeof(string));
			table.Columns.Add("IsDefault", typeof(string));
		}
	}
}
