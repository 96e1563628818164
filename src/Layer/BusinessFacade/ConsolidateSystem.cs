/*
 * Builds a consolidated report for one consolidation instance and serves views of the result.
 * GetConsolidateArguments turns a user's work parameters into ConsolidateArguments. Consolidate
 * then adds up the members' version 0 report cells, applies elimination totals through the draft
 * definitions and reruns the sample formulas. It then replaces the consolidated and adjustment
 * rows in one transaction. Cell data moves as CellData XML, written by DataSet.GetXml and read
 * back by ReadCells, and cells are matched on sheet id plus the trimmed, upper-cased coordinate.
 * GetConsolidateString, GetDraftXmlData and the alias and investment lookups read data back, and
 * SubmitTask queues work for the task service.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.DataAccess;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Security;
using System.Text;
using MySqlConnector;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.SystemFramework.ExceptionProcess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并：合并参数、合并计算及其结果（HB_ConsolidateResult）、合并报表和调整表的数据、合并草表、投资和权益的数据，
	/// 以及提交任务给任务队列（SubmitTask）。
	/// </summary>
	public class ConsolidateSystem
	{
		private string strConn;

		public ConsolidateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>用户的合并参数（取自其合并工作参数：样表、合并分类、实例、期间、母公司和合并范围）；没有时抛出 NoWorkParamsException</summary>
		public ConsolidateArguments GetConsolidateArguments(string userCode)
		{
			// Only the first work parameter row is used. Its son table supplies the member firm
			// arrays.
			ConsolidateWorkParaData para = new ConsolidateWorkParaSystem(strConn).GetConsolidateWorkParaByUserCode(userCode);
			if (para.Tables["ConsolidateWorkPara"].Rows.Count == 0)
			{
				throw new NoWorkParamsException();
			}
			DataRow row = para.Tables["ConsolidateWorkPara"].Rows[0];
			ConsolidateArguments arg = new ConsolidateArguments();
			arg.SampleID = HBBBString.ToInt(row["SampleID"]);
			arg.SampleName = HBBBString.ToString(row["SampleName"]);
			arg.CategoryID = HBBBString.ToInt(row["SortID"]);
			arg.CategoryName = HBBBString.ToString(row["SortName"]);
			// Consolidate reads its members again from this instance's son table, while
			// GetDraftXmlData uses FirmCodeList built below.
			arg.InstanceID = HBBBString.ToInt(row["InstanceID"]);
			arg.FisPeriod = HBBBString.ToString(row["During"]);
			arg.ReportPeriod = HBBBString.ToString(row["DuringInPage"]);
			arg.ParentFirmCode = HBBBString.ToString(row["FatherFirmCode"]);
			arg.ParentFirmName = HBBBString.ToString(row["FatherFirmName"]);
			DataRowCollection sons = para.Tables["ConsolidateWorkParaSon"].Rows;
			// Both arrays are sized to the son row count and filled at the same index, so codes
			// and names stay aligned.
			arg.FirmCodeList = new string[sons.Count];
			arg.FirmNameList = new string[sons.Count];
			for (int i = 0; i < sons.Count; i++)
			{
				arg.FirmCodeList[i] = HBBBString.ToString(sons[i]["JoinFirmCode"]);
				arg.FirmNameList[i] = HBBBString.ToString(sons[i]["JoinFirmName"]);
			}
			// ConnString, the DealFirm fields and IsSelect keep their defaults here.
			arg.UserCode = userCode;
			return arg;
		}

		/// <summary>立即执行合并（与排队执行的 ConsolidateHelper.ExecuteConsolidation 相同）</summary>
		public bool CallBizObject(ConsolidateArguments arg)
		{
			return Consolidate(arg);
		}

		/// <summary>
		/// 合并计算：合并实例各成员单位本期报表（版本 0）的单元数据按单元相加（非数值单元取母公司的），再按工作底稿
		/// （HB_DraftDefine：单元的合并科目和方向）加上实例的有效抵销分录：借方方向（J）的科目加借方减贷方，贷方方向（D）
		/// 的科目加贷方减借方。合并报表（版本 C+分类号）和调整表（版本 A+分类号，只有抵销的调整额）存入 HB_ConsolidateResult，
		/// 实例记为已合并。样表没有工作底稿时抛出 ConsolidateAttribNotDefined。
		/// </summary>
		public bool Consolidate(ConsolidateArguments arg)
		{
			// A sample with no sheet named in its draft definitions throws before any report data
			// is read.
			if (GetConsolidationSampleSheetArrayData(arg.SampleID).Length == 0)
			{
				throw new ConsolidateAttribNotDefined();
			}
			DataTable members = new DataTable();
			// There is no order by here, and member order matters only for the non-numeric cells
			// handled below.
			SqlHelper.Fill(strConn, members, "select JoinFirmCode from HB_ConsolidateInstanceSon where InstanceID = @p0", arg.InstanceID);
			DataTable sum = NewCells();
			// This index maps each CellKey to its row in sum. Member cells and draft lines can
			// then find the same cell without scanning the table.
			Hashtable index = new Hashtable();
			foreach (DataRow member in members.Rows)
			{
				string firm = HBBBString.ToString(member["JoinFirmCode"]);
				foreach (DataRow cell in FirmCells(arg.SampleID, firm, arg.FisPeriod).Rows)
				{
					string key = CellKey(cell);
					DataRow target = (DataRow)index[key];
					// The first time a key appears, its row is copied as is, including non-numeric
					// text.
					if (target == null)
					{
						target = sum.Rows.Add(arg.SampleID, HBBBString.ToString(cell["SheetID"]), HBBBString.ToString(cell["CellCoor"]), HBBBString.ToString(cell["SName"]), HBBBString.ToString(cell["Value"]));
						index[key] = target;
						continue;
					}
					decimal a, b;
					// For example, "1,200" plus "300.50" parses to 1200 and 300.50, and the sum is
					// stored as "1500.5".
					if (Number(target["Value"], out a) && Number(cell["Value"], out b))
					{
						target["Value"] = Text(a + b);
					}
					else if (firm == arg.ParentFirmCode)
					{
						target["Value"] = HBBBString.ToString(cell["Value"]);
					}
				}
			}
			// The adjustment table gets one row for each draft line that has a consolidation item,
			// holding only that line's change.
			DataTable adjust = NewCells();
			Hashtable eliminations = Eliminations(arg.InstanceID);
			foreach (DataRow draft in Drafts(arg.SampleID).Rows)
			{
				string item = HBBBString.ToString(draft["ColidateItemCode"]).Trim();
				if (item == "")
				{
					continue;
				}
				// An item with no valid voucher gets a zero debit and credit pair, so its cells
				// still receive a zero adjustment row.
				decimal[] money = eliminations.ContainsKey(item) ? (decimal[])eliminations[item] : new decimal[2];
				// For example, with debit 500 and credit 200, direction J adds 300 and direction D
				// subtracts 300. Any direction other than "D" is treated as the debit side.
				decimal change = HBBBString.ToString(draft["ColidateDirection"]).Trim() == "D" ? money[1] - money[0] : money[0] - money[1];
				// The key is built the same way as CellKey, so a draft line lands on the summed
				// member cell.
				string key = HBBBString.ToString(draft["SheetID"]) + "|" + HBBBString.ToString(draft["CellCoor"]).Trim().ToUpper();
				DataRow target = (DataRow)index[key];
				if (target == null)
				{
					// A cell that no member reported is created at "0", with the draft's alias as
					// its SName.
					target = sum.Rows.Add(arg.SampleID, HBBBString.ToString(draft["SheetID"]), HBBBString.ToString(draft["CellCoor"]), HBBBString.ToString(draft["AliasName"]), "0");
					index[key] = target;
				}
				decimal value;
				// When the text is not numeric, TryParse leaves value at 0, so the change replaces
				// that text.
				Number(target["Value"], out value);
				target["Value"] = Text(value + change);
				// A cell named by two draft lines gets both changes in sum and two rows in the
				// adjustment table.
				adjust.Rows.Add(arg.SampleID, target["SheetID"], target["CellCoor"], target["SName"], Text(change));
			}
			// Formulas run after the eliminations, so totals that depend on adjusted cells include
			// the adjustments.
			Recalculate(arg.SampleID, sum);
			string period = arg.FisPeriod;
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Both result rows for the instance are deleted and rewritten, and the instance is
				// flagged, all inside one transaction.
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateResult where InstanceID = @p0", arg.InstanceID);
				string insert = "insert into HB_ConsolidateResult (SortID, InstanceID, SampleID, Period, Version, ReportData, OperatorID, ModifyTime) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, now())";
				// The version comes from VersionHelper, combining the sort with the Consolidate or
				// Adjust kind. ResultCells later looks rows up by that same version.
				SqlHelper.Execute(transaction, insert, arg.CategoryID, arg.InstanceID, arg.SampleID, ReportStateSystem.PeriodDate(period),
					VersionHelper.GetVersion(arg.CategoryID, VersionEnum.Consolidate), sum.DataSet.GetXml(), arg.UserCode);
				SqlHelper.Execute(transaction, insert, arg.CategoryID, arg.InstanceID, arg.SampleID, ReportStateSystem.PeriodDate(period),
					VersionHelper.GetVersion(arg.CategoryID, VersionEnum.Adjust), adjust.DataSet.GetXml(), arg.UserCode);
				SqlHelper.Execute(transaction, "update HB_ConsolidateInstance set IfConsolidated = 'Y' where ID = @p0", arg.InstanceID);
			});
			// The method returns true once the transaction delegate has run; its result is not
			// checked.
			return true;
		}

		/// <summary>
		/// 抵销后按样表的计算公式（HB_SampleFormula："左边=算式"，两边用单元别名或单元坐标）依次重算公式单元，
		/// 合计等公式单元因此含抵销的影响。算不出的公式不改。
		/// </summary>
		private void Recalculate(int sampleID, DataTable sum)
		{
			DataTable aliases = new DataTable();
			SqlHelper.Fill(strConn, aliases, "select SName, CellCoor from HB_SampleAlias where SampleAttribID = @p0", sampleID);
			Hashtable coor = new Hashtable();
			foreach (DataRow alias in aliases.Rows)
			{
				// Aliases map to the trimmed, upper-cased coordinate, so formula names and cells
				// compare the way CellKey does.
				coor[HBBBString.ToString(alias["SName"]).Trim()] = HBBBString.ToString(alias["CellCoor"]).Trim().ToUpper();
			}
			Func<string, DataRow> cellOf = delegate(string name)
			{
				// A name that is not an alias is used as a coordinate. The scan matches on
				// coordinate only, so with several sheets the first row holding that coordinate is
				// used.
				string cellCoor = coor.ContainsKey(name.Trim()) ? (string)coor[name.Trim()] : name.Trim().ToUpper();
				foreach (DataRow cell in sum.Rows)
				{
					if (HBBBString.ToString(cell["CellCoor"]).Trim().ToUpper() == cellCoor)
					{
						return cell;
					}
				}
				return null;
			};
			DataTable formulas = new DataTable();
			// Formulas run in FormulaID order, so a later formula reads values an earlier one just
			// wrote.
			SqlHelper.Fill(strConn, formulas, "select Content from HB_SampleFormula where SampleAttribID = @p0 order by FormulaID", sampleID);
			foreach (DataRow formula in formulas.Rows)
			{
				string content = HBBBString.ToString(formula["Content"]);
				// A formula counts only when it has a non-empty left side. Text such as "=A1", or
				// text without '=', is skipped.
				int equals = content.IndexOf('=');
				DataRow target = equals > 0 ? cellOf(content.Substring(0, equals)) : null;
				if (target == null)
				{
					continue;
				}
				try
				{
					target["Value"] = Text(AuditExpression.Evaluate(content.Substring(equals + 1), delegate(string name)
					{
						DataRow cell = cellOf(name);
						decimal value;
						// A reference that has no cell, or whose cell holds non-numeric text,
						// evaluates as 0.
						return cell != null && Number(cell["Value"], out value) ? value : 0m;
					}));
				}
				catch (FormatException)
				{
				}
				catch (DivideByZeroException)
				{
				}
			}
		}

		private static DataTable NewCells()
		{
			// The DataSet is named NewDataSet and the table CellData, so GetXml writes the layout
			// ReadCells expects. Every column except SampleID is text.
			DataTable table = new DataSet("NewDataSet").Tables.Add("CellData");
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("SheetID", typeof(string));
			table.Columns.Add("CellCoor", typeof(string));
			table.Columns.Add("SName", typeof(string));
			table.Columns.Add("Value", typeof(string));
			return table;
		}

		private static string CellKey(DataRow cell)
		{
			// For example, sheet "12" with coordinate " b5" gives the key "12|B5".
			return HBBBString.ToString(cell["SheetID"]) + "|" + HBBBString.ToString(cell["CellCoor"]).Trim().ToUpper();
		}

		/// <summary>单元值文本（可带千分位逗号）为数值时为真</summary>
		internal static bool Number(object value, out decimal number)
		{
			// Commas are removed and the invariant culture is used. "1,234.50" gives 1234.50,
			// while empty or other text gives false and 0.
			return decimal.TryParse(HBBBString.ToString(value).Replace(",", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out number);
		}

		private static string Text(decimal number)
		{
			// Dividing by one with 28 decimal places drops trailing zeros, for example 100.00
			// becomes "100".
			return (number / 1.0000000000000000000000000000m).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>单元数据 XML（表 CellData）读成表，缺的列补上；读不出时为空表</summary>
		internal static DataTable ReadCells(string xml)
		{
			// Every failure path returns this empty table, so callers never get null.
			DataTable cells = NewCells();
			if (xml == null || xml.Trim() == "")
			{
				return cells;
			}
			DataSet data = new DataSet();
			try
			{
				data.ReadXml(new StringReader(xml));
			}
			catch (Exception)
			{
				return cells;
			}
			if (data.Tables["CellData"] == null)
			{
				return cells;
			}
			foreach (DataRow row in data.Tables["CellData"].Rows)
			{
				DataRow cell = cells.NewRow();
				foreach (DataColumn column in cells.Columns)
				{
					// SampleID is not copied, so rows read from XML have a null SampleID. Columns
					// missing from the XML stay null, and extra ones are dropped.
					if (column.ColumnName != "SampleID" && data.Tables["CellData"].Columns.Contains(column.ColumnName))
					{
						cell[column.ColumnName] = HBBBString.ToString(row[column.ColumnName]);
					}
				}
				cells.Rows.Add(cell);
			}
			return cells;
		}

		/// <summary>单位一期报表（版本 0）的单元数据</summary>
		private DataTable FirmCells(int sampleID, string firmCode, string period)
		{
			// When no report row exists, the scalar becomes "", and ReadCells returns an empty
			// table.
			return ReadCells(Convert.ToString(SqlHelper.Scalar(strConn, "select SampleData from HB_Report where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = '0'",
				sampleID, firmCode, ReportStateSystem.PeriodDate(period))));
		}

		/// <summary>样表的工作底稿，带单元所在表页的号（SheetID，按底稿的表页名称）</summary>
		private DataTable Drafts(int sampleID)
		{
			DataTable drafts = new DataTable();
			// SheetID comes from joining on the sheet name, and it is cast to text to compare with
			// the text SheetID in cell data. A sheet name that has no match gives a null SheetID.
			SqlHelper.Fill(strConn, drafts, "select d.DraftItemName, d.AliasName, d.CellCoor, d.ColidateItemCode, d.ColidateItemName, d.ColidateDirection, cast(s.SheetAttribID as char) as SheetID " +
				"from HB_DraftDefine d left join HB_SheetAttrib s on s.SampleAttribID = d.SampleID and s.SName = d.SName where d.SampleID = @p0 order by d.DraftDefineID", sampleID);
			return drafts;
		}

		/// <summary>实例的有效抵销分录按合并科目的借方、贷方合计（科目编码 → decimal[2]）</summary>
		private Hashtable Eliminations(int instanceID)
		{
			DataTable items = new DataTable();
			// Only vouchers with status 'T' count, and amounts are summed per item code across all
			// their lines.
			SqlHelper.Fill(strConn, items, "select i.ConsolidateItemCode, sum(i.DebtorMoney) as Debtor, sum(i.LenderMoney) as Lender from HB_EliminationVoucherItem i " +
				"join HB_EliminationVoucher v on v.EliminationVoucherID = i.EliminationVoucherID where v.ConsolidateInstanceID = @p0 and v.Status = 'T' group by i.ConsolidateItemCode", instanceID);
			Hashtable result = new Hashtable();
			foreach (DataRow row in items.Rows)
			{
				// Keys are trimmed so they match the trimmed item codes read from draft lines.
				result[HBBBString.ToString(row["ConsolidateItemCode"]).Trim()] = new decimal[] { Convert.ToDecimal(row["Debtor"]), Convert.ToDecimal(row["Lender"]) };
			}
			return result;
		}

		/// <summary>样表中有合并属性（工作底稿中的单元）的表页号</summary>
		public string[] GetConsolidationSampleSheetArrayData(int sampleID)
		{
			DataTable sheets = GetConsolidateSheetIDBySampleID(sampleID).Tables[0];
			string[] ids = new string[sheets.Rows.Count];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = HBBBString.ToString(sheets.Rows[i]["SheetAttribID"]);
			}
			return ids;
		}

		/// <summary>样表中有合并属性的表页（表 SheetAttrib：SheetAttribID、SName）</summary>
		public DataSet GetConsolidateSheetIDBySampleID(int sampleID)
		{
			DataSet data = new DataSet("SheetData");
			// A sheet is included when at least one draft row names it. Sheets are ordered by
			// SOrder, then by id.
			SqlHelper.Fill(strConn, data.Tables.Add("SheetAttrib"), "select s.SheetAttribID, s.SName from HB_SheetAttrib s where s.SampleAttribID = @p0 " +
				"and exists (select 1 from HB_DraftDefine d where d.SampleID = s.SampleAttribID and d.SName = s.SName) order by s.SOrder, s.SheetAttribID", sampleID);
			return data;
		}

		/// <summary>表页号（逗号分隔）的名称，逗号分隔</summary>
		public string GetSheetNameByID(int sampleID, string sheetIDs)
		{
			ArrayList names = new ArrayList();
			// Each id is looked up separately, and ids with no sheet are left out. For example,
			// "3,5", where only sheet 3 exists, yields just sheet 3's name.
			foreach (string id in sheetIDs.Split(','))
			{
				object name = SqlHelper.Scalar(strConn, "select SName from HB_SheetAttrib where SampleAttribID = @p0 and SheetAttribID = @p1", sampleID, HBBBString.GetInt(id));
				if (name != null && name != DBNull.Value)
				{
					names.Add(Convert.ToString(name));
				}
			}
			return string.Join(",", (string[])names.ToArray(typeof(string)));
		}

		/// <summary>表页（名称逗号分隔）上定义了合并科目的底稿单元的别名，逗号分隔</summary>
		public string GetConsolidateAlias(int sampleID, string reportName)
		{
			ArrayList aliases = new ArrayList();
			// The names are split on commas without trimming, so each must match a draft's SName
			// exactly.
			ArrayList sheets = new ArrayList(HBBBString.ToString(reportName).Split(','));
			DataTable drafts = new DataTable();
			SqlHelper.Fill(strConn, drafts, "select SName, AliasName from HB_DraftDefine where SampleID = @p0 and ColidateItemCode is not null and ColidateItemCode <> '' order by DraftDefineID", sampleID);
			foreach (DataRow row in drafts.Rows)
			{
				if (sheets.Contains(HBBBString.ToString(row["SName"])))
				{
					aliases.Add(HBBBString.ToString(row["AliasName"]));
				}
			}
			return string.Join(",", (string[])aliases.ToArray(typeof(string)));
		}

		/// <summary>样表的 SampleGuid</summary>
		public string GetGuidBySampleID(int sampleID)
		{
			return HBBBString.ToString(SqlHelper.Scalar(strConn, "select SampleGuid from HB_SampleAttrib where SampleAttribID = @p0", sampleID));
		}

		/// <summary>合并结果（版本 C/A+分类号）一期的单元数据</summary>
		private DataTable ResultCells(string sampleID, string period, string version)
		{
			// The lookup uses sample, period and version, and the version includes the sort.
			return ReadCells(Convert.ToString(SqlHelper.Scalar(strConn, "select ReportData from HB_ConsolidateResult where SampleID = @p0 and Period = @p1 and Version = @p2",
				HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period), version)));
		}

		/// <summary>
		/// 样表一期的合并结果（version 为 VersionHelper 的版本：合并报表或调整表）中表页 sheetIDString（逗号分隔，空为全部）的单元数据 XML
		/// （表 CellData）；aliaString 是页面的抵销别名，不限定单元。没有合并结果时为空的 DataSet。
		/// </summary>
		public string GetConsolidateString(string period, string sampleID, string sheetIDString, string aliaString, string version)
		{
			DataTable cells = ResultCells(sampleID, period, version);
			ArrayList sheets = new ArrayList(HBBBString.ToString(sheetIDString).Split(','));
			// Rows are walked backwards so that RemoveAt does not shift rows that have not been
			// checked yet. An empty sheetIDString keeps every row.
			for (int i = cells.Rows.Count - 1; i >= 0; i--)
			{
				if (HBBBString.ToString(sheetIDString).Trim() != "" && !sheets.Contains(HBBBString.ToString(cells.Rows[i]["SheetID"])))
				{
					cells.Rows.RemoveAt(i);
				}
			}
			// Even with no rows, cells belongs to the DataSet made by NewCells, so the XML is
			// never empty text.
			return cells.DataSet.GetXml();
		}

		/// <summary>
		/// 合并草表的 XML：工作底稿的每个单元（DraftItem：ItemName、Alias、ConsolidateItem、Direction），SingleCompany 时每个成员单位的值
		/// （Firm：Name、Value），再为合计（Total）、抵销借方（Debtor）、抵销贷方（Lender）和合并数（Consolidate）。样表没有底稿时抛出
		/// ConsolidateAttribNotDefined，实例还没有合并时抛出 NotDoneConsolidation。
		/// </summary>
		public string GetDraftXmlData(string userCode, DraftTypeEnum draftType, string dealFirmName)
		{
			ConsolidateArguments arg = GetConsolidateArguments(userCode);
			DataTable drafts = Drafts(arg.SampleID);
			if (drafts.Rows.Count == 0)
			{
				throw new ConsolidateAttribNotDefined();
			}
			DataTable result = ResultCells(arg.SampleID.ToString(), arg.FisPeriod, VersionHelper.GetVersion(arg.CategoryID, VersionEnum.Consolidate));
			if (result.Rows.Count == 0)
			{
				throw new NotDoneConsolidation();
			}
			Hashtable eliminations = Eliminations(arg.InstanceID);
			// Each member's cells are loaded once, in FirmCodeList order, and reused for every
			// draft line.
			DataTable[] firms = new DataTable[arg.FirmCodeList.Length];
			for (int i = 0; i < firms.Length; i++)
			{
				firms[i] = FirmCells(arg.SampleID, arg.FirmCodeList[i], arg.FisPeriod);
			}
			// The XML is built as text, so every value from the data goes through Escape.
			StringBuilder xml = new StringBuilder("<Draft><DealFirm>" + Escape(dealFirmName) + "</DealFirm><Period>" + Escape(arg.ReportPeriod) + "</Period>");
			foreach (DataRow draft in drafts.Rows)
			{
				string coor = HBBBString.ToString(draft["CellCoor"]).Trim().ToUpper();
				string sheet = HBBBString.ToString(draft["SheetID"]);
				string item = HBBBString.ToString(draft["ColidateItemCode"]).Trim();
				xml.Append("<DraftItem><ItemName>" + Escape(HBBBString.ToString(draft["DraftItemName"])) + "</ItemName><Alias>" + Escape(HBBBString.ToString(draft["AliasName"])) +
					"</Alias><ConsolidateItem>" + Escape(HBBBString.ToString(draft["ColidateItemName"])) + "</ConsolidateItem><Direction>" + Escape(HBBBString.ToString(draft["ColidateDirection"])) + "</Direction>");
				decimal total = 0;
				for (int i = 0; i < firms.Length; i++)
				{
					decimal value = CellNumber(firms[i], sheet, coor);
					total += value;
					if (draftType == DraftTypeEnum.SingleCompany)
					{
						xml.Append("<Firm><Name>" + Escape(arg.FirmNameList[i]) + "</Name><Value>" + Text(value) + "</Value></Firm>");
					}
				}
				decimal[] money = item != "" && eliminations.ContainsKey(item) ? (decimal[])eliminations[item] : new decimal[2];
				// Total is the plain sum of member values. Consolidate is read from the stored
				// result, so it reflects eliminations and recalculated formulas.
				xml.Append("<Total>" + Text(total) + "</Total><Debtor>" + Text(money[0]) + "</Debtor><Lender>" + Text(money[1]) + "</Lender><Consolidate>" +
					Text(CellNumber(result, sheet, coor)) + "</Consolidate></DraftItem>");
			}
			return xml.Append("</Draft>").ToString();
		}

		private static decimal CellNumber(DataTable cells, string sheet, string coor)
		{
			foreach (DataRow cell in cells.Rows)
			{
				decimal value;
				// A sheet mismatch is ignored when either side's sheet id is empty. The first
				// matching cell with a numeric value wins, and the result is 0 when there is none.
				if (HBBBString.ToString(cell["CellCoor"]).Trim().ToUpper() == coor && (sheet == "" || HBBBString.ToString(cell["SheetID"]) == "" || HBBBString.ToString(cell["SheetID"]) == sheet)
					&& Number(cell["Value"], out value))
				{
					return value;
				}
			}
			return 0;
		}

		private static string Escape(string text)
		{
			// SecurityElement.Escape replaces <, >, &, quotes and apostrophes with entities, and
			// null becomes an empty string.
			return SecurityElement.Escape(text == null ? "" : text);
		}

		/// <summary>
		/// 各单位（按 firmCodes 的顺序，每个单位一行）一期报表中别名 aliases 的值（每个别名一列，没有的为 0）
		/// </summary>
		public DataSet GetSampleDataByAliasAndFirmList(string sampleID, string[] firmCodes, string[] aliases, string period)
		{
			DataSet data = new DataSet("SampleData");
			DataTable table = data.Tables.Add("Data");
			foreach (string alias in aliases)
			{
				// Each alias becomes a column. A repeated alias makes Columns.Add throw a
				// DuplicateNameException.
				table.Columns.Add(alias, typeof(decimal));
			}
			foreach (string firm in firmCodes)
			{
				DataTable cells = FirmCells(HBBBString.GetInt(sampleID), firm, period);
				DataRow row = table.NewRow();
				foreach (string alias in aliases)
				{
					decimal value = 0;
					foreach (DataRow cell in cells.Rows)
					{
						if (HBBBString.ToString(cell["SName"]) == alias && Number(cell["Value"], out value))
						{
							break;
						}
						// Only a cell with a matching SName and a numeric value ends the search.
						// Otherwise value goes back to 0, so an alias with no such cell stores 0.
						value = 0;
					}
					row[alias] = value;
				}
				table.Rows.Add(row);
			}
			return data;
		}

		/// <summary>母公司一期的附加表“投资”：第 0 列长期投资账面值（InvestValue），第 1 列直接持股比例（ShareProportion），及被投资单位 OtherFirmCode</summary>
		public DataSet GetTwoSpecailValue(string sampleID, string parentFirmCode, string period)
		{
			DataSet data = new DataSet("InvestData");
			DataTable table = data.Tables.Add("Invest");
			table.Columns.Add("InvestValue", typeof(string));
			table.Columns.Add("ShareProportion", typeof(string));
			table.Columns.Add("OtherFirmCode", typeof(string));
			DataSet invest = new ReportSystem(strConn).RetrieveInvestData(HBBBString.GetInt(sampleID), parentFirmCode, period);
			if (invest.Tables.Contains("Invest"))
			{
				DataTable rows = invest.Tables["Invest"];
				foreach (DataRow row in rows.Rows)
				{
					// A missing column falls back to "0" for amounts and "" for the firm code. A
					// missing Invest table gives an empty result table.
					table.Rows.Add(rows.Columns.Contains("InvestValue") ? HBBBString.ToString(row["InvestValue"]) : "0",
						rows.Columns.Contains("ShareProportion") ? HBBBString.ToString(row["ShareProportion"]) : "0",
						rows.Columns.Contains("OtherFirmCode") ? HBBBString.ToString(row["OtherFirmCode"]) : "");
				}
			}
			return data;
		}

		/// <summary>
		/// 提交一个任务给任务队列（UFSYSTEM 的 HB_Task，状态 W 等待）：队列以 arguments 构造 assemblyName 中的 typeName，再调 methodName。
		/// arguments 以 XML 保存（object[] 的 XmlSerializer 序列化）。
		/// </summary>
		public bool SubmitTask(string sysConnStr, string taskGuid, string taskName, string userCode, string firmName, DateTime submitTime, string memo,
			string mobile, string email, string assemblyName, string typeName, string methodName, object[] arguments, string accConnStr)
		{
			Type[] types = new Type[arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
			{
				// The concrete types are gathered so XmlSerializer can write each element of the
				// object array. A null argument throws at GetType.
				types[i] = arguments[i].GetType();
			}
			StringWriter writer = new StringWriter();
			new XmlSerializer(typeof(object[]), types).Serialize(writer, arguments);
			// The task row goes to sysConnStr, while accConnStr is stored with it. The return is
			// true only when exactly one row was inserted.
			return SqlHelper.Execute(sysConnStr, "insert into HB_Task (TaskGuid, TaskName, UserCode, FirmName, SubmitTime, Memo, Mobile, Email, AssemblyName, TypeName, MethodName, " +
				"Arguments, AccConnStr, State) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, 'W')", taskGuid, taskName, userCode, firmName, submitTime,
				memo, mobile, email, assemblyName, typeName, methodName, writer.ToString(), accConnStr) == 1;
		}

	}
}
