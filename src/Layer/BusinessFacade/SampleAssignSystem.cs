/*
 * Keeps the hand-out of applied samples to report firms. Each hand-out is one HB_SampleOperate
 * row, with OperateType 'A' for an assignment or 'D' for a devolve, plus one HB_SampleOperateFirm
 * row per receiving firm. Creating a hand-out writes the operation and its firms in one
 * transaction. Updating one first matches the caller's TableStamp and then replaces the whole firm
 * list. Cancelling deletes operation/firm pairs, then drops operations left with no firms. After
 * an update or a cancel, RemovedFirmHasReport reports whether a firm with HB_Report rows was left
 * without any assignment, and the transaction's result carries that outcome. The paged reads run a
 * count and a page query over one shared where fragment, sized by the page-size setting.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样本的下发（HB_SampleOperate 中 OperateType 为 A 的操作及其单位 HB_SampleOperateFirm）：单位把已应用的样表
	/// 下发给报告单位，可以修改、撤回。已有填报数据的单位不能撤回（它的报表要留在下发单位的管理之下）。
	/// </summary>
	public class SampleAssignSystem
	{
		/// <summary>
		/// Formats AssignTime as a 'yyyy-mm-dd hh:mm:ss' text column; every query that appends it
		/// must alias HB_SampleOperate as o.
		/// </summary>
		private const string TIME = "date_format(o.AssignTime, '%Y-%m-%d %H:%i:%s') as AssignTime";

		/// <summary>
		/// Connection string handed to every SqlHelper call; the class keeps no other state.
		/// </summary>
		private string strConn;

		public SampleAssignSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>
		/// Builds a new HBBBSysParaSystem on every read, so each paged query reads the setting
		/// twice, once for the offset and once for the limit.
		/// </summary>
		private int Lines
		{
			get { return new HBBBSysParaSystem(strConn).LineNumPerPage; }
		}

		/// <summary>
		/// Splits a comma list, trims each code, and drops empty and repeated codes while keeping
		/// first-seen order; null gives an empty list. Example: " 01,02,,01 " gives ["01","02"].
		/// </summary>
		private static ArrayList Codes(string list)
		{
			ArrayList codes = new ArrayList();
			foreach (string code in (list == null ? "" : list).Split(','))
			{
				if (code.Trim() != "" && !codes.Contains(code.Trim()))
				{
					codes.Add(code.Trim());
				}
			}
			return codes;
		}

		/// <summary>单位已应用的样表及其下发次数、下发到的单位数</summary>
		public SampleAssignStatData RetrieveSampleStatList(string firmCode)
		{
			SampleAssignStatData data = new SampleAssignStatData();
			// AssignCount counts the sample's 'A' operations from every assigning firm.
			// retrievableFirmCount counts distinct receiving firms, so a firm in two batches
			// counts once. The left join keeps samples whose firm has no HB_Firm row, with a null
			// name.
			SqlHelper.Fill(strConn, data.Tables["SampleAssignStat"],
				"select a.SampleAttribID as SampleID, a.SName, a.SType, " +
				"(select count(*) from HB_SampleOperate o where o.SampleID = a.SampleAttribID and o.OperateType = 'A') as AssignCount, " +
				"(select count(distinct s.ReportFirmCode) from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"where o.SampleID = a.SampleAttribID and o.OperateType = 'A') as retrievableFirmCount, f.FirmName as Hypo_FirmName, a.FirmCode as Hypo_FirmCode " +
				"from HB_SampleAttrib a left join HB_Firm f on f.FirmCode = a.FirmCode where a.FirmCode = @p0 and a.Apply = 'T' order by a.SampleAttribID", firmCode);
			return data;
		}

		/// <summary>
		/// 新建一次操作。isAudit 为 "D" 时是下放（assignFirmCode 为下放到的单位，已有下放时并入其中），否则是下发
		/// （assignFirmCode 为下发单位，isPass 为 Y 时报表须审核通过）；ownerFirmCode 为样表所属的单位。
		/// </summary>
		public bool CreateSampleAssign(string sampleID, string isAudit, string isPass, string assignFirmCodes, string selectNodes,
			string reportNotice, string assignFirmCode, string operatorID, string ownerFirmCode)
		{
			ArrayList codes = Codes(assignFirmCodes);
			// With no usable firm code the method returns before any transaction, and nothing is
			// written.
			if (codes.Count == 0)
			{
				return false;
			}
			// Any isAudit other than exactly "D" creates an ordinary assignment.
			string type = isAudit == "D" ? "D" : "A";
			// One stamp is taken before the transaction and written to the new or reused operation
			// row.
			string stamp = SampleEditSystem.NewStamp();
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Only a devolve looks for an existing operation of the same sample and target
				// firm so it can merge into it; an assignment always gets a new row, because id
				// stays null.
				object id = type == "D" ? SqlHelper.Scalar(transaction, "select SampleOperateID from HB_SampleOperate where SampleID = @p0 and OperateType = 'D' and AssignFirmCode = @p1",
					Convert.ToInt32(sampleID), assignFirmCode) : null;
				if (id == null)
				{
					// nullif turns an empty ownerFirmCode into null, and a null owner also makes
					// coalesce fall back to the sample's own FirmCode. id is the value of the
					// trailing last_insert_id() select. IsMustAudit is 'Y' only for isPass exactly
					// "Y".
					id = SqlHelper.Scalar(transaction,
						"insert into HB_SampleOperate (SampleID, OperateType, AssignFirmCode, OwnerFirmCode, IsMustAudit, ReportNotice, OperatorID, AssignTime, TableStamp) " +
						"values (@p0, @p1, @p2, coalesce(nullif(@p3, ''), (select FirmCode from HB_SampleAttrib where SampleAttribID = @p0)), @p4, @p5, @p6, now(), @p7); select last_insert_id()",
						Convert.ToInt32(sampleID), type, assignFirmCode, ownerFirmCode, isPass == "Y" ? "Y" : "N", reportNotice, operatorID, stamp);
				}
				else
				{
					SqlHelper.Execute(transaction, "update HB_SampleOperate set OperatorID = @p1, TableStamp = @p2 where SampleOperateID = @p0", id, operatorID, stamp);
				}
				foreach (string code in codes)
				{
					// insert ignore makes MySQL skip a row that would raise a duplicate-key error
					// rather than abort the transaction, which matters when firms are merged into
					// a reused devolve operation.
					SqlHelper.Execute(transaction, "insert ignore into HB_SampleOperateFirm (SampleOperateID, ReportFirmCode) values (@p0, @p1)", id, code);
				}
			});
			// The result only reports that at least one firm code was given.
			return true;
		}

		/// <summary>
		/// 撤回单位下发的样表：sampleOperateID 为 null 时撤回全部下发，reportFirmCode 为 null 时撤回整批。
		/// 被撤回的单位由此失去样表且已有填报数据时不撤回，返回 false。
		/// </summary>
		public bool CancelAssignOfSample(string firmCode, string sampleID, string sampleOperateID, string reportFirmCode)
		{
			DataTable pairs = new DataTable();
			// The pairs are read outside the transaction. A null sampleOperateID or reportFirmCode
			// binds as null, and "@p is null or" then switches that filter off. Example: null
			// operation and "03" selects firm 03 in every batch this firm sent for the sample.
			SqlHelper.Fill(strConn, pairs, "select s.SampleOperateID, s.ReportFirmCode from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"where o.SampleID = @p0 and o.OperateType = 'A' and o.AssignFirmCode = @p1 and (@p2 is null or o.SampleOperateID = @p2) and (@p3 is null or s.ReportFirmCode = @p3)",
				Convert.ToInt32(sampleID), firmCode, sampleOperateID == null ? null : (object)Convert.ToInt32(sampleOperateID), reportFirmCode);
			if (pairs.Rows.Count == 0)
			{
				// Nothing matched, so no transaction is opened.
				return false;
			}
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				foreach (DataRow row in pairs.Rows)
				{
					SqlHelper.Execute(transaction, "delete from HB_SampleOperateFirm where SampleOperateID = @p0 and ReportFirmCode = @p1", row["SampleOperateID"], row["ReportFirmCode"]);
				}
				// Removes every 'A' operation of the sample left with no firms, from any assigning
				// firm, so an emptied batch no longer shows up in the lists and counts.
				SqlHelper.Execute(transaction, "delete from HB_SampleOperate where SampleID = @p0 and OperateType = 'A' and " +
					"not exists (select 1 from HB_SampleOperateFirm s where s.SampleOperateID = HB_SampleOperate.SampleOperateID)", Convert.ToInt32(sampleID));
				// Runs after the deletes so the check sees the new firm lists. A firm with reports
				// that lost its last assignment makes the delegate return false, and that becomes
				// the method's result.
				return !RemovedFirmHasReport(transaction, Convert.ToInt32(sampleID));
			});
		}

		/// <summary>有填报数据的单位已不在样表的任何下发中（此时事务回滚）</summary>
		private static bool RemovedFirmHasReport(MySqlTransaction transaction, int sampleID)
		{
			// Counts HB_Report rows of the sample whose firm is in no 'A' operation of that
			// sample. A firm still listed in any assigning firm's batch counts as covered.
			return Convert.ToInt32(SqlHelper.Scalar(transaction, "select count(*) from HB_Report r where r.SampleID = @p0 and not exists (select 1 from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID where o.SampleID = r.SampleID and o.OperateType = 'A' and s.ReportFirmCode = r.ReportFirmCode)", sampleID)) > 0;
		}

		/// <summary>单位对样表的一页下发（页号从 0 起），FirmCount 为每次下发的单位数</summary>
		public SampleAssignData RetrieveAssignStatListBySampleID(string sampleID, string assignFirmCode, int pageIndex, out int rowCount)
		{
			// The count and the page share this fragment, so rowCount matches the rows being
			// paged.
			const string where = "from HB_SampleOperate o where o.SampleID = @p0 and o.OperateType = 'A' and o.AssignFirmCode = @p1 ";
			rowCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) " + where, Convert.ToInt32(sampleID), assignFirmCode));
			SampleAssignData data = new SampleAssignData();
			// A negative pageIndex is clamped to 0. The offset is pageIndex times the page size,
			// for example page 2 with 20 lines gives limit 40, 20. FirmCount is worked out per
			// operation.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select o.SampleOperateID, o.SampleID, " + TIME + ", o.OperatorID, o.TableStamp, " +
				"(select count(*) from HB_SampleOperateFirm s where s.SampleOperateID = o.SampleOperateID) as FirmCount " + where + "order by o.SampleOperateID limit @p2, @p3",
				Convert.ToInt32(sampleID), assignFirmCode, Math.Max(pageIndex, 0) * Lines, Lines);
			return data;
		}

		/// <summary>下发到的单位，一行一个单位一次下发（sampleOperateID 为空时全部下发）</summary>
		public SampleAssignData RetrieveAssignFirmList(string sampleID, string sampleOperateID, string assignFirmCode, int pageIndex, out int rowCount)
		{
			// Gives one row per operation and firm. The "@p2 = ''" branch lists every batch of
			// this assigning firm, and a firm missing from HB_Firm gets a null name.
			const string where = "from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID left join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and o.OperateType = 'A' and o.AssignFirmCode = @p1 and (@p2 = '' or o.SampleOperateID = @p2) ";
			// null is mapped to "" so that the "@p2 = ''" test matches.
			string operateID = sampleOperateID == null ? "" : sampleOperateID;
			rowCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) " + where, Convert.ToInt32(sampleID), assignFirmCode, operateID));
			SampleAssignData data = new SampleAssignData();
			// Sorting by operation, then firm, keeps the paging stable across calls.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select o.SampleOperateID, o.SampleID, " + TIME + ", o.OperatorID, " +
				"s.ReportFirmCode as retrievableFirmCode, f.FirmName as retrievableFirmName " + where + "order by o.SampleOperateID, s.ReportFirmCode limit @p3, @p4",
				Convert.ToInt32(sampleID), assignFirmCode, operateID, Math.Max(pageIndex, 0) * Lines, Lines);
			return data;
		}

		/// <summary>一次下发</summary>
		public SampleAssignData RetrieveSampleAssignByID(string sampleOperateID)
		{
			SampleAssignData data = new SampleAssignData();
			// Returns one row, or an empty table for an unknown id. IsMustAudit is exposed under
			// the alias IsMustAudite, which the data set uses as it stands.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select o.SampleOperateID, o.SampleID, " + TIME + ", o.OperatorID, o.ReportNotice, " +
				"o.IsMustAudit as IsMustAudite, o.TableStamp from HB_SampleOperate o where o.SampleOperateID = @p0", HBBBInt(sampleOperateID));
			return data;
		}

		private static int HBBBInt(string value)
		{
			return SELSARO.HBBB.Common.Util.HBBBString.GetInt(value);
		}

		/// <summary>一次操作的单位（表 Company）</summary>
		public FirmData RetrieveRetrievableFirmListByOperateID(string sampleOperateID)
		{
			FirmData data = new FirmData();
			// The columns are aliased to the cComCode/cComAbbName names the Company table of
			// FirmData expects.
			SqlHelper.Fill(strConn, data.Tables["Company"], "select s.ReportFirmCode as cComCode, f.FirmName as cComAbbName from HB_SampleOperateFirm s " +
				"left join HB_Firm f on f.FirmCode = s.ReportFirmCode where s.SampleOperateID = @p0 order by s.ReportFirmCode", HBBBInt(sampleOperateID));
			return data;
		}

		/// <summary>
		/// 修改一次下发：单位换成 addFirmCodes，通知单和审核要求换成新的（removedFirmCodes 为去掉的单位）。
		/// 返回新时间戳；时间戳已变或去掉的单位已有填报数据时不改，返回空串。
		/// </summary>
		public string UpdateSampleAssign(string sampleID, string operatorID, string sampleOperateID, string addFirmCodes, string delFirmCodes,
			string reportNotice, string isAudit, string tableStamp, string removedFirmCodes)
		{
			// addFirmCodes is the complete new firm list, not only the added firms. An empty list
			// makes the delegate return false before any update.
			ArrayList codes = Codes(addFirmCodes);
			string stamp = SampleEditSystem.NewStamp();
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// This is a stamp check: the row changes only if its TableStamp still equals
				// tableStamp and it is an assignment. Any other affected count returns false, and
				// "" is returned.
				if (codes.Count == 0 || SqlHelper.Execute(transaction, "update HB_SampleOperate set ReportNotice = @p2, IsMustAudit = @p3, OperatorID = @p4, TableStamp = @p5 " +
					"where SampleOperateID = @p0 and TableStamp = @p1 and OperateType = 'A'", HBBBInt(sampleOperateID), tableStamp, reportNotice, isAudit == "Y" ? "Y" : "N", operatorID, stamp) != 1)
				{
					return false;
				}
				// The whole firm list is deleted and rebuilt from codes. Codes has already removed
				// repeats, so the plain insert below meets no duplicates from the list itself.
				SqlHelper.Execute(transaction, "delete from HB_SampleOperateFirm where SampleOperateID = @p0", HBBBInt(sampleOperateID));
				foreach (string code in codes)
				{
					SqlHelper.Execute(transaction, "insert into HB_SampleOperateFirm (SampleOperateID, ReportFirmCode) values (@p0, @p1)", HBBBInt(sampleOperateID), code);
				}
				// Checked after the rebuild, so a removed firm that has reports and is in no other
				// batch makes the update fail.
				return !RemovedFirmHasReport(transaction, Convert.ToInt32(sampleID));
			});
			// The caller must keep the returned stamp for its next update, because the old one no
			// longer matches.
			return done ? stamp : "";
		}

		/// <summary>下发给单位的已应用样表（页号从 0 起），AssignFirmName 为下发单位</summary>
		public SampleAssignData RetrieveReportSampleList(string firmCode, int pageIndex, out int rowCount)
		{
			// The exists test lists a sample once even when several batches name the firm. It
			// covers only applied samples.
			const string where = "from HB_SampleAttrib a where a.Apply = 'T' and exists (select 1 from HB_SampleOperate o join HB_SampleOperateFirm s " +
				"on s.SampleOperateID = o.SampleOperateID where o.SampleID = a.SampleAttribID and o.OperateType = 'A' and s.ReportFirmCode = @p0) ";
			rowCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) " + where, firmCode));
			SampleAssignData data = new SampleAssignData();
			// AssignFirmCode and AssignFirmName here are the sample's owning firm (a.FirmCode),
			// not the operation's AssignFirmCode.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select a.SampleAttribID as SampleID, a.SampleGuid as SampleGUID, a.SName, a.SType, " +
				"a.FirmCode as AssignFirmCode, (select FirmName from HB_Firm f where f.FirmCode = a.FirmCode) as AssignFirmName " + where +
				"order by a.SampleAttribID limit @p1, @p2", firmCode, Math.Max(pageIndex, 0) * Lines, Lines);
			return data;
		}

		/// <summary>单位收到的样表的通知单（最近一次下发）</summary>
		public SampleAssignData RetrieveReportNotice(string sampleID, string reportFirmCode)
		{
			SampleAssignData data = new SampleAssignData();
			// Takes the highest SampleOperateID among the assignments naming this firm, and gives
			// an empty table if there is none.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select o.SampleOperateID, o.ReportNotice, a.SName, f.FirmName as AssignFirmName, " + TIME + " " +
				"from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_SampleAttrib a on a.SampleAttribID = o.SampleID " +
				"left join HB_Firm f on f.FirmCode = o.AssignFirmCode where o.SampleID = @p0 and o.OperateType = 'A' and s.ReportFirmCode = @p1 order by o.SampleOperateID desc limit 1",
				HBBBInt(sampleID), reportFirmCode);
			return data;
		}

		/// <summary>单位收到的样表是否须审核通过才能上报："Y" 或 "N"</summary>
		public string RetrieveIsMustAudit(string sampleID, string reportFirmCode)
		{
			// "Y" when any assignment naming the firm requires audit, even if a later one does
			// not.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"where o.SampleID = @p0 and o.OperateType = 'A' and o.IsMustAudit = 'Y' and s.ReportFirmCode = @p1", Convert.ToInt32(sampleID), reportFirmCode)) > 0 ? "Y" : "N";
		}

		/// <summary>下发给单位的全部已应用样表（表 SampleOperate：SampleID、SName、SType…）</summary>
		public SampleAssignData RetrieveReportSampleList(string firmCode)
		{
			SampleAssignData data = new SampleAssignData();
			// Same filter as the paged overload, without paging or the firm name.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"], "select a.SampleAttribID as SampleID, a.SampleGuid as SampleGUID, a.SName, a.SType, a.FirmCode as AssignFirmCode " +
				"from HB_SampleAttrib a where a.Apply = 'T' and exists (select 1 from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"where o.SampleID = a.SampleAttribID and o.OperateType = 'A' and s.ReportFirmCode = @p0) order by a.SampleAttribID", firmCode);
			return data;
		}

		/// <summary>下放给单位 firmCode 管理的、报了样表该期报表的单位（表 Company）</summary>
		public FirmData GetDevolveReportedFirmData(string sampleID, string firmCode, string period)
		{
			FirmData data = new FirmData();
			// Limits reports to version '0' of the period as converted by
			// ReportStateSystem.PeriodDate, and to firms listed in a devolve operation targeting
			// firmCode. distinct collapses repeats from joined rows.
			SqlHelper.Fill(strConn, data.Tables["Company"], "select distinct r.ReportFirmCode as cComCode, r.ReportFirmName as cComAbbName from HB_Report r " +
				"join HB_SampleOperate o on o.SampleID = r.SampleID and o.OperateType = 'D' and o.AssignFirmCode = @p1 join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"and s.ReportFirmCode = r.ReportFirmCode where r.SampleID = @p0 and r.Period = @p2 and r.Version = '0' order by r.ReportFirmCode",
				HBBBInt(sampleID), firmCode, ReportStateSystem.PeriodDate(period));
			return data;
		}

	}
}
