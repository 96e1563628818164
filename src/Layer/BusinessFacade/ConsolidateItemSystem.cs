using System;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位的合并项目。这里只有导出模板（Tmp/ExportTemplate）用的成员；合并项目由合并项目部分定义，这里还没有，为空。
	/// </summary>
	public class ConsolidateItemSystem
	{
		private string firmCode;
		private string strConn;

		public ConsolidateItemSystem(string firmCode, string accConnStr)
		{
			this.firmCode = firmCode;
			strConn = accConnStr;
		}

		/// <summary>单位的全部合并项目</summary>
		public ConsolidateItemData RetrieveAllConsolidateItemList()
		{
			return new ConsolidateItemData();
		}
	}
}
