/*
 * Reads and replaces the balance-handling rules stored per sample, instance and elimination
 * relation in HB_BalanceDealRule. The two readers fill a BalanceDealRuleData through SELECT_SQL.
 * SaveRule writes one rule inside a transaction that its caller supplies.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并实例中各抵销关系的差额处理规则（HB_BalanceDealRule），生成抵销分录时按所选的规则保存（EliminationArithmatic）。
	/// </summary>
	public class BalanceDealRuleSystem
	{
		/// <summary>
		/// The left join and coalesce give an empty relation name when the relation row is missing,
		/// and an empty priority firm name when none is stored.
		/// </summary>
		private const string SELECT_SQL = "select b.RuleID, b.EliminationRelateID, coalesce(r.EliminationRelateName, '') as EliminationRelateName, b.PriorityFirmCode, " +
			"coalesce(b.PriorityFirmName, '') as PriorityFirmName, b.BalanceRule, b.IsInclude from HB_BalanceDealRule b " +
			"left join HB_EliminationRelate r on r.EliminationRelateID = b.EliminationRelateID where b.SampleID = @p0 and b.InstanceID = @p1 ";

		private string strConn;

		public BalanceDealRuleSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>实例的全部规则（firmCode 为生成分录的单位，不作筛选：一个实例只属于一个单位）</summary>
		public BalanceDealRuleData GetBalanceDealRuleDataBySampleAndInstanceID(int sampleID, int instanceID, string firmCode)
		{
			BalanceDealRuleData data = new BalanceDealRuleData();
			SqlHelper.Fill(strConn, data.BalanceDealRule, SELECT_SQL + "order by r.EliminationRelateName", sampleID, instanceID);
			return data;
		}

		/// <summary>实例中一个抵销关系的规则（没有时为空表）</summary>
		public BalanceDealRuleData GetBalanceDealRuleDataForTradeResult(int sampleID, int instanceID, string firmCode, int eliminationRelateID)
		{
			BalanceDealRuleData data = new BalanceDealRuleData();
			// Adds the relation filter as @p2, after the sample and instance parameters.
			SqlHelper.Fill(strConn, data.BalanceDealRule, SELECT_SQL + "and b.EliminationRelateID = @p2", sampleID, instanceID, eliminationRelateID);
			return data;
		}

		/// <summary>保存（替换）实例中一个抵销关系的规则</summary>
		internal static void SaveRule(MySqlTransaction transaction, int sampleID, int instanceID, string firmCode, int relateID, string priorityFirmCode, string balanceRule, string isInclude)
		{
			// The delete keys only on instance and relation, so an earlier rule for that pair is
			// removed whatever its sample. Running both statements in the caller's transaction
			// leaves a single rule for the pair after each save.
			SqlHelper.Execute(transaction, "delete from HB_BalanceDealRule where InstanceID = @p0 and EliminationRelateID = @p1", instanceID, relateID);
			// PriorityFirmName is copied from HB_Firm at save time by a subquery. An unknown code
			// stores null, which SELECT_SQL shows as an empty name.
			SqlHelper.Execute(transaction, "insert into HB_BalanceDealRule (SampleID, InstanceID, FirmCode, EliminationRelateID, PriorityFirmCode, PriorityFirmName, BalanceRule, IsInclude) " +
				"values (@p0, @p1, @p2, @p3, @p4, (select FirmName from HB_Firm where FirmCode = @p4), @p5, @p6)", sampleID, instanceID, firmCode, relateID,
				priorityFirmCode, balanceRule, isInclude);
		}
	}
}
