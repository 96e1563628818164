/*
 * Builds an empty DataSet named AuditFormulaData with one HB_AuditFormula table for audit-formula
 * rows. MsgLayer is typed as string, so levels are held as text.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的审核公式（表 HB_AuditFormula）：FormulaName 为审核条件（如“资产合计=货币资金+应收账款”），
	/// MsgLayer 处理级别 0 警告、1 错误，MsgContent 为未通过时的提示信息，Stamp 每次修改都会更新。
	/// </summary>
	public class AuditFormulaData : DataSet
	{
		public AuditFormulaData()
		{
			DataSetName = "AuditFormulaData";
			DataTable table = Tables.Add("HB_AuditFormula");
			table.Columns.Add("FormulaID", typeof(int));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("FormulaName", typeof(string));
			table.Columns.Add("MsgLayer", typeof(string));
			table.Columns.Add("MsgContent", typeof(string));
			table.Columns.Add("Stamp", typeof(string));
		}
	}
}
