using System;
using System.Data;
using System.Text;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 报表。
	/// </summary>
	public class ReportSystem
	{
		private string strConn;

		public ReportSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表单元坐标与别名的对照：“坐标,别名”，各对以分号分隔</summary>
		public string RetrieveCoorAliasList(string sampleID)
		{
			DataTable table = new DataTable();
			SqlHelper.Fill(strConn, table, "select CellCoor, SName from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", Convert.ToInt32(sampleID));
			StringBuilder list = new StringBuilder();
			foreach (DataRow row in table.Rows)
			{
				list.Append(list.Length == 0 ? "" : ";").Append(row["CellCoor"]).Append(",").Append(row["SName"]);
			}
			return list.ToString();
		}
	}
}
