/*
 * Defines the per-user working parameters as two tables: ConsolidateWorkPara with the chosen
 * sample, sort and instance, and ConsolidateWorkParaSon listing firms. No DataRelation or key is
 * declared, so the only link between them is the UserCode value they share.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 用户的合并工作参数（表 HB_ConsolidateWorkPara、HB_ConsolidateWorkParaSon）：表 ConsolidateWorkPara 每个用户一行，
	/// 为选定的样表、合并分类和合并实例（SampleName、SampleType、DuringInPage 读取时取自样表）；表 ConsolidateWorkParaSon
	/// 为保存时实例的合并范围及各单位报表的时间戳。
	/// </summary>
	public class ConsolidateWorkParaData : DataSet
	{
		public ConsolidateWorkParaData()
		{
			DataSetName = "ConsolidateWorkParaData";
			DataTable table = Tables.Add("ConsolidateWorkPara");
			table.Columns.Add("UserCode", typeof(string));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("SampleName", typeof(string));
			table.Columns.Add("SampleType", typeof(string));
			table.Columns.Add("SortID", typeof(int));
			table.Columns.Add("SortName", typeof(string));
			table.Columns.Add("InstanceID", typeof(int));
			table.Columns.Add("During", typeof(string));
			table.Columns.Add("DuringInPage", typeof(string));
			table.Columns.Add("FatherFirmCode", typeof(string));
			table.Columns.Add("FatherFirmName", typeof(string));
			DataTable son = Tables.Add("ConsolidateWorkParaSon");
			// Each son row repeats the parent's UserCode, so one user's firms are picked out by
			// filtering on that value, for example Select("UserCode = 'u1'").
			son.Columns.Add("UserCode", typeof(string));
			son.Columns.Add("JoinFirmCode", typeof(string));
			son.Columns.Add("JoinFirmName", typeof(string));
			son.Columns.Add("ReportFirmStamp", typeof(string));
		}

		/// <summary>
		/// Both accessors look up their table by name, so each returns null if a table of that name
		/// has been removed from Tables.
		/// </summary>
		public DataTable ConsolidateWorkPara
		{
			get { return Tables["ConsolidateWorkPara"]; }
		}

		public DataTable ConsolidateWorkParaSon
		{
			get { return Tables["ConsolidateWorkParaSon"]; }
		}
	}
}
