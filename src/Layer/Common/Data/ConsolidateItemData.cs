/*
 * Defines an empty ConsolidateItem table of eleven columns for one firm's consolidation items,
 * with no keys, constraints or rows.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 合并科目（表 HB_ConsolidateItem）：表 ConsolidateItem，一个单位的科目。编码 4、7、10 位分级，FatherCode 为上级编码
	/// （一级为空）；ConsolidateItemType C/O/R，S 为系统预置；Status 0 未用、1 启用、2 停用；IsInclude Y/N 是否折抵汇总，
	/// RateName 为折抵汇总表名；Stamp 每次修改都会更新。引导建表（aspx/Template/GuideChoice）从模板文件读入同一表。
	/// </summary>
	public class ConsolidateItemData : DataSet
	{
		public ConsolidateItemData()
		{
			DataSetName = "ConsolidateItemData";
			DataTable table = Tables.Add("ConsolidateItem");
			table.Columns.Add("ConsolidateItemID", typeof(int));
			// The code is held as a string, which keeps leading zeros and lets its level be told
			// from its length of 4, 7 or 10.
			table.Columns.Add("ConsolidateItemCode", typeof(string));
			table.Columns.Add("ConsolidateItemName", typeof(string));
			table.Columns.Add("FatherCode", typeof(string));
			table.Columns.Add("ConsolidateItemType", typeof(string));
			table.Columns.Add("TypeName", typeof(string));
			table.Columns.Add("SystemName", typeof(string));
			table.Columns.Add("RateName", typeof(string));
			table.Columns.Add("IsInclude", typeof(string));
			table.Columns.Add("Status", typeof(string));
			// Stamp is typed as string, so DataTable sorting or Select on it compares text, not
			// time.
			table.Columns.Add("Stamp", typeof(string));
		}
	}
}
