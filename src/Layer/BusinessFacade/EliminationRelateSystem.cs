using System;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位的抵销关系。这里只有导出模板（Tmp/ExportTemplate）用的成员；抵销关系由抵销关系部分定义，这里还没有，为空。
	/// </summary>
	public class EliminationRelateSystem
	{
		private string firmCode;
		private string strConn;

		public EliminationRelateSystem(string firmCode, string accConnStr)
		{
			this.firmCode = firmCode;
			strConn = accConnStr;
		}

		/// <summary>导出用的全部抵销关系</summary>
		public EliminationRelateData RetrieveERListForExport()
		{
			return new EliminationRelateData();
		}
	}
}
