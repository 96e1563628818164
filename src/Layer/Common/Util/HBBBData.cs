/*
 * Copies the rows a DataView currently shows, after its filter and in its sort order, into a new
 * DataTable.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 数据集的转换。
	/// </summary>
	public class HBBBData
	{
		private HBBBData()
		{
		}

		/// <summary>视图（按其排序和筛选）中的行复制为新表</summary>
		public static DataTable ConvertDataViewToDataTable(DataView view)
		{
			return view.ToTable();
		}
	}
}
