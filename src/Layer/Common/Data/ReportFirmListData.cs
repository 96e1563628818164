/*
 * Defines a ReportFirmList table of three string columns. ProcessStamp is therefore compared as
 * text, and the rows carry no key or ordering.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的报告单位：表 ReportFirmList（ReportFirmCode、ReportFirmName；ProcessStamp 为其报表的时间戳）。
	/// </summary>
	public class ReportFirmListData : DataSet
	{
		public ReportFirmListData()
		{
			DataSetName = "ReportFirmListData";
			DataTable table = Tables.Add("ReportFirmList");
			table.Columns.Add("ReportFirmCode", typeof(string));
			table.Columns.Add("ReportFirmName", typeof(string));
			table.Columns.Add("ProcessStamp", typeof(string));
		}
	}
}
