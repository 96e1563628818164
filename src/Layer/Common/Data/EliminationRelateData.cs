using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 抵销关系。引导建表（aspx/Template/GuideChoice）从模板文件读入；表结构随抵销关系部分给出，
	/// 未给出时按读入的 XML 推断。
	/// </summary>
	public class EliminationRelateData : DataSet
	{
		public EliminationRelateData()
		{
			DataSetName = "EliminationRelateData";
		}
	}
}
