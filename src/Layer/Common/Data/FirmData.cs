using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 单位（表 HB_Firm）：表 Company，cComCode 编码，cComAbbName 简称。
	/// </summary>
	public class FirmData : DataSet
	{
		public FirmData()
		{
			DataTable table = Tables.Add("Company");
			table.Columns.Add("cComCode", typeof(string));
			table.Columns.Add("cComAbbName", typeof(string));
		}
	}
}
