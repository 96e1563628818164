/*
 * Reconciles intercompany amounts between firms for one sample and period, and settles each
 * difference by a rule. Balance collects each firm's Trade amounts for the debit and credit items
 * through Trade. It then pairs the firms and calls AddPair in both directions. AddPair applies the
 * rule through Deal and adds a row to the Balance table.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 对账：两个单位在报表附加表“内部往来”（表 Trade：OtherFirmCode 对方单位、ConsolidateItemCode 合并科目、Money 金额）中互相报的金额。
	/// 抵销关系借方科目由借方单位报（对贷方单位），贷方科目由贷方单位报（对借方单位）；差额按规则处理：N 不处理、G 取大、S 取小、
	/// D 取借、L 取贷、A 取平均，优先单位是其中一方时取它报的数。
	/// </summary>
	public class BalanceSystem
	{
		private string strConn;

		public BalanceSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>按规则处理后借方、贷方的抵销金额</summary>
		public static decimal[] Deal(string rule, string priorityFirmCode, string debtorFirmCode, string lenderFirmCode, decimal debtor, decimal lender)
		{
			decimal value;
			// A priority firm that is one of the two sides overrides the rule. For example, debtor
			// 100 and lender 90 with the lender as priority gives 90 on both sides.
			if (priorityFirmCode != null && priorityFirmCode != "" && (priorityFirmCode == debtorFirmCode || priorityFirmCode == lenderFirmCode))
			{
				value = priorityFirmCode == debtorFirmCode ? debtor : lender;
			}
			else if (rule == "G")
			{
				value = Math.Max(debtor, lender);
			}
			else if (rule == "S")
			{
				value = Math.Min(debtor, lender);
			}
			else if (rule == "D")
			{
				value = debtor;
			}
			else if (rule == "L")
			{
				value = lender;
			}
			else if (rule == "A")
			{
				// Debtor 100 and lender 90.01 average to 95.005, which rounds half to even to
				// 95.00.
				value = Math.Round((debtor + lender) / 2, 2);
			}
			else
			{
				// Rule N, or any unrecognised code, leaves each side as reported.
				return new decimal[] { debtor, lender };
			}
			return new decimal[] { value, value };
		}

		/// <summary>单位对各对方单位在科目 itemCode 下报的金额（键为对方单位编码）</summary>
		internal static Hashtable Trade(ReportSystem report, int sampleID, string firmCode, string period, string itemCode)
		{
			Hashtable amounts = new Hashtable();
			DataSet trade = report.RetrieveTradeData(sampleID, firmCode, period);
			// Data without the expected columns yields no amounts instead of an error, and rows
			// whose Money does not parse are skipped.
			if (trade.Tables.Contains("Trade") && trade.Tables["Trade"].Columns.Contains("OtherFirmCode") && trade.Tables["Trade"].Columns.Contains("Money"))
			{
				foreach (DataRow row in trade.Tables["Trade"].Rows)
				{
					decimal money;
					if (HBBBString.ToString(row["ConsolidateItemCode"]) == itemCode && decimal.TryParse(HBBBString.ToString(row["Money"]), System.Globalization.NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture, out money))
					{
						string other = HBBBString.ToString(row["OtherFirmCode"]);
						// Rows for the same counterparty are summed, so 30 and 20 give 50.
						amounts[other] = (amounts.Contains(other) ? (decimal)amounts[other] : 0) + money;
					}
				}
			}
			return amounts;
		}

		/// <summary>
		/// 对账。isSelf 为 "T" 时 firmCodeList 为一个单位，与报了该期数据的各单位对账；否则在所列单位之间两两对账。
		/// right 为 "0" 时不含本级（样表所属的单位），"1" 或 "A" 含；banlanceDeal 为差额处理规则，priorityFirmCode 为优先单位。
		/// 结果为表 Balance，每对有数的单位一行
		/// </summary>
		public BalanceData Balance(string debtorItemCode, string lenderItemCode, string firmCodeList, string sampleID, string period, string right,
			string banlanceDeal, string isSelf, string priorityFirmCode)
		{
			ReportSystem report = new ReportSystem(strConn);
			int sample = HBBBString.GetInt(sampleID);
			string owner = Convert.ToString(SqlHelper.Scalar(strConn, "select FirmCode from HB_SampleAttrib where SampleAttribID = @p0", sample));
			ArrayList firms = new ArrayList();
			// Blanks and duplicates are dropped while the first order is kept, and the pair filter
			// below depends on that order.
			foreach (string code in firmCodeList.Split(','))
			{
				if (code.Trim() != "" && !firms.Contains(code.Trim()))
				{
					firms.Add(code.Trim());
				}
			}
			// others is the same list unless isSelf is T, in which case it becomes every firm with
			// data for the period.
			ArrayList others = firms;
			if (isSelf == "T")
			{
				others = new ArrayList();
				foreach (DataRow row in report.GetAllHaveDataForPeriodFirmData(sampleID, period).Tables["Company"].Rows)
				{
					others.Add(HBBBString.ToString(row["cComCode"]));
				}
			}
			BalanceData data = new BalanceData();
			Hashtable names = new Hashtable();
			DataTable firmTable = new DataTable();
			SqlHelper.Fill(strConn, firmTable, "select FirmCode, FirmName from HB_Firm");
			foreach (DataRow row in firmTable.Rows)
			{
				names[HBBBString.ToString(row["FirmCode"])] = HBBBString.ToString(row["FirmName"]);
			}
			Hashtable debtors = new Hashtable(), lenders = new Hashtable();
			ArrayList all = new ArrayList(firms);
			foreach (string code in others)
			{
				if (!all.Contains(code))
				{
					all.Add(code);
				}
			}
			// Trade data is fetched once per firm in the union of both lists, before any pairing.
			foreach (string code in all)
			{
				debtors[code] = Trade(report, sample, code, period, debtorItemCode);
				lenders[code] = Trade(report, sample, code, period, lenderItemCode);
			}
			foreach (string first in firms)
			{
				foreach (string second in others)
				{
					// Skips a firm paired with itself. In list mode each unordered pair is visited
					// once, so the list A,B,C gives A-B, A-C and B-C. With right 0, any pair that
					// includes the sample's owner is skipped.
					if (first == second || (isSelf != "T" && firms.IndexOf(second) < firms.IndexOf(first)) || (right == "0" && (first == owner || second == owner)))
					{
						continue;
					}
					// Each pair is checked in both directions, since either firm can be the
					// debtor.
					AddPair(data, names, debtors, lenders, first, second, banlanceDeal, priorityFirmCode);
					AddPair(data, names, debtors, lenders, second, first, banlanceDeal, priorityFirmCode);
				}
			}
			return data;
		}

		private static void AddPair(BalanceData data, Hashtable names, Hashtable debtors, Hashtable lenders, string debtorFirm, string lenderFirm, string rule, string priorityFirmCode)
		{
			Hashtable debtorAmounts = (Hashtable)debtors[debtorFirm];
			Hashtable lenderAmounts = (Hashtable)lenders[lenderFirm];
			// The debtor amount is what the debtor reported against the lender for the debit item.
			// The lender amount is what the lender reported against the debtor for the credit
			// item. A missing entry counts as 0.
			decimal debtor = debtorAmounts.Contains(lenderFirm) ? (decimal)debtorAmounts[lenderFirm] : 0;
			decimal lender = lenderAmounts.Contains(debtorFirm) ? (decimal)lenderAmounts[debtorFirm] : 0;
			// A pair with nothing on either side adds no row.
			if (debtor == 0 && lender == 0)
			{
				return;
			}
			decimal[] dealt = Deal(rule, priorityFirmCode, debtorFirm, lenderFirm, debtor, lender);
			// Values in column order: each firm with its name and amount, then the difference
			// (debtor minus lender), then the two dealt amounts.
			data.Tables["Balance"].Rows.Add(new object[] { debtorFirm, names[debtorFirm], debtor, lenderFirm, names[lenderFirm], lender, debtor - lender, dealt[0], dealt[1] });
		}
	}
}
