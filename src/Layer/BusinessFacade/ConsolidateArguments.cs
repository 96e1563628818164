/*
 * Carries everything one consolidation run needs, from the sample, sort, instance and period to
 * the parent firm, member firms and the acting user. It is filled from the user's work parameters
 * and passed either straight to Consolidate or through the task queue.
 */
using System;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 一次合并的参数：用户的合并工作参数（样表、合并分类、期间、母公司、合并范围）和执行者。
	/// 排队执行时随任务保存（XmlSerializer），所以都是公有的字段。
	/// </summary>
	[Serializable]
	public class ConsolidateArguments
	{
		public int SampleID;
		public string SampleName;
		public int CategoryID;
		public string CategoryName;
		public int InstanceID;
		/// <summary>期间（如 2005-01-01）；ReportPeriod 为显示用的期间名称</summary>
		public string FisPeriod;
		public string ReportPeriod;
		public string ParentFirmCode;
		public string ParentFirmName;
		/// <summary>
		/// These start as empty arrays, so a freshly built object has zero members rather than
		/// null. GetConsolidateArguments replaces both with index-aligned arrays, so
		/// FirmNameList[i] names FirmCodeList[i].
		/// </summary>
		public string[] FirmCodeList = new string[0];
		public string[] FirmNameList = new string[0];
		public string ConnString;
		public string UserCode;
		public string UserName;
		public string DealFirmCode;
		public string DealFirmName;
		/// <summary>false 全部重算；true 只合并选择的……（合并方式单选框，值不为 0）</summary>
		public bool IsSelect;
	}
}
