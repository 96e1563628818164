using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 单位分类树（表 HB_FirmSort）：表 FirmSort。NodeProperty 为 R 根、S 分类、E 单位（NodeCode 为单位编码）；
	/// 根节点的 FatherID 为空，RootID 为所在树的根节点号（根节点为自身）；Stamp 每次修改都会更新。
	/// </summary>
	public class FirmSortData : DataSet
	{
		public FirmSortData()
		{
			DataTable table = Tables.Add("FirmSort");
			table.Columns.Add("NodeID", typeof(int));
			table.Columns.Add("NodeCode", typeof(string));
			table.Columns.Add("NodeName", typeof(string));
			table.Columns.Add("FatherID", typeof(int));
			table.Columns.Add("RootID", typeof(int));
			table.Columns.Add("NodeProperty", typeof(string));
			table.Columns.Add("Stamp", typeof(long));
		}
	}
}
