/*
 * Computes consolidation elimination data from the attachment tables of the firms in a
 * consolidation range. ComputingEquivalentShareProportion builds a matrix of direct holdings from
 * each firm's Invest table and iterates it into the parent's equivalent share in every other firm.
 * Execute reads the user's single work parameter row and builds balanced vouchers in memory: per
 * elimination relation and ordered firm pair, then for internal sales and for equity investment.
 * Save then replaces the instance's automatic vouchers in one SqlHelper transaction and records
 * the chosen rules.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Implement.EliminationItem;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using MySqlConnector;

namespace SELSARO.HBBB.GenerateEliminationItem
{
	/// <summary>
	/// 抵销分录的计算。这里是等效持股比例：各单位在一期报表的附加表“投资”（表 Invest：OtherFirmCode 被投资单位、
	/// InvestValue 长期投资账面值、ShareProportion 直接持股比例，小数）给出合并范围内的直接持股，母公司对其他单位的
	/// 等效持股比例为经范围内各条持股路径的直接持股比例之积的和（交叉持股时反复计算直到稳定）。
	/// 生成抵销分录（Execute）见其说明。
	/// </summary>
	public class EliminationArithmatic
	{
		private string strConn;

		/// <summary>
		/// Set only by the (object, string) constructor; Execute and NewVoucher read it, so they
		/// need that constructor.
		/// </summary>
		private EliminationArgs args;

		public EliminationArithmatic(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>按参数 arg（EliminationArgs）生成抵销分录</summary>
		public EliminationArithmatic(object arg, string accConnStr)
		{
			args = (EliminationArgs)arg;
			strConn = accConnStr;
		}

		/// <summary>母公司对合并范围（sonTable 的 JoinFirmCode、JoinFirmName）中每个其他单位的等效持股比例</summary>
		public EquivalentShareProportionData ComputingEquivalentShareProportion(string sampleID, string period, string fatherFirmCode, string fatherFirmName, DataTable sonTable)
		{
			// Positions in codes are the matrix indices. The parent is appended when the range
			// omits it, so it always has a row: range [A,B] with parent P gives [A,B,P] and father
			// = 2.
			ArrayList codes = new ArrayList();
			foreach (DataRow son in sonTable.Rows)
			{
				codes.Add(HBBBString.ToString(son["JoinFirmCode"]));
			}
			if (!codes.Contains(fatherFirmCode))
			{
				codes.Add(fatherFirmCode);
			}
			int n = codes.Count;
			int father = codes.IndexOf(fatherFirmCode);
			double[,] direct = new double[n, n];
			ReportSystem report = new ReportSystem(strConn);
			for (int i = 0; i < n; i++)
			{
				DataSet invest = report.RetrieveInvestData(HBBBString.GetInt(sampleID), (string)codes[i], period);
				// A firm with no Invest table, or without the two needed columns, contributes no
				// holdings; its row of direct stays zero.
				if (!invest.Tables.Contains("Invest") || !invest.Tables["Invest"].Columns.Contains("OtherFirmCode") || !invest.Tables["Invest"].Columns.Contains("ShareProportion"))
				{
					continue;
				}
				foreach (DataRow row in invest.Tables["Invest"].Rows)
				{
					int j = codes.IndexOf(HBBBString.ToString(row["OtherFirmCode"]));
					double share;
					// Only holdings in another firm listed in codes count, and several rows for
					// the same investee add up. Shares are fractions parsed with the invariant
					// culture, so "0.6" means 60%, while "0,6" and self-holdings are dropped.
					if (j >= 0 && j != i && double.TryParse(HBBBString.ToString(row["ShareProportion"]), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out share))
					{
						direct[i, j] += share;
					}
				}
			}
			// 等效比例 E[j] = 直接[母,j] + Σ E[k]·直接[k,j]（k 不是母公司）
			double[] equivalent = new double[n];
			// Values are updated in place, so a firm later in codes already sees this round's
			// values of earlier firms. For example, P holds 0.6 of A and 0.1 of B, A holds 0.5 of
			// B, and codes is [A,B,P]. Round 1 gives E[A]=0.6 and E[B]=0.1+0.6·0.5=0.4; round 2
			// changes nothing and the loop stops. The loop ends after 100 rounds even if the
			// values have not settled.
			for (int round = 0; round < 100; round++)
			{
				double change = 0;
				for (int j = 0; j < n; j++)
				{
					if (j == father)
					{
						continue;
					}
					// Holdings of other firms in the parent are never used, because the parent's
					// own column (j == father) is skipped.
					double value = direct[father, j];
					for (int k = 0; k < n; k++)
					{
						if (k != father && k != j)
						{
							value += equivalent[k] * direct[k, j];
						}
					}
					change = Math.Max(change, Math.Abs(value - equivalent[j]));
					equivalent[j] = value;
				}
				if (change < 1e-12)
				{
					break;
				}
			}
			EquivalentShareProportionData data = new EquivalentShareProportionData();
			foreach (DataRow son in sonTable.Rows)
			{
				string code = HBBBString.ToString(son["JoinFirmCode"]);
				if (code != fatherFirmCode)
				{
					// Result rows follow sonTable order and leave out the parent. Each value is
					// rounded to 10 decimals, so 1/3 becomes 0.3333333333.
					data.Tables[EquivalentShareProportionData.RESTable].Rows.Add(new object[] { code, HBBBString.ToString(son["JoinFirmName"]), (decimal)Math.Round(equivalent[codes.IndexOf(code)], 10) });
				}
			}
			return data;
		}

		/// <summary>
		/// 为用户工作参数中的合并实例生成抵销分录（类 A，每次替换实例原有的自动分录），每张借贷平衡：
		/// 内部往来：CASet 中每个抵销关系、实例范围内每对单位一张分录，借方单位在关系借方科目下报的对贷方单位的数与贷方单位在贷方科目下报的
		/// 对借方单位的数（附加表 Trade）按差额处理规则借记借方科目、贷记贷方科目；不处理（N）留下的差额记入替代关系的科目（借方多时贷记替代的
		/// 贷方科目，贷方多时借记替代的借方科目），没有替代关系时两方都取较小的数；包含本级为 T 时不抵销与母公司之间的往来。所选规则存入
		/// HB_BalanceDealRule。内部销售（Sell）：范围内单位间的销售（附加表 Sell：OtherFirmCode、Money）借记“营业收入”、贷记“营业成本”；
		/// 权益（QyType 不空）：范围内单位间的投资（附加表 Invest：InvestValue）借记“实收资本”、贷记“长期股权投资”，这两种的科目按名称取
		/// 样表所属单位的合并科目，没有时不做。抵销关系和科目都是样表所属单位的。
		/// </summary>
		public void Execute()
		{
			ConsolidateWorkParaData para = new ConsolidateWorkParaSystem(strConn).GetConsolidateWorkParaByUserCode(args.UserCode);
			// Zero rows and several rows for the user both raise CommonException 1090 before
			// anything is read or written.
			if (para.ConsolidateWorkPara.Rows.Count != 1)
			{
				throw new CommonException(1090);
			}
			DataRow work = para.ConsolidateWorkPara.Rows[0];
			int sampleID = HBBBString.GetInt(HBBBString.ToString(work["SampleID"]));
			int instanceID = HBBBString.GetInt(HBBBString.ToString(work["InstanceID"]));
			string period = HBBBString.ToString(work["During"]);
			string father = HBBBString.ToString(work["FatherFirmCode"]);
			ArrayList members = new ArrayList();
			foreach (DataRow son in para.ConsolidateWorkParaSon.Rows)
			{
				members.Add(HBBBString.ToString(son["JoinFirmCode"]));
			}
			// Elimination relations and consolidate items are looked up under the firm that owns
			// the sample, not the user's firm.
			string owner = Convert.ToString(SqlHelper.Scalar(strConn, "select FirmCode from HB_SampleAttrib where SampleAttribID = @p0", sampleID));
			// names maps an item code to its name for voucher lines; codes maps a name to its code
			// so the fixed item names used below can be found. When two items share a name, the
			// later row wins in codes.
			Hashtable names = new Hashtable(), codes = new Hashtable();
			foreach (DataRow item in new ConsolidateItemSystem(owner, strConn).RetrieveAllConsolidateItemList().Tables["ConsolidateItem"].Rows)
			{
				names[HBBBString.ToString(item["ConsolidateItemCode"])] = HBBBString.ToString(item["ConsolidateItemName"]);
				codes[HBBBString.ToString(item["ConsolidateItemName"])] = HBBBString.ToString(item["ConsolidateItemCode"]);
			}
			ReportSystem report = new ReportSystem(strConn);
			EliminationVoucherData data = new EliminationVoucherData();
			ArrayList rules = new ArrayList();
			// Entries are separated by ';'. Each entry holds, comma-separated, the relation id, a
			// field passed on to BalanceSystem.Deal, the balance rule and the include flag.
			foreach (string entry in HBBBString.ToString(args.CASet).Split(';'))
			{
				// Appending ",,," guarantees at least four fields: "12" becomes ["12","","",""],
				// so the rule defaults to N and the flag to T below.
				string[] fields = (entry + ",,,").Split(',');
				EliminationRelateData relate = new EliminationRelateSystem(owner, strConn).RetrieveEliminationRelateByID(HBBBString.GetInt(fields[0]));
				// Blank entries, and ids with no relation under the owner, are skipped and are not
				// saved as rules.
				if (entry.Trim() == "" || relate.EliminationRelate.Rows.Count == 0)
				{
					continue;
				}
				string rule = fields[2] == "" ? "N" : fields[2];
				string include = fields[3] == "" ? "T" : fields[3];
				rules.Add(new string[] { fields[0], fields[1], rule, include });
				DataRow main = relate.EliminationRelate.Rows[0];
				// Row 0 is the relation itself. A second row, when present, is the substitute
				// relation whose items take up any unmatched difference.
				DataRow substitute = relate.EliminationRelate.Rows.Count > 1 ? relate.EliminationRelate.Rows[1] : null;
				string debtorItem = HBBBString.ToString(main["DebtorItemCode"]), lenderItem = HBBBString.ToString(main["LenderItemCode"]);
				Hashtable debtors = new Hashtable(), lenders = new Hashtable();
				foreach (string firm in members)
				{
					// Each firm's Trade result for both items is read once per relation, then
					// indexed by counterpart firm code for every pair below.
					debtors[firm] = BalanceSystem.Trade(report, sampleID, firm, period, debtorItem);
					lenders[firm] = BalanceSystem.Trade(report, sampleID, firm, period, lenderItem);
				}
				foreach (string debtorFirm in members)
				{
					foreach (string lenderFirm in members)
					{
						// Every ordered pair of distinct members is tried, so A-B and B-A are
						// separate vouchers with their roles swapped. With include T, any pair
						// involving the parent is skipped.
						if (debtorFirm == lenderFirm || (include == "T" && (debtorFirm == father || lenderFirm == father)))
						{
							continue;
						}
						Hashtable d = (Hashtable)debtors[debtorFirm], l = (Hashtable)lenders[lenderFirm];
						// debtor is what debtorFirm reported under the debit item against
						// lenderFirm, and lender is what lenderFirm reported under the credit item
						// against debtorFirm. A missing entry counts as 0.
						decimal debtor = d.Contains(lenderFirm) ? (decimal)d[lenderFirm] : 0, lender = l.Contains(debtorFirm) ? (decimal)l[debtorFirm] : 0;
						if (debtor == 0 && lender == 0)
						{
							continue;
						}
						decimal[] dealt = BalanceSystem.Deal(rule, fields[1], debtorFirm, lenderFirm, debtor, lender);
						// Without a substitute relation, both sides are cut to the smaller amount
						// so the voucher balances: 100 and 80 become 80 and 80. If one side is 0,
						// both lines are 0, but the voucher is still added.
						if (substitute == null && dealt[0] != dealt[1])
						{
							dealt[0] = dealt[1] = Math.Min(dealt[0], dealt[1]);
						}
						int voucher = NewVoucher(data, instanceID, HBBBString.GetInt(fields[0]));
						string summary = HBBBString.ToString(main["EliminationRelateName"]) + " " + debtorFirm + "-" + lenderFirm;
						AddLine(data, voucher, summary, debtorItem, names, dealt[0], 0);
						AddLine(data, voucher, summary, lenderItem, names, 0, dealt[1]);
						// The difference is posted to the substitute item on the short side, so
						// debits still equal credits. Dealt 100 and 80 adds a credit of 20 to the
						// substitute's credit item; dealt 80 and 100 adds a debit of 20 to its
						// debit item.
						if (dealt[0] > dealt[1])
						{
							AddLine(data, voucher, summary, HBBBString.ToString(substitute["LenderItemCode"]), names, 0, dealt[0] - dealt[1]);
						}
						else if (dealt[0] < dealt[1])
						{
							AddLine(data, voucher, summary, HBBBString.ToString(substitute["DebtorItemCode"]), names, dealt[1] - dealt[0], 0);
						}
					}
				}
			}
			// Sales and equity vouchers are added after all relation vouchers, so their numbers
			// continue the same sequence.
			if (args.Sell)
			{
				Pairs(data, report, members, sampleID, instanceID, period, "Sell", "Money", "内部销售", codes["营业收入"] as string, codes["营业成本"] as string, names);
			}
			if (HBBBString.ToString(args.QyType) != "")
			{
				Pairs(data, report, members, sampleID, instanceID, period, "Invest", "InvestValue", "权益抵销", codes["实收资本"] as string, codes["长期股权投资"] as string, names);
			}
			Save(sampleID, instanceID, data, rules);
		}

		/// <summary>范围内单位对范围内单位的附加表 table 中 money 列的数：借记 debtorItem、贷记 lenderItem</summary>
		private void Pairs(EliminationVoucherData data, ReportSystem report, ArrayList members, int sampleID, int instanceID, string period, string table, string money,
			string summary, string debtorItem, string lenderItem, Hashtable names)
		{
			// A fixed item name missing from the owner's items gives null here, and that whole
			// kind of voucher is skipped.
			if (debtorItem == null || lenderItem == null)
			{
				return;
			}
			foreach (string firm in members)
			{
				DataSet incident = table == "Sell" ? report.RetrieveSellData(sampleID, firm, period) : report.RetrieveInvestData(sampleID, firm, period);
				if (!incident.Tables.Contains(table) || !incident.Tables[table].Columns.Contains(money) || !incident.Tables[table].Columns.Contains("OtherFirmCode"))
				{
					continue;
				}
				foreach (DataRow row in incident.Tables[table].Rows)
				{
					decimal value;
					string other = HBBBString.ToString(row["OtherFirmCode"]);
					// A row produces a voucher only when its counterpart is another range member
					// and its amount parses as a nonzero invariant-culture number. Negative
					// amounts pass and give negative lines.
					if (members.Contains(other) && other != firm && decimal.TryParse(HBBBString.ToString(row[money]), System.Globalization.NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture, out value) && value != 0)
					{
						// These vouchers are stored with 0 as their relation id.
						int voucher = NewVoucher(data, instanceID, 0);
						AddLine(data, voucher, summary + " " + firm + "-" + other, debtorItem, names, value, 0);
						AddLine(data, voucher, summary + " " + firm + "-" + other, lenderItem, names, 0, value);
					}
				}
			}
		}

		private int NewVoucher(EliminationVoucherData data, int instanceID, int relateID)
		{
			DataTable vouchers = data.Tables["EliminationVoucher"];
			// Voucher numbers run 1, 2, 3 in creation order. The same number serves as the voucher
			// code and as the in-memory key that AddLine rows point to, until Save inserts the
			// voucher and obtains its database id. The fill date is the first ten characters of
			// HBBBDate.Now, i.e. yyyy-MM-dd.
			int number = vouchers.Rows.Count + 1;
			vouchers.Rows.Add(new object[] { number, instanceID, number.ToString(), "A", relateID, "T", HBBBDate.Now().Substring(0, 10), args.FirmName, args.FirmCode, args.FirmName,
				SampleEditSystem.NewStamp() });
			return number;
		}

		private static void AddLine(EliminationVoucherData data, int voucher, string summary, string itemCode, Hashtable names, decimal debtor, decimal lender)
		{
			// names[itemCode] is null when the code is not one of the owner's items.
			data.Tables["EliminationVoucherItem"].Rows.Add(new object[] { 0, voucher, summary, itemCode, names[itemCode], lender, debtor });
		}

		/// <summary>替换实例的自动分录，保存所选的规则，实例记为已生成抵销分录</summary>
		private void Save(int sampleID, int instanceID, EliminationVoucherData data, ArrayList rules)
		{
			// The deletes, inserts, rule saves and instance update all run through one
			// MySqlTransaction, so the old automatic vouchers are replaced together with
			// everything written after them.
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Items are deleted first because this join still needs the voucher rows. Vouchers
				// of any sort other than A are kept.
				SqlHelper.Execute(transaction, "delete i from HB_EliminationVoucherItem i join HB_EliminationVoucher v on v.EliminationVoucherID = i.EliminationVoucherID " +
					"where v.ConsolidateInstanceID = @p0 and v.VoucherSort = 'A'", instanceID);
				SqlHelper.Execute(transaction, "delete from HB_EliminationVoucher where ConsolidateInstanceID = @p0 and VoucherSort = 'A'", instanceID);
				foreach (DataRow row in data.Tables["EliminationVoucher"].Rows)
				{
					SqlHelper.Execute(transaction, "insert into HB_EliminationVoucher (SampleID, ConsolidateInstanceID, VoucherCode, VoucherSort, EliminationRelateID, Status, DateFill, " +
						"Filler, FirmCode, FirmName, VoucherTimeStamp) values (@p0, @p1, @p2, 'A', @p3, 'T', @p4, @p5, @p6, @p7, @p8)", sampleID, instanceID, row["VoucherCode"],
						row["EliminationRelateID"], row["DateFill"], row["Filler"], row["FirmCode"], row["FirmName"], row["VoucherTimeStamp"]);
					// last_insert_id() on the same transaction gives the id of the voucher just
					// inserted; its item rows use that id in place of the in-memory number.
					object id = SqlHelper.Scalar(transaction, "select last_insert_id()");
					foreach (DataRow item in data.Tables["EliminationVoucherItem"].Select("EliminationVoucherID = " + row["EliminationVoucherID"]))
					{
						SqlHelper.Execute(transaction, "insert into HB_EliminationVoucherItem (EliminationVoucherID, VoucherSummary, ConsolidateItemCode, ConsolidateItemName, DebtorMoney, " +
							"LenderMoney) values (@p0, @p1, @p2, @p3, @p4, @p5)", id, item["VoucherSummary"], item["ConsolidateItemCode"], item["ConsolidateItemName"],
							item["DebtorMoney"], item["LenderMoney"]);
					}
				}
				foreach (string[] rule in rules)
				{
					BalanceDealRuleSystem.SaveRule(transaction, sampleID, instanceID, args.FirmCode, HBBBString.GetInt(rule[0]), rule[1], rule[2], rule[3]);
				}
				// The instance is marked Y even when data holds no vouchers.
				SqlHelper.Execute(transaction, "update HB_ConsolidateInstance set IfEliminationRelate = 'Y' where ID = @p0", instanceID);
			});
		}
	}
}
