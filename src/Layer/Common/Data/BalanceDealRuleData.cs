using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 差额处理规则（表 HB_BalanceDealRule）：表 BalanceDealRule，合并实例中一个抵销关系的规则。PriorityFirmCode 为优先单位
	/// （它报的数为准）；BalanceRule N 不处理、G 取大、S 取小、D 取借、L 取贷、A 取平均；IsInclude Y 包含本级（母公司）、
	/// T 不包含、F 关系本身已包含。
	/// </summary>
	public class BalanceDealRuleData : DataSet
	{
		public BalanceDealRuleData()
		{
			DataSetName = "BalanceDealRuleData";
			DataTable table = Tables.Add("BalanceDealRule");
			table.Columns.Add("RuleID", typeof(int));
			table.Columns.Add("EliminationRelateID", typeof(int));
			table.Columns.Add("EliminationRelateName", typeof(string));
			table.Columns.Add("PriorityFirmCode", typeof(string));
			table.Columns.Add("PriorityFirmName", typeof(string));
			table.Columns.Add("BalanceRule", typeof(string));
			table.Columns.Add("IsInclude", typeof(string));
		}

		public DataTable BalanceDealRule
		{
			get { return Tables["BalanceDealRule"]; }
		}
	}
}
