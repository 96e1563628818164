/*
 * Holds WorkParaStatus, which has only five distinct values (0 to 4); every other name is an alias
 * of one of them. Because aliases share a value, names from different pages compare equal, e.g.
 * FIRM_UNREPORTED == DeletedInstance.
 */
using System;

namespace SELSARO.HBBB.Common.Enum
{
	/// <summary>
	/// 合并实例的枚举。
	/// </summary>
	public class InstanceEnum
	{
		/// <summary>
		/// 用户合并工作参数的状态（ConsolidateWorkParaSystem.IsChangeWorkPara）。各页面用不同的名称比较同一状态：
		/// UNCHANGED 未改变；UNDEFINED 未定义；CONSOLIDATERANGEMODIFIED 合并范围已变（实例被删除或改了范围，
		/// 或范围中有单位的报表已不是上报状态）；CONSOLIDATEWORKPARAMODIFIED 范围中单位上报的数据已改变；
		/// DEVOLVERANGEMODIFIED 范围中有单位已被取消下放。
		/// </summary>
		public enum WorkParaStatus
		{
			UNCHANGED,
			UNDEFINED,
			CONSOLIDATERANGEMODIFIED,
			CONSOLIDATEWORKPARAMODIFIED,
			DEVOLVERANGEMODIFIED,
			/// <summary>
			/// The aliases below add no new values. ToString on such a value may return any name
			/// that shares it, so compare values, not names.
			/// </summary>
			NoWorkPara = UNDEFINED,
			ChangeStrucutre = CONSOLIDATERANGEMODIFIED,
			EliminationWorkParaModified = CONSOLIDATERANGEMODIFIED,
			FIRM_UNREPORTED = CONSOLIDATERANGEMODIFIED,
			ChangeData = CONSOLIDATEWORKPARAMODIFIED,
			WorkParaModified = CONSOLIDATEWORKPARAMODIFIED,
			FIRM_UNHAVEREPORT = CONSOLIDATEWORKPARAMODIFIED,
			ChangeDevolve = DEVOLVERANGEMODIFIED,
			DevolveModified = DEVOLVERANGEMODIFIED,
			FIRMDEVOLVE_CODEL = DEVOLVERANGEMODIFIED,
			DeletedInstance = CONSOLIDATERANGEMODIFIED,
			ModifyParaProperty = CONSOLIDATEWORKPARAMODIFIED
		}
	}
}
