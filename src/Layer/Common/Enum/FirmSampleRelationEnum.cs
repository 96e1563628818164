using System;

namespace SELSARO.HBBB.Common.Enum
{
	/// <summary>
	/// 单位与样表的关系：OWNREPORT 单位自己的样表，DEVOLVEREPORT 下放给单位管理的样表，NONE 其他。
	/// 合并的页面称下放的样表为 DevolveSample、Authorized 或 Branch。
	/// 对账的页面称下放的为 Disperse，只是下发给单位填报的为“下发”。
	/// </summary>
	public enum FirmSampleRelationEnum
	{
		NONE,
		OWNREPORT,
		DEVOLVEREPORT,
		DevolveSample = DEVOLVEREPORT,
		Authorized = DEVOLVEREPORT,
		Branch = DEVOLVEREPORT,
		下发 = NONE,
		Disperse = DEVOLVEREPORT
	}
}
