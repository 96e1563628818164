/*
 * Defines one EliminationRelate table of twelve columns. Constants name the table and nine of the
 * columns so that callers share the constructor's strings. BanlanceDeal, IsInclude and ChildID are
 * added as literals, and readers must spell them the same way.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 抵销关系（表 HB_EliminationRelate）：表 EliminationRelate。DebtorItemCode/LenderItemCode 为抵销分录借方、贷方的合并科目；
	/// State 0 未应用、1 已应用、2 已停用，StateName 为其名称；BanlanceDeal 为差额的缺省处理（N/G/S/D/L/A）；ChildID 为替代关系
	/// （差额记入它的借方或贷方科目）的号，IsInclude 为有无替代关系。引导建表（aspx/Template/GuideChoice）从模板文件读入同一表。
	/// </summary>
	public class EliminationRelateData : DataSet
	{
		public const string EliminationRelateTable = "EliminationRelate";
		public const string EliminationRelateID = "EliminationRelateID";
		public const string EliminationRelateName = "EliminationRelateName";
		public const string DebtorItemCode = "DebtorItemCode";
		public const string DebtorItemName = "DebtorItemName";
		public const string LenderItemCode = "LenderItemCode";
		public const string LenderItemName = "LenderItemName";
		public const string StateName = "StateName";
		public const string State = "State";
		public const string TimeStamp = "TimeStamp";

		public EliminationRelateData()
		{
			DataSetName = "EliminationRelateData";
			DataTable table = Tables.Add(EliminationRelateTable);
			table.Columns.Add(EliminationRelateID, typeof(int));
			table.Columns.Add(EliminationRelateName, typeof(string));
			// Columns go in as codes first, then names (DebtorItemCode, LenderItemCode,
			// DebtorItemName, LenderItemName), which is not the order the constants are declared
			// in; anything reading by index sees this column order.
			table.Columns.Add(DebtorItemCode, typeof(string));
			table.Columns.Add(LenderItemCode, typeof(string));
			table.Columns.Add(DebtorItemName, typeof(string));
			table.Columns.Add(LenderItemName, typeof(string));
			table.Columns.Add(StateName, typeof(string));
			table.Columns.Add(State, typeof(string));
			table.Columns.Add(TimeStamp, typeof(string));
			table.Columns.Add("BanlanceDeal", typeof(string));
			// IsInclude here is a bool, while other data sets use Y/N strings for columns of the
			// same name. ChildID stays DBNull when a row sets no value.
			table.Columns.Add("IsInclude", typeof(bool));
			table.Columns.Add("ChildID", typeof(int));
		}

		public DataTable EliminationRelate
		{
			get { return Tables[EliminationRelateTable]; }
		}
	}
}
