/*
 * Stores, reads and deletes a sample's audit formulas in HB_AuditFormula, with the Stamp column
 * guarding updates and deletes. Create and update both go through Read, which parses the XML into
 * an AuditFormulaData. Read checks that the sample exists, that the level is 0 or 1, and that the
 * condition parses against the sample's aliases from AliasCells. Only after these checks is a
 * fresh stamp from SampleEditSystem.NewStamp written. AliasCells and Res are also called from
 * AuditResultSystem when an audit runs.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表的审核公式（表 HB_AuditFormula）。新建和修改收到的是 AuditFormulaData 的 XML（表 HB_AuditFormula 一行），
	/// 成功时返回“公式号,时间戳”，否则返回说明原因的文字（公式不对、数据已被修改等）。
	/// </summary>
	public class AuditFormulaDefineSystem
	{
		private const string SELECT_SQL = "select FormulaID, SampleID, FormulaName, MsgLayer, MsgContent, Stamp from HB_AuditFormula ";

		private string strConn;

		public AuditFormulaDefineSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表的全部审核公式</summary>
		public AuditFormulaData GetAuditFormulaDataBySampleID(string sampleID)
		{
			AuditFormulaData data = new AuditFormulaData();
			SqlHelper.Fill(strConn, data.Tables["HB_AuditFormula"], SELECT_SQL + "where SampleID = @p0 order by FormulaID", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			return data;
		}

		/// <summary>一个审核公式</summary>
		public AuditFormulaData GetAuditFormulaDataByID(string formulaID)
		{
			AuditFormulaData data = new AuditFormulaData();
			SqlHelper.Fill(strConn, data.Tables["HB_AuditFormula"], SELECT_SQL + "where FormulaID = @p0", SELSARO.HBBB.Common.Util.HBBBString.GetInt(formulaID));
			return data;
		}

		/// <summary>以逗号分隔的多个审核公式</summary>
		public AuditFormulaData GetAuditFormulaDataByIDList(string formulaIDList)
		{
			AuditFormulaData data = new AuditFormulaData();
			ArrayList ids = new ArrayList();
			foreach (string id in formulaIDList.Split(','))
			{
				ids.Add(SELSARO.HBBB.Common.Util.HBBBString.GetInt(id));
			}
			// Each comma-separated ID becomes its own parameter. For example, '3,7,9' builds 'in
			// (@p0, @p1, @p2)' with the three numbers as the values.
			string list = "";
			for (int i = 0; i < ids.Count; i++)
			{
				list += (i == 0 ? "@p" : ", @p") + i;
			}
			SqlHelper.Fill(strConn, data.Tables["HB_AuditFormula"], SELECT_SQL + "where FormulaID in (" + list + ") order by FormulaID", ids.ToArray());
			return data;
		}

		/// <summary>删除一个审核公式及其审核结果；时间戳不符（已被修改或删除）时不删，返回 false</summary>
		public bool DeleteAuditFormulaData(string formulaID, string stamp)
		{
			int id = SELSARO.HBBB.Common.Util.HBBBString.GetInt(formulaID);
			// The delete must match both the ID and the stamp read earlier. A formula changed
			// since then, or already removed, affects zero rows, so its results are left alone.
			if (SqlHelper.Execute(strConn, "delete from HB_AuditFormula where FormulaID = @p0 and Stamp = @p1", id, stamp) != 1)
			{
				return false;
			}
			// Results are removed only after the formula row itself was deleted.
			SqlHelper.Execute(strConn, "delete from HB_AuditResult where FormulaID = @p0", id);
			return true;
		}

		/// <summary>新建审核公式</summary>
		public string CreateAuditFormulaData(string auditDataXml)
		{
			DataRow row;
			string error = Read(auditDataXml, out row);
			if (error != null)
			{
				return error;
			}
			string stamp = SampleEditSystem.NewStamp();
			// Inserts the row and reads the new auto-increment ID in one call. FormulaName is
			// stored trimmed, and the caller gets, for example, 42 followed by a comma and the
			// stamp.
			object id = SqlHelper.Scalar(strConn, "insert into HB_AuditFormula (SampleID, FormulaName, MsgLayer, MsgContent, Stamp) values (@p0, @p1, @p2, @p3, @p4); select last_insert_id()",
				row["SampleID"], Convert.ToString(row["FormulaName"]).Trim(), row["MsgLayer"], row["MsgContent"], stamp);
			return Convert.ToString(id) + "," + stamp;
		}

		/// <summary>修改审核公式：带着读出时的时间戳（Stamp），已被他人修改时不改</summary>
		public string UpdateAuditFormulaData(string auditDataXml)
		{
			DataRow row;
			string error = Read(auditDataXml, out row);
			if (error != null)
			{
				return error;
			}
			string stamp = SampleEditSystem.NewStamp();
			// The where clause uses the stamp sent in the XML; if another save changed it in
			// between, no row matches and the concurrency message is returned. SampleID is not in
			// the set list, so a formula stays with its sample.
			if (SqlHelper.Execute(strConn, "update HB_AuditFormula set FormulaName = @p2, MsgLayer = @p3, MsgContent = @p4, Stamp = @p5 where FormulaID = @p0 and Stamp = @p1",
				row["FormulaID"], row["Stamp"], Convert.ToString(row["FormulaName"]).Trim(), row["MsgLayer"], row["MsgContent"], stamp) != 1)
			{
				return Res("Audit.Concurrent");
			}
			return Convert.ToString(row["FormulaID"]) + "," + stamp;
		}

		/// <summary>读出 XML 中的一行并检查：样表存在，级别为 0 或 1，审核条件的格式对；不对时返回原因</summary>
		private string Read(string auditDataXml, out DataRow row)
		{
			row = null;
			AuditFormulaData data = new AuditFormulaData();
			try
			{
				// IgnoreSchema keeps the typed table's schema, and any parse error becomes the
				// generic data-error message.
				data.ReadXml(new StringReader(auditDataXml), XmlReadMode.IgnoreSchema);
			}
			catch (Exception)
			{
				return Res("Audit.DataError");
			}
			DataTable table = data.Tables["HB_AuditFormula"];
			// Requires exactly one row, with a SampleID whose sample has a non-empty SType.
			if (table.Rows.Count != 1 || table.Rows[0]["SampleID"] == DBNull.Value || SampleType(Convert.ToString(table.Rows[0]["SampleID"])) == "")
			{
				return Res("Audit.DataError");
			}
			row = table.Rows[0];
			// MsgLayer must be '0' or '1'; AuditResultSystem treats '1' as an error level and '0'
			// as a warning.
			if (Convert.ToString(row["MsgLayer"]) != "0" && Convert.ToString(row["MsgLayer"]) != "1")
			{
				return Res("Audit.DataError");
			}
			try
			{
				// Built only to validate the condition. The constructor throws FormatException for
				// a missing or repeated comparison, an unknown name or a malformed side. That
				// message is placed into the formula-error text.
				new AuditExpression(Convert.ToString(row["FormulaName"]), AliasCells(strConn, Convert.ToInt32(row["SampleID"])));
			}
			catch (FormatException e)
			{
				return string.Format(Res("Audit.FormulaError"), e.Message);
			}
			return null;
		}

		private string SampleType(string sampleID)
		{
			// Read treats an empty result as a missing sample.
			return SELSARO.HBBB.Common.Util.HBBBString.ToString(SqlHelper.Scalar(strConn, "select SType from HB_SampleAttrib where SampleAttribID = @p0", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID)));
		}

		/// <summary>样表的别名：别名为键，值为 { 表页号（可为空）, 单元坐标 }</summary>
		internal static Hashtable AliasCells(string connStr, int sampleID)
		{
			DataTable table = new DataTable();
			SqlHelper.Fill(connStr, table, "select SName, SheetAttribID, CellCoor from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", sampleID);
			Hashtable aliases = new Hashtable();
			foreach (DataRow alias in table.Rows)
			{
				// Rows come in AliasID order and only the first row for a name is kept, so a
				// repeated alias resolves to its earliest definition.
				if (!aliases.ContainsKey(Convert.ToString(alias["SName"])))
				{
					aliases.Add(Convert.ToString(alias["SName"]), new string[] { SELSARO.HBBB.Common.Util.HBBBString.ToString(alias["SheetAttribID"]), SELSARO.HBBB.Common.Util.HBBBString.ToString(alias["CellCoor"]) });
				}
			}
			return aliases;
		}

		internal static string Res(string key)
		{
			return HBBBResources.HBBBRes().HBBBResMgr.GetString(key);
		}
	}
}
