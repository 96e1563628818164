/*
 * Reads and saves a sample's format: a cell file in HB_CellContent, sheets in HB_SheetAttrib,
 * aliases in HB_SampleAlias and formulas in HB_SampleFormula. Each save runs in one transaction
 * that first calls RenewStamp. RenewStamp swaps SampleAttribStamp and throws
 * CommonException(ERROR_STAMP) on a stale stamp, so no format data is written. NewStamp, the Fill
 * helpers and SaveFormulas are internal static so the other facade classes in the namespace can
 * share them; SampleAttribSystem and SampleAssignSystem call NewStamp.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.SystemFramework.UserException;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表格式：表格文件、表页、单元别名和公式，按保存时收到的样子存放、原样交回。
	/// 格式的时间戳（CellContentStamp）就是样表的时间戳 SampleAttribStamp。
	/// </summary>
	public class SampleEditSystem
	{
		/// <summary>格式已被其他用户修改</summary>
		internal const long ERROR_STAMP = 3110;

		private string strConn;

		public SampleEditSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>
		/// Current local time in ticks as a decimal string. The shown code only compares stamps for
		/// equality, never orders them.
		/// </summary>
		internal static string NewStamp()
		{
			return DateTime.Now.Ticks.ToString();
		}

		/// <summary>样表的表格文件和时间戳：样表存在时正好一行（尚未保存过格式时 Content 是空文件）</summary>
		internal static void FillCellContent(string connStr, DataTable table, int sampleAttribID)
		{
			// The left join returns one row even before any content is saved, with x'' as an empty
			// binary value. There is no row at all for an unknown sample.
			SqlHelper.Fill(connStr, table, "select a.SampleAttribID, coalesce(c.Content, x'') as Content, a.SampleAttribStamp as CellContentStamp from HB_SampleAttrib a " +
				"left join HB_CellContent c on c.SampleAttribID = a.SampleAttribID where a.SampleAttribID = @p0", sampleAttribID);
		}

		internal static void FillSheets(string connStr, DataTable table, int sampleAttribID)
		{
			// Ties in SOrder fall back to the sheet id for a stable order.
			SqlHelper.Fill(connStr, table, "select SheetAttribID, SampleAttribID, SName, SOrder, Symbol, CaleOrder from HB_SheetAttrib where SampleAttribID = @p0 order by SOrder, SheetAttribID", sampleAttribID);
		}

		internal static void FillFormulas(string connStr, DataTable table, int sampleAttribID)
		{
			SqlHelper.Fill(connStr, table, "select FormulaID, SampleAttribID, FType, Content, UseFirmID from HB_SampleFormula where SampleAttribID = @p0 order by FormulaID", sampleAttribID);
		}

		/// <summary>样表的全部格式数据</summary>
		public SampleEditData GetSampleEditData(int sampleAttribID)
		{
			SampleEditData data = new SampleEditData();
			FillCellContent(strConn, data.Tables["CellContent"], sampleAttribID);
			FillSheets(strConn, data.Tables["SheetAttrib"], sampleAttribID);
			SqlHelper.Fill(strConn, data.Tables["SampleAlias"], "select AliasID, SampleAttribID, SName, CellCoor, SType from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", sampleAttribID);
			FillFormulas(strConn, data.Tables["SampleFormula"], sampleAttribID);
			return data;
		}

		/// <summary>只取表格文件和时间戳</summary>
		public SampleEditData GetSampleCellAndTimeStampByID(int sampleAttribID)
		{
			SampleEditData data = new SampleEditData();
			FillCellContent(strConn, data.Tables["CellContent"], sampleAttribID);
			return data;
		}

		/// <summary>合并用的表页属性（各表都在，只填表页）</summary>
		public SampleEditData GetConsolidationSampleSheetAttributeData(string sampleAttribID)
		{
			SampleEditData data = new SampleEditData();
			FillSheets(strConn, data.Tables["SheetAttrib"], Convert.ToInt32(sampleAttribID));
			return data;
		}

		/// <summary>单位可合并的（已应用的）样表</summary>
		public SampleAttribData GetCanConsolidationSampleList(string firmCode)
		{
			return new SampleAttribSystem(strConn).GetCanUsedSampleByFirmID(firmCode);
		}

		/// <summary>应用未应用的样表</summary>
		public bool SampleApply(int sampleAttribID, string stamp)
		{
			return SampleAttribSystem.ChangeApply(strConn, sampleAttribID, stamp, "F", "T");
		}

		/// <summary>核对时间戳并换成新的；时间戳不符时抛出 CommonException</summary>
		private static string RenewStamp(MySqlTransaction transaction, int sampleAttribID, string stamp)
		{
			string newStamp = NewStamp();
			// A row matches only while the stored stamp equals the caller's stamp, so two saves
			// from the same old stamp cannot both pass.
			if (SqlHelper.Execute(transaction, "update HB_SampleAttrib set SampleAttribStamp = @p2 where SampleAttribID = @p0 and SampleAttribStamp = @p1", sampleAttribID, stamp, newStamp) != 1)
			{
				throw new CommonException(ERROR_STAMP);
			}
			return newStamp;
		}

		private static void SaveContent(MySqlTransaction transaction, int sampleAttribID, object content)
		{
			// replace into writes the row, first removing any existing row with a conflicting
			// primary or unique key.
			SqlHelper.Execute(transaction, "replace into HB_CellContent (SampleAttribID, Content) values (@p0, @p1)", sampleAttribID, content);
		}

		/// <summary>
		/// 保存样表格式：表格文件、表页（带本样表已有表页号的更新该页，其余新增，没有收到的删除）、
		/// 别名和公式（整体替换）。CellContent 行带入旧时间戳，成功后写回新时间戳。
		/// </summary>
		public void UpdateSampleEditData(int sampleAttribID, SampleEditData data)
		{
			// Row 0 carries both the old stamp and the content. The stamp is checked first so a
			// stale save throws before any format write.
			DataRow content = data.Tables["CellContent"].Rows[0];
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				string stamp = RenewStamp(transaction, sampleAttribID, Convert.ToString(content["CellContentStamp"]));
				SaveContent(transaction, sampleAttribID, content["Content"]);
				ArrayList kept = new ArrayList();
				foreach (DataRow sheet in data.Tables["SheetAttrib"].Rows)
				{
					object id = sheet["SheetAttribID"];
					// A sheet without an id, or whose update touches no row of this sample, is
					// inserted as a new sheet with a new id.
					if (id == DBNull.Value || SqlHelper.Execute(transaction, "update HB_SheetAttrib set SName = @p2, SOrder = @p3, Symbol = @p4, CaleOrder = @p5 where SheetAttribID = @p0 and SampleAttribID = @p1",
						id, sampleAttribID, sheet["SName"], sheet["SOrder"], sheet["Symbol"], sheet["CaleOrder"]) != 1)
					{
						id = SqlHelper.Scalar(transaction, "insert into HB_SheetAttrib (SampleAttribID, SName, SOrder, Symbol, CaleOrder) values (@p0, @p1, @p2, @p3, @p4); select last_insert_id()",
							sampleAttribID, sheet["SName"], sheet["SOrder"], sheet["Symbol"], sheet["CaleOrder"]);
					}
					// Records the final id of every received sheet, whether updated or newly
					// inserted.
					kept.Add(Convert.ToString(id));
				}
				// Deletes the sample's sheets whose id is not in the kept list. Example: kept
				// "5,9" deletes sheet 7. With no sheets received the list is "", so every sheet is
				// deleted.
				SqlHelper.Execute(transaction, "delete from HB_SheetAttrib where SampleAttribID = @p0 and find_in_set(SheetAttribID, @p1) = 0", sampleAttribID, string.Join(",", (string[])kept.ToArray(typeof(string))));
				// Aliases are replaced wholesale, so their AliasID values are new after each save.
				SqlHelper.Execute(transaction, "delete from HB_SampleAlias where SampleAttribID = @p0", sampleAttribID);
				foreach (DataRow alias in data.Tables["SampleAlias"].Rows)
				{
					SqlHelper.Execute(transaction, "insert into HB_SampleAlias (SampleAttribID, SName, CellCoor, SType) values (@p0, @p1, @p2, @p3)",
						sampleAttribID, alias["SName"], alias["CellCoor"], alias["SType"]);
				}
				SaveFormulas(transaction, sampleAttribID, data.Tables["SampleFormula"]);
				// Set last inside the delegate, so an exception leaves the caller's row with its
				// old stamp.
				content["CellContentStamp"] = stamp;
			});
		}

		/// <summary>替换样表的全部公式</summary>
		internal static void SaveFormulas(MySqlTransaction transaction, int sampleAttribID, DataTable formulas)
		{
			// Deletes and re-inserts, so FormulaID values change on every save.
			SqlHelper.Execute(transaction, "delete from HB_SampleFormula where SampleAttribID = @p0", sampleAttribID);
			foreach (DataRow formula in formulas.Rows)
			{
				SqlHelper.Execute(transaction, "insert into HB_SampleFormula (SampleAttribID, FType, Content, UseFirmID) values (@p0, @p1, @p2, @p3)",
					sampleAttribID, formula["FType"], formula["Content"], formula["UseFirmID"]);
			}
		}

		/// <summary>只保存表格文件（Base64）；timeStamp 带入旧时间戳，带回新时间戳</summary>
		public void UpdateSampleCellData(int sampleAttribID, string cellData, ref string timeStamp)
		{
			// A ref parameter cannot be used inside an anonymous method, so the stamp is copied in
			// and out through locals.
			string oldStamp = timeStamp;
			string stamp = null;
			// Decoded before the transaction, so invalid Base64 throws FormatException before any
			// database work.
			byte[] content = Convert.FromBase64String(cellData);
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				stamp = RenewStamp(transaction, sampleAttribID, oldStamp);
				SaveContent(transaction, sampleAttribID, content);
			});
			// Runs only if the transaction returns without throwing; on a stamp mismatch timeStamp
			// keeps its old value.
			timeStamp = stamp;
		}

		/// <summary>样表的表页（表 SheetAttrib），按表页顺序</summary>
		public SampleEditData GetSampleSheetAttribDataBySOrder(int sampleAttribID)
		{
			SampleEditData data = new SampleEditData();
			FillSheets(strConn, data.Tables["SheetAttrib"], sampleAttribID);
			return data;
		}
	}
}
