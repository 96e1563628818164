using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的计算公式（表 HB_SampleFormula）：表 SampleFormula，Content 为“别名=表达式”，FType 为公式类型。
	/// </summary>
	public class SampleFormulaData : DataSet
	{
		public SampleFormulaData()
		{
			DataSetName = "SampleFormulaData";
			SampleEditData.AddSampleFormula(this);
		}
	}
}
