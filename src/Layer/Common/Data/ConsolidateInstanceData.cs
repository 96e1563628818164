/*
 * Defines the schema for a consolidation instance as two tables: a parent table keyed by ID, and a
 * child table whose InstanceID holds that ID for each firm in scope. No DataRelation joins them,
 * so callers that fill or read the tables must match the rows and keep them in step.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 合并实例（表 HB_ConsolidateInstance、HB_ConsolidateInstanceSon）：表 ConsolidateInstance 为一个合并分类一期的实例
	/// （During 期间的第一天，DuringInPage 其名称；母公司；IfConsolidated、IfEliminationRelate、IfRate 为 Y/N），
	/// 表 ConsolidateInstanceSon 为其合并范围（ReportFirmStamp 为建实例时该单位报表的时间戳）。
	/// </summary>
	public class ConsolidateInstanceData : DataSet
	{
		/// <summary>
		/// Table and column names are exposed as constants so that callers index Tables and rows by
		/// the same strings the constructor uses. Renaming a literal here changes every lookup that
		/// uses the constant.
		/// </summary>
		public const string CONSOLIDATEINSTANCE = "ConsolidateInstance";
		public const string CONSOLIDATEINSTANCESON = "ConsolidateInstanceSon";
		public const string C_SampleName = "SampleName";
		public const string C_SortName = "SortName";
		public const string C_DuringInPage = "DuringInPage";
		public const string C_FatherFirmName = "FatherFirmName";

		public ConsolidateInstanceData()
		{
			DataSetName = "ConsolidateInstanceData";
			DataTable table = Tables.Add(CONSOLIDATEINSTANCE);
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add(C_SampleName, typeof(string));
			table.Columns.Add("SampleType", typeof(string));
			table.Columns.Add("SortID", typeof(int));
			table.Columns.Add(C_SortName, typeof(string));
			table.Columns.Add("During", typeof(string));
			table.Columns.Add(C_DuringInPage, typeof(string));
			table.Columns.Add("FatherFirmCode", typeof(string));
			table.Columns.Add(C_FatherFirmName, typeof(string));
			table.Columns.Add("IfConsolidated", typeof(string));
			table.Columns.Add("IfEliminationRelate", typeof(string));
			table.Columns.Add("IfRate", typeof(string));
			table.Columns.Add("InstanceStamp", typeof(string));
			DataTable son = Tables.Add(CONSOLIDATEINSTANCESON);
			son.Columns.Add("InstanceID", typeof(int));
			son.Columns.Add("JoinFirmCode", typeof(string));
			son.Columns.Add("JoinFirmName", typeof(string));
			son.Columns.Add("ReportFirmStamp", typeof(string));
		}

		/// <summary>
		/// Only the child table has a typed accessor; callers reach the parent through
		/// Tables[CONSOLIDATEINSTANCE].
		/// </summary>
		public DataTable ConsolidateInstanceSon
		{
			get { return Tables[CONSOLIDATEINSTANCESON]; }
		}
	}
}
