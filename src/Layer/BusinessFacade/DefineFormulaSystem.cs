/*
 * Reads and replaces a sample's calculation formulas by delegating to SampleEditSystem's fill and
 * save helpers. The string sample ID goes through Convert.ToInt32, so a non-numeric ID throws
 * FormatException.
 */
using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表的计算公式（表 HB_SampleFormula）。
	/// </summary>
	public class DefineFormulaSystem
	{
		private string strConn;

		public DefineFormulaSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表的全部公式</summary>
		public SampleFormulaData GetFormulaBySampleID_Full(string sampleID)
		{
			SampleFormulaData data = new SampleFormulaData();
			SampleEditSystem.FillFormulas(strConn, data.Tables["SampleFormula"], Convert.ToInt32(sampleID));
			return data;
		}

		/// <summary>替换样表的全部公式</summary>
		public bool UpdateFormula(string sampleID, SampleFormulaData data)
		{
			// Running SaveFormulas inside the transaction makes the replacement one unit.
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SampleEditSystem.SaveFormulas(transaction, Convert.ToInt32(sampleID), data.Tables["SampleFormula"]);
			});
			return true;
		}

		/// <summary>样表的全部公式（合并报表的表单用）</summary>
		public SampleFormulaData GetCommonFormulaBySampleID_Full(string sampleID)
		{
			return GetFormulaBySampleID_Full(sampleID);
		}
	}
}
