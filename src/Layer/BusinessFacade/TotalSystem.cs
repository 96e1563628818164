/*
 * Manages total sorts, each a named group of firms chosen by one operating firm for one sample. A
 * sort is stored as a header row in HB_TotalSort with member rows in HB_TotalSortSon.
 * GetTotalDataByTotalID loads a sort and fetches each member's version-0 report for the period
 * through FirmCells and ConsolidateSystem.ReadCells. It then adds the numeric cells keyed by sheet
 * and coordinate. GetReportTotalData instead lays the values out per firm and alias, with a total
 * row at the end. Inserting or deleting a sort touches both tables in one transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using MySqlConnector;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 汇总：汇总分类（HB_TotalSort、HB_TotalSortSon：一个单位为一个样表选出的一组单位）及其汇总数据——分类中各单位一期报表
	/// （版本 0）的单元按单元相加。
	/// </summary>
	public class TotalSystem
	{
		private string strConn;

		/// <summary>
		/// The left join keeps a sort whose sample attribute row is missing, with null sample
		/// columns.
		/// </summary>
		private const string SORT_SQL = "select t.ID, t.TotalName, t.SampleID, t.OperFirmCode, a.SName as SampleName, a.SType as SampleType, a.SampleGuid " +
			"from HB_TotalSort t left join HB_SampleAttrib a on a.SampleAttribID = t.SampleID ";

		public TotalSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>单位为一个样表定义的汇总分类（表 HB_TotalSort）</summary>
		public TotalSortData GetTotalSortList(string firmCode, string sampleID)
		{
			TotalSortData data = new TotalSortData();
			SqlHelper.Fill(strConn, data.Tables["HB_TotalSort"], SORT_SQL + "where t.OperFirmCode = @p0 and t.SampleID = @p1 order by t.ID", firmCode, HBBBString.GetInt(sampleID));
			return data;
		}

		/// <summary>一个汇总分类及其单位</summary>
		public TotalSortData GetTotalSortByID(string totalSortID)
		{
			TotalSortData data = new TotalSortData();
			SqlHelper.Fill(strConn, data.Tables["HB_TotalSort"], SORT_SQL + "where t.ID = @p0", HBBBString.GetInt(totalSortID));
			SqlHelper.Fill(strConn, data.Tables["HB_TotalSortSon"], "select TotalID, FirmCode, FirmName from HB_TotalSortSon where TotalID = @p0 order by FirmCode", HBBBString.GetInt(totalSortID));
			return data;
		}

		/// <summary>新的汇总分类（第一行）及其单位（单位的 TotalID 换成新分类的号）</summary>
		public bool InsertTotalSort(TotalSortData data)
		{
			// Only the first sort row is written, and its ID column is not used.
			DataRow sort = data.Tables["HB_TotalSort"].Rows[0];
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SqlHelper.Execute(transaction, "insert into HB_TotalSort (TotalName, SampleID, OperFirmCode) values (@p0, @p1, @p2)", sort["TotalName"], sort["SampleID"], sort["OperFirmCode"]);
				// last_insert_id on the transaction's connection gives the new sort's ID. Every
				// member row is stored with it in place of the row's own TotalID.
				object id = SqlHelper.Scalar(transaction, "select last_insert_id()");
				foreach (DataRow son in data.Tables["HB_TotalSortSon"].Rows)
				{
					SqlHelper.Execute(transaction, "insert into HB_TotalSortSon (TotalID, FirmCode, FirmName) values (@p0, @p1, @p2)", id, son["FirmCode"], son["FirmName"]);
				}
				return true;
			});
		}

		public bool DeleteTotalSortByID(string totalSortID)
		{
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Members are removed first. The result is true only when exactly one sort row is
				// deleted.
				SqlHelper.Execute(transaction, "delete from HB_TotalSortSon where TotalID = @p0", HBBBString.GetInt(totalSortID));
				return SqlHelper.Execute(transaction, "delete from HB_TotalSort where ID = @p0", HBBBString.GetInt(totalSortID)) == 1;
			});
		}

		/// <summary>
		/// 可选入汇总分类的单位（表 Company）：type S（自己的样表）为样表下发到的单位，D（下放的样表）为下放给本单位管理的单位
		/// </summary>
		public FirmData GetSelectFirmRange(string type, string sampleID, string firmCode)
		{
			FirmData data = new FirmData();
			// Type 'D' picks operate records of type D assigned to firmCode; any other type picks
			// the sample's type 'A' records for any firm. distinct drops firms listed by several
			// records, and a firm with no HB_Firm row shows its code as its name.
			SqlHelper.Fill(strConn, data.Tables["Company"], "select distinct s.ReportFirmCode as cComCode, coalesce(f.FirmName, s.ReportFirmCode) as cComAbbName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID left join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and ((@p1 = 'D' and o.OperateType = 'D' and o.AssignFirmCode = @p2) or (@p1 <> 'D' and o.OperateType = 'A')) order by s.ReportFirmCode",
				HBBBString.GetInt(sampleID), HBBBString.ToString(type), firmCode);
			return data;
		}

		/// <summary>各单位一期报表（版本 0）的单元数据</summary>
		private DataTable[] FirmCells(int sampleID, string[] firmCodes, string period)
		{
			DataTable[] cells = new DataTable[firmCodes.Length];
			for (int i = 0; i < firmCodes.Length; i++)
			{
				// The result index matches firmCodes. A firm with no report gives a null scalar,
				// which Convert.ToString turns into an empty string, the same input used to start
				// the sum table.
				cells[i] = ConsolidateSystem.ReadCells(Convert.ToString(SqlHelper.Scalar(strConn, "select SampleData from HB_Report where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = '0'",
					sampleID, firmCodes[i], ReportStateSystem.PeriodDate(period))));
			}
			return cells;
		}

		/// <summary>汇总分类一期的汇总数据的 XML（表 CellData）：分类中各单位报表的数值单元按单元相加</summary>
		public string GetTotalDataByTotalID(string totalSortID, string period)
		{
			TotalSortData sort = GetTotalSortByID(totalSortID);
			// Starting from ReadCells of an empty string gives a table whose DataSet produces the
			// returned XML, even when no cell is added.
			DataTable sum = ConsolidateSystem.ReadCells("");
			if (sort.Tables["HB_TotalSort"].Rows.Count == 0)
			{
				return sum.DataSet.GetXml();
			}
			DataRowCollection sons = sort.Tables["HB_TotalSortSon"].Rows;
			string[] firms = new string[sons.Count];
			for (int i = 0; i < firms.Length; i++)
			{
				firms[i] = HBBBString.ToString(sons[i]["FirmCode"]);
			}
			int sampleID = HBBBString.ToInt(sort.Tables["HB_TotalSort"].Rows[0]["SampleID"]);
			// Maps "SheetID|COORD" to its sum row. Coordinates are trimmed and upper-cased, so "a1
			// " and "A1" on one sheet share a row; for example, 10 plus 5.5 gives "15.5".
			Hashtable index = new Hashtable();
			foreach (DataTable cells in FirmCells(sampleID, firms, period))
			{
				foreach (DataRow cell in cells.Rows)
				{
					decimal value;
					if (!ConsolidateSystem.Number(cell["Value"], out value))
					{
						continue;
					}
					string key = HBBBString.ToString(cell["SheetID"]) + "|" + HBBBString.ToString(cell["CellCoor"]).Trim().ToUpper();
					DataRow target = (DataRow)index[key];
					if (target == null)
					{
						// The first numeric cell for a key creates the row with its sheet,
						// coordinate and SName. Values are kept as invariant-culture text, so '.'
						// is the decimal point whatever the server culture.
						index[key] = sum.Rows.Add(sampleID, cell["SheetID"], cell["CellCoor"], cell["SName"], value.ToString(CultureInfo.InvariantCulture));
					}
					else
					{
						target["Value"] = (decimal.Parse(Convert.ToString(target["Value"]), CultureInfo.InvariantCulture) + value).ToString(CultureInfo.InvariantCulture);
					}
				}
			}
			return sum.DataSet.GetXml();
		}

		/// <summary>
		/// 展开的汇总：第 0 列单位编码，每个别名一列（单元的值，没有的为 0），每个单位一行，最后一行为合计（第 0 列为“合计”）
		/// </summary>
		public DataSet GetReportTotalData(string sampleID, string[] sheetIDs, string[] firmCodes, string[] aliases, string period)
		{
			DataSet data = new DataSet("TotalData");
			DataTable table = data.Tables.Add("Total");
			table.Columns.Add("FirmCode", typeof(string));
			// A repeated alias gets a single column, and columns follow the aliases' first order.
			foreach (string alias in aliases)
			{
				if (!table.Columns.Contains(alias))
				{
					table.Columns.Add(alias, typeof(decimal));
				}
			}
			// The total row is added only after the firm rows, so it comes last. Its cells start
			// as DBNull and are read as 0 when adding.
			DataRow total = table.NewRow();
			total[0] = "合计";
			DataTable[] cells = FirmCells(HBBBString.GetInt(sampleID), firmCodes, period);
			for (int i = 0; i < firmCodes.Length; i++)
			{
				DataRow row = table.Rows.Add(firmCodes[i]);
				for (int c = 1; c < table.Columns.Count; c++)
				{
					decimal value = 0;
					// Takes the first cell whose SName equals the column name, whose SheetID is in
					// sheetIDs or empty, and whose Value is numeric. value is reset after each
					// miss, so no match leaves 0.
					foreach (DataRow cell in cells[i].Rows)
					{
						if (HBBBString.ToString(cell["SName"]) == table.Columns[c].ColumnName && Array.IndexOf(sheetIDs, HBBBString.ToString(cell["SheetID"])) >= 0 | HBBBString.ToString(cell["SheetID"]) == ""
							&& ConsolidateSystem.Number(cell["Value"], out value))
						{
							break;
						}
						value = 0;
					}
					row[c] = value;
					// Example: firms holding 100 and 25.5 in a column give a total of 125.5. With
					// no firms, the total row keeps DBNull in every alias column.
					total[c] = (total[c] == DBNull.Value ? 0 : (decimal)total[c]) + value;
				}
			}
			table.Rows.Add(total);
			return data;
		}
	}
}
