/*
 * Serves the query center: lists firms and classification nodes to choose from, and builds result
 * tables of index values per unit and period. Each search expands the chosen units into firm
 * codes, loads matching reports, and groups them by distinct period. FillIndexes parses the cell
 * XML of each period's reports and evaluates every index code through AuditExpression. It resolves
 * each name with CellValue against a lookup built by Cells, summing the values across the reports.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 查询中心：单位选择（aspx/Ref/FirmSortRef.aspx 的 INDEX 方式）所用的单位，和指标查询、合并分类查询的结果。
	/// 指标的值取自报告单位各期的报表（HB_Report 版本 0 的单元数据）：基础指标为其别名（或坐标）的单元，复合指标为
	/// 其算式（用审核公式的算式计算）。单位分类展开为分类下的单位，各单元按单位合计后再计算指标。
	/// </summary>
	public class IndexSearchesSystem
	{
		private string strConn;

		public IndexSearchesSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>账套把样本下发到的报告单位（表 Company）</summary>
		public FirmData GetFirmExactDataBySampleID(int sampleID, string firmCode)
		{
			FirmData data = new FirmData();
			// Distinct removes repeats when a firm is a report firm of several operations that the
			// firm assigned for this sample.
			SqlHelper.Fill(strConn, data.Tables["Company"],
				"select distinct f.FirmCode as cComCode, f.FirmName as cComAbbName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and o.AssignFirmCode = @p1 order by f.FirmCode", sampleID, firmCode);
			return data;
		}

		/// <summary>所选的单位分类（节点号以逗号分隔）：[i,0] 节点号，[i,1] 名称</summary>
		public string[,] GetSelectedFirmSortArray(string firmSortIDs, int sampleID, string firmCode)
		{
			ArrayList rows = new ArrayList();
			// Each ID is trimmed, blank entries are skipped, and IDs with no HB_FirmSort row are
			// dropped. For example, "3, 7," yields rows for 3 and 7 if both exist.
			foreach (string id in HBBBString.ToString(firmSortIDs).Split(','))
			{
				object name = id.Trim() == "" ? null : SqlHelper.Scalar(strConn, "select NodeName from HB_FirmSort where NodeID = @p0", HBBBString.GetInt(id.Trim()));
				if (name != null)
				{
					rows.Add(new string[] { id.Trim(), Convert.ToString(name) });
				}
			}
			// The list is copied into a two-column array so that each row keeps its ID and name
			// side by side.
			string[,] result = new string[rows.Count, 2];
			for (int i = 0; i < rows.Count; i++)
			{
				result[i, 0] = ((string[])rows[i])[0];
				result[i, 1] = ((string[])rows[i])[1];
			}
			return result;
		}

		/// <summary>样表的表页号</summary>
		public string[] GetSheetIDArray(int sampleID)
		{
			DataTable table = new DataTable();
			// Sheet IDs follow SOrder, with the ID as tie-break, which is the sheet order of the
			// sample.
			SqlHelper.Fill(strConn, table, "select SheetAttribID from HB_SheetAttrib where SampleAttribID = @p0 order by SOrder, SheetAttribID", sampleID);
			string[] result = new string[table.Rows.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = Convert.ToString(table.Rows[i][0]);
			}
			return result;
		}

		/// <summary>
		/// 指标查询的结果：一张表，列为 FirmCode、FirmName、Period（yyyy-MM-dd），然后每个指标一列（列名为指标编码，
		/// 顺序同 para.IndexArray）。每个单位（或分类）在期间范围内有报表的每期一行；没有的值为空。
		/// </summary>
		public DataSet GetIndexSearchesReslultData(string sampleID, SearchesTypeEnum.IndexSearchesParaInfo para, ref string resultInfo)
		{
			int sample = HBBBString.GetInt(sampleID);
			CheckIndex(para.IndexArray);
			// The spread type decides whether units are classification nodes expanded by SortFirms
			// or single firm codes. Column 0 of either array is the key and column 1 is the
			// display name.
			string[,] units = para.FirmSpreadType == SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort ? para.FirmSortArray : para.FirmCodeArray;
			if (units == null || units.GetLength(0) == 0)
			{
				throw new CommonException(1502);
			}
			string start = para.TimeArray[0, 0];
			// With one row in TimeArray, the search covers that single period; the start and end
			// may be given in either order.
			string end = para.TimeArray.GetLength(0) > 1 ? para.TimeArray[1, 0] : start;
			DataSet data = new DataSet("IndexSearchesData");
			DataTable table = ResultTable(data, para.IndexArray, "FirmCode", "FirmName", "Period");
			Hashtable cells = Cells(sample);
			for (int u = 0; u < units.GetLength(0); u++)
			{
				// For a classification, the reports of all its firms are loaded together, so each
				// period row holds totals over those firms.
				string[] firms = para.FirmSpreadType == SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort ? SortFirms(units[u, 0]) : new string[] { units[u, 0] };
				DataTable reports = Reports(sample, firms, start, end);
				foreach (string period in Periods(reports))
				{
					DataRow row = table.NewRow();
					row[0] = units[u, 0];
					row[1] = units[u, 1];
					row[2] = period;
					// The Select filter quotes the period text, which works because Periods
					// returns values formatted as yyyy-MM-dd.
					FillIndexes(row, 3, para.IndexArray, reports.Select("Period = '" + period + "'"), cells);
					table.Rows.Add(row);
				}
			}
			return data;
		}

		/// <summary>
		/// 合并分类查询的结果：列为 Period、Version（分类号），每个指标一列（列名为指标编码），最后为分类名称；
		/// 每个分类在期间范围内有合并数据的每期一行。合并数据为分类的期初合并数据（HB_ConsolidateFirstData）
		/// 和合并计算的结果（HB_ConsolidateResult 中的合并报表，版本 C&lt;分类号&gt;）。
		/// </summary>
		public DataSet GetConsolidateSearchesReslultData(string sampleID, SearchesTypeEnum.ConsolidateSearchesParaInfo para, ref string totalData)
		{
			int sample = HBBBString.GetInt(sampleID);
			CheckIndex(para.IndexArray);
			if (para.SortIDArray == null || para.SortIDArray.GetLength(0) == 0)
			{
				throw new CommonException(1503);
			}
			DataSet data = new DataSet("ConsolidateSearchesData");
			// SortName is added after the index columns, so it is the last column, while index
			// values start at column 2.
			DataTable table = ResultTable(data, para.IndexArray, "Period", "Version");
			table.Columns.Add("SortName", typeof(string));
			Hashtable cells = Cells(sample);
			// Unlike the index search, TimeArray here is one-dimensional, and the end defaults to
			// the start.
			string end = para.TimeArray.Length > 1 ? para.TimeArray[1] : para.TimeArray[0];
			for (int u = 0; u < para.SortIDArray.GetLength(0); u++)
			{
				int sortID = HBBBString.GetInt(para.SortIDArray[u, 0]);
				DataTable reports = new DataTable();
				// Opening data and calculated results are filled into the same table, so a period
				// present in both feeds both rows into the same sum.
				SqlHelper.Fill(strConn, reports, "select date_format(Period, '%Y-%m-%d') as Period, ReportData as SampleData from HB_ConsolidateFirstData " +
					"where SortID = @p0 and SampleID = @p1 and Period between least(@p2, @p3) and greatest(@p2, @p3)", sortID, sample, Date(para.TimeArray[0]), Date(end));
				SqlHelper.Fill(strConn, reports, "select date_format(Period, '%Y-%m-%d') as Period, ReportData as SampleData from HB_ConsolidateResult " +
					"where SortID = @p0 and SampleID = @p1 and Version = concat('C', @p0) and Period between least(@p2, @p3) and greatest(@p2, @p3)",
					sortID, sample, Date(para.TimeArray[0]), Date(end));
				foreach (string period in Periods(reports))
				{
					DataRow row = table.NewRow();
					row[0] = period;
					row[1] = para.SortIDArray[u, 0];
					row[table.Columns.Count - 1] = para.SortIDArray[u, 1];
					FillIndexes(row, 2, para.IndexArray, reports.Select("Period = '" + period + "'"), cells);
					table.Rows.Add(row);
				}
			}
			return data;
		}

		/// <summary>没有选择指标时提示</summary>
		private static void CheckIndex(string[,] indexArray)
		{
			if (indexArray == null || indexArray.GetLength(0) == 0)
			{
				throw new CommonException(1501);
			}
		}

		private static DataTable ResultTable(DataSet data, string[,] indexArray, params string[] keys)
		{
			// The table is always named "Result", so each DataSet gets only one call.
			DataTable table = data.Tables.Add("Result");
			foreach (string key in keys)
			{
				table.Columns.Add(key, typeof(string));
			}
			for (int i = 0; i < indexArray.GetLength(0); i++)
			{
				// Index codes become column names, so a repeated code, or a code equal to a key
				// column name, makes Columns.Add throw.
				table.Columns.Add(indexArray[i, 0], typeof(decimal));
			}
			return table;
		}

		private static DateTime Date(string period)
		{
			return ReportStateSystem.PeriodDate(period);
		}

		/// <summary>单位分类下的单位编码（节点本身是单位时为它自己）</summary>
		private string[] SortFirms(string nodeID)
		{
			DataTable nodes = new DataTable();
			// Loads only the nodes of the selected node's tree. An unknown node ID gives no rows,
			// and the method then returns an empty array.
			SqlHelper.Fill(strConn, nodes, "select NodeID, NodeCode, FatherID, NodeProperty from HB_FirmSort where RootID = (select RootID from HB_FirmSort where NodeID = @p0)", HBBBString.GetInt(nodeID));
			ArrayList firms = new ArrayList();
			ArrayList branch = new ArrayList();
			branch.Add(nodeID);
			// Breadth-first over node IDs as strings: a child whose FatherID text equals an ID in
			// the branch is appended. An entity node adds its code when its own turn comes. For
			// example, node 5 with firm 9 under it and classification 8 holding firm 10 gives the
			// codes for 9 and 10.
			for (int i = 0; i < branch.Count; i++)
			{
				foreach (DataRow node in nodes.Rows)
				{
					string id = Convert.ToString(node["NodeID"]);
					if (id == (string)branch[i] && Convert.ToString(node["NodeProperty"]) == "E")
					{
						firms.Add(Convert.ToString(node["NodeCode"]));
					}
					if (HBBBString.ToString(node["FatherID"]) == (string)branch[i])
					{
						branch.Add(id);
					}
				}
			}
			return (string[])firms.ToArray(typeof(string));
		}

		/// <summary>单位在期间范围内（起止可颠倒）已填的报表：Period、SampleData</summary>
		private DataTable Reports(int sampleID, string[] firms, string start, string end)
		{
			DataTable reports = new DataTable();
			// With no firms, the method skips the query and returns a table with only a Period
			// column, so Periods and Select still work and find nothing.
			if (firms.Length == 0)
			{
				reports.Columns.Add("Period", typeof(string));
				return reports;
			}
			object[] values = new object[firms.Length + 3];
			string names = "";
			values[0] = sampleID;
			values[1] = Date(start);
			values[2] = Date(end);
			for (int i = 0; i < firms.Length; i++)
			{
				// Firm codes bind from @p3 onward, after the sample and the two dates; two firms
				// give "in (@p3, @p4)".
				names += (i > 0 ? ", @p" : "@p") + (i + 3);
				values[i + 3] = firms[i];
			}
			// Only version 0 reports whose State is not '0' are counted. least and greatest let
			// start and end come in either order.
			SqlHelper.Fill(strConn, reports, "select date_format(Period, '%Y-%m-%d') as Period, SampleData from HB_Report where SampleID = @p0 and Version = '0' and State <> '0' " +
				"and Period between least(@p1, @p2) and greatest(@p1, @p2) and ReportFirmCode in (" + names + ")", values);
			return reports;
		}

		private static ArrayList Periods(DataTable reports)
		{
			ArrayList periods = new ArrayList();
			foreach (DataRow report in reports.Rows)
			{
				if (!periods.Contains(report["Period"]))
				{
					periods.Add(report["Period"]);
				}
			}
			// Periods are strings in yyyy-MM-dd form, so a plain string sort puts them in date
			// order.
			periods.Sort();
			return periods;
		}

		/// <summary>样表中可作指标编码的名字：别名和基础指标的别名，值为 { 表页号, 单元坐标 }</summary>
		private Hashtable Cells(int sampleID)
		{
			// Sample aliases are added first, and a basic index alias is added only when its name
			// is free, so a sample alias wins a name clash.
			Hashtable cells = AuditFormulaDefineSystem.AliasCells(strConn, sampleID);
			DataTable basic = new IndexDefineSystem(strConn).GetDefineIndexNeedDataBySampleID(sampleID, "basic").Tables["BasicIndex"];
			foreach (DataRow row in basic.Rows)
			{
				string alias = HBBBString.ToString(row["BasicIndexAlias"]);
				if (alias != "" && !cells.ContainsKey(alias))
				{
					cells.Add(alias, new string[] { HBBBString.ToString(row["SheetID"]), HBBBString.ToString(row["BasicIndexCellCoor"]) });
				}
			}
			return cells;
		}

		/// <summary>由几份报表（合计）计算各指标，写入 row 从 column 起的列；报表中没有的指标为空</summary>
		private static void FillIndexes(DataRow row, int column, string[,] indexArray, DataRow[] reports, Hashtable cells)
		{
			ArrayList tables = new ArrayList();
			foreach (DataRow report in reports)
			{
				DataSet cellData = new DataSet();
				// A blank SampleData leaves the DataSet empty. Reports without a CellData table
				// that has a Value column are skipped.
				if (HBBBString.ToString(report["SampleData"]).Trim() != "")
				{
					cellData.ReadXml(new StringReader(Convert.ToString(report["SampleData"])));
				}
				if (cellData.Tables["CellData"] != null && cellData.Tables["CellData"].Columns.Contains("Value"))
				{
					tables.Add(cellData.Tables["CellData"]);
				}
			}
			for (int i = 0; i < indexArray.GetLength(0); i++)
			{
				bool found = false;
				// Each name the expression asks for resolves to the sum of that cell across the
				// period's reports. For example, A1 holding 10 in one report and 15 in another
				// gives 25, and a name found nowhere gives 0.
				Func<string, decimal> value = delegate(string name)
				{
					decimal sum = 0;
					foreach (DataTable table in tables)
					{
						object cell = CellValue(table, name, cells);
						if (cell != null)
						{
							found = true;
							sum += (decimal)cell;
						}
					}
					return sum;
				};
				decimal result;
				try
				{
					result = AuditExpression.Evaluate(indexArray[i, 0], value);
				}
				catch (FormatException)
				{
					// An index code that AuditExpression cannot parse leaves its column empty
					// instead of failing the whole search.
					continue;
				}
				// found is declared inside the loop, so it reflects only this index. If none of
				// its names matched a cell in any report, the value stays DBNull even though the
				// expression evaluated.
				if (found)
				{
					row[column + i] = result;
				}
			}
		}

		/// <summary>一份报表中单元的值：别名（记下的别名或其单元）或单元坐标；没有或不是数时为 null</summary>
		private static object CellValue(DataTable cells, string name, Hashtable aliases)
		{
			// A name that is not a known alias is taken as a cell coordinate on any sheet.
			string[] cell = aliases.ContainsKey(name) ? (string[])aliases[name] : new string[] { "", name };
			foreach (DataRow row in cells.Rows)
			{
				string sheet = cells.Columns.Contains("SheetID") ? HBBBString.ToString(row["SheetID"]) : "";
				// Coordinates compare trimmed and without regard to case, and a blank sheet on
				// either side matches any sheet.
				bool match = cells.Columns.Contains("CellCoor") && string.Equals(HBBBString.ToString(row["CellCoor"]).Trim(), cell[1], StringComparison.OrdinalIgnoreCase)
					&& (cell[0] == "" || sheet == "" || sheet == cell[0]);
				if (match || (cells.Columns.Contains("SName") && HBBBString.ToString(row["SName"]) == name))
				{
					decimal number;
					// The first matching row decides the result. If its Value is not a number, the
					// method returns null without looking at later rows.
					return ConsolidateSystem.Number(row["Value"], out number) ? (object)number : null;
				}
			}
			return null;
		}
	}
}
