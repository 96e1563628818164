/*
 * Runs a sample's audit formulas against cell data, then stores and reports the outcome. ExecAudit
 * loads the formulas and aliases once. It takes each firm's report XML from ReportSystem, or the
 * consolidated XML from ConsolidateData, and hands each dataset to Audit. Audit evaluates every
 * formula through AuditExpression, uses CellValue as the name lookup, and rewrites that firm's
 * results inside one transaction. GetAuditResultData and GetAuditResultDetailData read the stored
 * rows back through RESULT_SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 审核：用样表的审核公式检查报告单位一期的报表数据（ReportType 0）或一个合并分类一期的合并结果（ReportType 1），
	/// 每个公式一行结果存入 HB_AuditResult（是否通过和两边的值）；同一单位、期间再审核时替换上次的结果。
	/// 处理级别为错误（MsgLayer 1）的公式未通过时审核不通过，警告只提示。
	/// </summary>
	public class AuditResultSystem
	{
		private const string RESULT_SQL = "from HB_AuditResult r join HB_AuditFormula a on a.FormulaID = r.FormulaID left join HB_Firm f on f.FirmCode = r.FirmCode " +
			"where r.SampleID = @p0 and r.Period = @p1 and r.ReportType = @p2 ";
		private const string AUDIT_DATE = "date_format(max(r.AuditDate), '%Y-%m-%d %H:%i:%s') as AuditDate";

		private string strConn;

		public AuditResultSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>
		/// 审核。reportType 为 0 时审核各报告单位（reportFirmCodeList）该期的报表，没有报表的单位不审核；否则审核合并分类
		/// consolidateSortID 的合并结果（单位为 reportFirmCodeList[0]），没有合并结果时返回 "ConsolidateDataIsNull"。
		/// dealType 为 C（批量审核）时返回 null；为 A（审核）或 R（审核并上报）时审核一个单位，全部通过返回 "True"，
		/// 否则返回未通过的公式号，最后一项是审核是否通过（如 "12,15,False"，只有警告未通过时如 "12,True"）。
		/// </summary>
		public string ExecAudit(string sampleID, string period, string reportType, string[] reportFirmCodeList, string dealType, string consolidateSortID)
		{
			int sample = HBBBString.GetInt(sampleID);
			AuditFormulaData formulas = new AuditFormulaDefineSystem(strConn).GetAuditFormulaDataBySampleID(sampleID);
			Hashtable aliases = AuditFormulaDefineSystem.AliasCells(strConn, sample);
			// Any reportType other than '0' is treated as consolidation. The result is stored for
			// the first firm in the list with ReportType 1, and null is returned whatever dealType
			// is.
			if (reportType != "0")
			{
				string consolidated = ConsolidateData(sampleID, period, consolidateSortID);
				if (consolidated == null)
				{
					return "ConsolidateDataIsNull";
				}
				Audit(sample, period, "1", reportFirmCodeList[0], consolidateSortID, consolidated, formulas, aliases);
				return null;
			}
			ReportSystem reports = new ReportSystem(strConn);
			ArrayList failed = new ArrayList();
			bool pass = true;
			foreach (string firmCode in reportFirmCodeList)
			{
				// An empty string means the firm has no report. In batch mode such a firm is
				// skipped; otherwise it is audited with no cells, so every name reads as 0.
				string data = reports.RetrieveSampleDataXML(sampleID, firmCode.Trim(), period, "0");
				if (data == "" && dealType == "C")
				{
					continue;
				}
				// pass stays true only while no firm fails an error-level formula. failed collects
				// formula IDs across all firms, so the same ID can appear once per firm.
				pass &= Audit(sample, period, "0", firmCode.Trim(), "", data, formulas, aliases, failed);
			}
			if (dealType == "C")
			{
				return null;
			}
			// An empty firm list also gives 'True', since nothing was added to failed.
			return failed.Count == 0 ? "True" : string.Join(",", (string[])failed.ToArray(typeof(string))) + "," + pass;
		}

		private bool Audit(int sampleID, string period, string reportType, string firmCode, string sortID, string dataXml, AuditFormulaData formulas, Hashtable aliases)
		{
			return Audit(sampleID, period, reportType, firmCode, sortID, dataXml, formulas, aliases, new ArrayList());
		}

		/// <summary>审核一份数据（ReportService 的单元数据 XML，表 CellData）并存下结果；failed 收集未通过的公式号，返回是否通过</summary>
		private bool Audit(int sampleID, string period, string reportType, string firmCode, string sortID, string dataXml, AuditFormulaData formulas, Hashtable aliases, ArrayList failed)
		{
			DataSet data = new DataSet();
			// Null or blank XML leaves the DataSet without tables, so cells is null and CellValue
			// returns 0 for every name.
			if (dataXml != null && dataXml.Trim() != "")
			{
				data.ReadXml(new StringReader(dataXml));
			}
			DataTable cells = data.Tables["CellData"];
			Func<string, decimal> value = delegate(string name)
			{
				return CellValue(cells, name, aliases);
			};
			bool pass = true;
			// All result rows of this run share one timestamp, which AUDIT_DATE's max then
			// reports.
			string stamp = HBBBDate.Now();
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Deleting and reinserting in the same transaction replaces the previous results
				// for this firm, period and consolidation sort.
				SqlHelper.Execute(transaction, "delete from HB_AuditResult where SampleID = @p0 and Period = @p1 and ReportType = @p2 and FirmCode = @p3 and ConsolidateSortID = @p4",
					sampleID, ReportStateSystem.PeriodDate(period), reportType, firmCode, sortID);
				foreach (DataRow formula in formulas.Tables["HB_AuditFormula"].Rows)
				{
					decimal left = 0, right = 0;
					bool holds;
					try
					{
						// Each formula is parsed again against the current aliases. A condition
						// that no longer parses is recorded as not passed, with both values 0.
						holds = new AuditExpression(Convert.ToString(formula["FormulaName"]), aliases).Holds(value, out left, out right);
					}
					catch (FormatException)
					{
						// 样表的别名改了以后公式已不成立
						holds = false;
					}
					if (!holds)
					{
						failed.Add(Convert.ToString(formula["FormulaID"]));
						// Only MsgLayer 1 turns the overall result false; warnings are added to
						// failed but leave pass true.
						pass &= Convert.ToString(formula["MsgLayer"]) != "1";
					}
					SqlHelper.Execute(transaction, "insert into HB_AuditResult (SampleID, Period, ReportType, FirmCode, ConsolidateSortID, FormulaID, IsPass, LeftValue, RightValue, AuditDate) " +
						"values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", sampleID, ReportStateSystem.PeriodDate(period), reportType, firmCode, sortID,
						formula["FormulaID"], holds ? "Y" : "N", left, right, stamp);
				}
			});
			return pass;
		}

		/// <summary>单元的值：别名按其单元（或数据中记下的别名），其他名字为单元坐标；没有或不是数时为 0</summary>
		private static decimal CellValue(DataTable cells, string name, Hashtable aliases)
		{
			if (cells == null || !cells.Columns.Contains("Value"))
			{
				return 0;
			}
			// An alias carries its sheet ID and coordinate; any other name is looked up as a
			// coordinate on any sheet.
			string[] cell = aliases.ContainsKey(name) ? (string[])aliases[name] : new string[] { "", name };
			foreach (DataRow row in cells.Rows)
			{
				string sheet = cells.Columns.Contains("SheetID") ? HBBBString.ToString(row["SheetID"]) : "";
				// Coordinates match case-insensitively when the alias has no sheet, the row has no
				// sheet, or the two sheets agree. For example, an alias on sheet 3 at C5 matches a
				// C5 row with SheetID 3 or empty, but not SheetID 4.
				bool match = cells.Columns.Contains("CellCoor") && string.Equals(HBBBString.ToString(row["CellCoor"]).Trim(), cell[1], StringComparison.OrdinalIgnoreCase)
					&& (cell[0] == "" || sheet == "" || sheet == cell[0]);
				// The first matching row wins. A row whose SName equals the alias also matches,
				// even at another coordinate.
				if (match || (aliases.ContainsKey(name) && cells.Columns.Contains("SName") && HBBBString.ToString(row["SName"]) == name))
				{
					decimal number;
					// When ConsolidateSystem.Number rejects the value, the cell counts as 0.
					return ConsolidateSystem.Number(row["Value"], out number) ? number : 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// 合并分类一期的合并结果（单元数据 XML）：合并计算的结果（HB_ConsolidateResult，版本 C+分类号），没有时为合并分类部分的期初合并数据
		/// （HB_ConsolidateFirstData，表还不在时没有结果）；都没有时为 null。
		/// </summary>
		private string ConsolidateData(string sampleID, string period, string consolidateSortID)
		{
			// The computed result is stored under version 'C' plus the sort number, so sort 7
			// gives C7. Each table is checked for existence before it is queried.
			object result = TableExists(strConn, "HB_ConsolidateResult") ? SqlHelper.Scalar(strConn, "select ReportData from HB_ConsolidateResult where SortID = @p0 and SampleID = @p1 and Period = @p2 and Version = @p3",
				HBBBString.GetInt(consolidateSortID), HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period), "C" + HBBBString.GetInt(consolidateSortID)) : null;
			if (result != null && result != DBNull.Value)
			{
				return Convert.ToString(result);
			}
			if (!TableExists(strConn, "HB_ConsolidateFirstData"))
			{
				return null;
			}
			object data = SqlHelper.Scalar(strConn, "select ReportData from HB_ConsolidateFirstData where SortID = @p0 and SampleID = @p1 and Period = @p2",
				HBBBString.GetInt(consolidateSortID), HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period));
			// A blank opening-data record counts as no data, which makes ExecAudit return
			// ConsolidateDataIsNull.
			return data == null || data == DBNull.Value || Convert.ToString(data).Trim() == "" ? null : Convert.ToString(data);
		}

		/// <summary>账套中是否有此表（其他部分建立的表）</summary>
		internal static bool TableExists(string connStr, string table)
		{
			// Compares with lower(@p0) in the current schema, so it matches table names stored in
			// lower case.
			return Convert.ToInt32(SqlHelper.Scalar(connStr, "select count(*) from information_schema.tables where table_schema = database() and table_name = lower(@p0)", table)) > 0;
		}

		/// <summary>
		/// 审核结果列表（表 AuditResult）。reportType 1：合并结果审核未通过的公式；reportType 0 时 searchType 0 为审核未通过的单位
		/// （有错误级的公式未通过，不含公式的列），searchType 1 为公式 formulaID 审核通过的单位。
		/// </summary>
		public DataSet GetAuditResultData(string sampleID, string period, string reportType, string formulaID, string searchType)
		{
			DataSet data = new DataSet("AuditResultData");
			DataTable table = data.Tables.Add("AuditResult");
			object[] values = { HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period), reportType, HBBBString.GetInt(formulaID) };
			const string columns = "select r.FirmCode, max(f.FirmName) as FirmName, max(r.IsPass) as IsPass, max(a.FormulaName) as formulaName, max(a.MsgLayer) as MsgLayer, " +
				AUDIT_DATE + ", max(a.MsgContent) as MsgContent ";
			// Counts only error-level failures and groups by firm, giving one row per firm however
			// many formulas failed.
			if (reportType == "0" && searchType == "0")
			{
				SqlHelper.Fill(strConn, table, "select r.FirmCode, max(f.FirmName) as FirmName, 'N' as IsPass, " + AUDIT_DATE + " " + RESULT_SQL +
					"and r.IsPass = 'N' and a.MsgLayer = '1' group by r.FirmCode order by r.FirmCode", values);
			}
			else if (reportType == "0")
			{
				// formulaID is used here as @p3; the other two queries pass it without referring
				// to it.
				SqlHelper.Fill(strConn, table, columns + RESULT_SQL + "and r.FormulaID = @p3 and r.IsPass = 'Y' group by r.FirmCode order by r.FirmCode", values);
			}
			else
			{
				// For consolidation, every failed formula is listed, warnings included, with one
				// row per firm, sort and formula.
				SqlHelper.Fill(strConn, table, columns + RESULT_SQL + "and r.IsPass = 'N' group by r.FirmCode, r.ConsolidateSortID, r.FormulaID order by r.FirmCode, r.FormulaID", values);
			}
			return data;
		}

		/// <summary>一个单位一期的各公式审核结果（表 AuditResultDetail），未通过的在前</summary>
		public DataSet GetAuditResultDetailData(string sampleID, string period, string firmCode, string reportType)
		{
			DataSet data = new DataSet("AuditResultDetailData");
			DataTable table = data.Tables.Add("AuditResultDetail");
			// Strips trailing zeros and then a trailing point from the stored decimals, so 120.50
			// shows as 120.5 and 120.00 as 120.
			SqlHelper.Fill(strConn, table, "select a.FormulaID, a.FormulaName, r.IsPass, a.MsgLayer, trim(trailing '.' from trim(trailing '0' from cast(r.LeftValue as char))) as LeftValue, " +
				"trim(trailing '.' from trim(trailing '0' from cast(r.RightValue as char))) as RightValue, a.MsgContent, date_format(r.AuditDate, '%Y-%m-%d %H:%i:%s') as AuditDate " +
				RESULT_SQL + "and r.FirmCode = @p3 order by r.IsPass, a.MsgLayer desc, a.FormulaID",
				HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period), HBBBString.ToString(reportType) == "" ? "0" : reportType, firmCode);
			// Codes are replaced with display words after the fill, so callers receive text
			// instead of Y/N and 0/1.
			foreach (DataRow row in table.Rows)
			{
				row["IsPass"] = Convert.ToString(row["IsPass"]) == "Y" ? "通过" : "未通过";
				row["MsgLayer"] = Convert.ToString(row["MsgLayer"]) == "1" ? "错误" : "警告";
			}
			return data;
		}
	}
}
