using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 合并项目。引导建表（aspx/Template/GuideChoice）从模板文件读入；表结构随合并项目部分给出，
	/// 未给出时按读入的 XML 推断。
	/// </summary>
	public class ConsolidateItemData : DataSet
	{
		public ConsolidateItemData()
		{
			DataSetName = "ConsolidateItemData";
		}
	}
}
