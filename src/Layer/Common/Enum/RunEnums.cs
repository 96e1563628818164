using System;

namespace SELSARO.HBBB.Common.Enum
{
	/// <summary>合并结果的版本种类：合并报表、调整表（VersionHelper 由合并分类号生成版本串）</summary>
	[Flags]
	public enum VersionEnum
	{
		Consolidate = 1,
		Adjust = 2
	}

	/// <summary>合并草表的种类：分单位（完整）或只有合计（简表）</summary>
	public enum DraftTypeEnum
	{
		SingleCompany,
		Consolidated
	}

	/// <summary>任务查询的状态条件：0 等待，1 正在执行，2 已执行，-1 所有</summary>
	public enum StatusQueryCondition
	{
		All = -1,
		Waiting = 0,
		Running = 1,
		Done = 2
	}

	/// <summary>合并结果的版本串：合并报表为 "C" 加合并分类号，调整表为 "A" 加合并分类号（报表自身的版本为 "0"）</summary>
	public class VersionHelper
	{
		public static string GetVersion(int categoryID, VersionEnum kind)
		{
			return (kind == VersionEnum.Adjust ? "A" : "C") + categoryID.ToString();
		}
	}
}
