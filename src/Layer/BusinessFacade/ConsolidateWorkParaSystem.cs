/*
 * Keeps one saved consolidation work setup per user and reports whether it has gone stale since it
 * was saved. GetConsolidateWorkParaByUserCode reads the header row and the saved scope rows, and
 * each scope row carries the report stamp seen at save time. CreateConsolidateWorkPara deletes and
 * rewrites both tables in one transaction. IsChangeWorkPara reloads that setup and runs its checks
 * in a fixed order: the current instance, the current reported firms and, for devolved samples,
 * the devolved firm list. It returns the first kind of difference it finds.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 用户的合并工作参数（HB_ConsolidateWorkPara 每个用户一行，HB_ConsolidateWorkParaSon 保存时的合并范围及各单位报表的
	/// 时间戳）：合并和抵销的页面都按它工作。保存后实例或报表有变化时由 IsChangeWorkPara 告知。
	/// </summary>
	public class ConsolidateWorkParaSystem
	{
		/// <summary>
		/// Connection string used by every SqlHelper call here and handed to the other facade
		/// classes this class creates.
		/// </summary>
		private string strConn;

		public ConsolidateWorkParaSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>用户的工作参数（样表名称、类型和期间名称取自样表）及其合并范围；没有时两表都为空</summary>
		public ConsolidateWorkParaData GetConsolidateWorkParaByUserCode(string userCode)
		{
			ConsolidateWorkParaData data = new ConsolidateWorkParaData();
			DataTable table = data.Tables["ConsolidateWorkPara"];
			// The left join keeps the user's row even when the sample row is gone, leaving
			// SampleName and SampleType null. During is read back as yyyy-mm-dd text, which is the
			// form PeriodName receives.
			SqlHelper.Fill(strConn, table, "select w.UserCode, w.FirmCode, w.SampleID, a.SName as SampleName, a.SType as SampleType, w.SortID, w.SortName, w.InstanceID, " +
				"date_format(w.During, '%Y-%m-%d') as During, w.FatherFirmCode, w.FatherFirmName from HB_ConsolidateWorkPara w " +
				"left join HB_SampleAttrib a on a.SampleAttribID = w.SampleID where w.UserCode = @p0", userCode);
			foreach (DataRow row in table.Rows)
			{
				// DuringInPage is derived here from the sample type and the date text.
				// CreateConsolidateWorkPara never writes it; only During is stored.
				row["DuringInPage"] = ReportSystem.PeriodName(HBBBString.ToString(row["SampleType"]), HBBBString.ToString(row["During"]));
			}
			SqlHelper.Fill(strConn, data.Tables["ConsolidateWorkParaSon"],
				"select UserCode, JoinFirmCode, JoinFirmName, ReportFirmStamp from HB_ConsolidateWorkParaSon where UserCode = @p0 order by JoinFirmCode", userCode);
			return data;
		}

		/// <summary>保存用户的工作参数，替换其原有的参数</summary>
		public bool CreateConsolidateWorkPara(string firmCode, ConsolidateWorkParaData data)
		{
			// Only the first header row is saved, and the table must hold at least one row or
			// Rows[0] throws.
			DataRow row = data.Tables["ConsolidateWorkPara"].Rows[0];
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Deleting both tables first makes the save a full replacement: old scope rows
				// that are absent from data disappear.
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateWorkPara where UserCode = @p0", row["UserCode"]);
				SqlHelper.Execute(transaction, "delete from HB_ConsolidateWorkParaSon where UserCode = @p0", row["UserCode"]);
				// UserCode comes from the row, but FirmCode comes from the argument, so the row's
				// own FirmCode column is not used. During text is turned into a date by
				// ReportStateSystem.PeriodDate before it is stored.
				SqlHelper.Execute(transaction, "insert into HB_ConsolidateWorkPara (UserCode, FirmCode, SampleID, SortID, SortName, InstanceID, During, FatherFirmCode, FatherFirmName) " +
					"values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", row["UserCode"], firmCode, row["SampleID"], row["SortID"], row["SortName"], row["InstanceID"],
					ReportStateSystem.PeriodDate(HBBBString.ToString(row["During"])), row["FatherFirmCode"], row["FatherFirmName"]);
				foreach (DataRow son in data.Tables["ConsolidateWorkParaSon"].Rows)
				{
					// insert ignore skips a scope row that collides with an existing key instead
					// of aborting the whole transaction.
					SqlHelper.Execute(transaction, "insert ignore into HB_ConsolidateWorkParaSon (UserCode, JoinFirmCode, JoinFirmName, ReportFirmStamp) values (@p0, @p1, @p2, @p3)",
						row["UserCode"], son["JoinFirmCode"], son["JoinFirmName"], son["ReportFirmStamp"]);
				}
			});
			return true;
		}

		/// <summary>
		/// 工作参数保存后是否变化：未定义；实例已删除、合并范围已改或范围中有单位的报表已不是上报状态（范围变化）；
		/// 单位（firmCode）管理的是下放的样表而范围中有单位已取消下放；范围中单位的报表时间戳已变（数据变化）。
		/// </summary>
		public InstanceEnum.WorkParaStatus IsChangeWorkPara(string firmCode, string userCode)
		{
			// The checks below run in order and the first one that fails decides the result, so a
			// scope change hides any stamp change.
			ConsolidateWorkParaData para = GetConsolidateWorkParaByUserCode(userCode);
			if (para.Tables["ConsolidateWorkPara"].Rows.Count == 0)
			{
				return InstanceEnum.WorkParaStatus.UNDEFINED;
			}
			DataRow row = para.Tables["ConsolidateWorkPara"].Rows[0];
			DataTable sons = para.Tables["ConsolidateWorkParaSon"];
			string sampleID = HBBBString.ToString(row["SampleID"]);
			ConsolidateInstanceData instance = new ConsolidateInstanceSystem(strConn).GetConsolidateInstanceByID(firmCode, HBBBString.ToString(row["InstanceID"]));
			DataTable instanceSons = instance.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCESON];
			// A missing instance, or a different number of scope firms, counts as a range change.
			// For example, 3 saved firms against 4 in the instance returns
			// CONSOLIDATERANGEMODIFIED before any code is compared.
			if (instance.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE].Rows.Count == 0 || instanceSons.Rows.Count != sons.Rows.Count)
			{
				return InstanceEnum.WorkParaStatus.CONSOLIDATERANGEMODIFIED;
			}
			Hashtable stamps = new Hashtable();
			// Maps each firm listed for this sample and period to its current ProcessStamp. A
			// saved firm that is missing from this map is treated as a range change below.
			foreach (DataRow report in new ReportStateSystem(strConn).GetReportFirmList(sampleID, HBBBString.ToString(row["During"])).Tables["ReportFirmList"].Rows)
			{
				stamps[HBBBString.ToString(report["ReportFirmCode"])] = HBBBString.ToString(report["ProcessStamp"]);
			}
			foreach (DataRow son in sons.Rows)
			{
				string code = HBBBString.ToString(son["JoinFirmCode"]);
				// Single quotes are doubled so a code containing an apostrophe still forms a valid
				// DataTable filter expression.
				if (instanceSons.Select("JoinFirmCode = '" + code.Replace("'", "''") + "'").Length == 0 || !stamps.ContainsKey(code))
				{
					return InstanceEnum.WorkParaStatus.CONSOLIDATERANGEMODIFIED;
				}
			}
			DevolveSystem devolve = new DevolveSystem(strConn);
			// Only a firm that manages the sample through devolution runs this check; owners skip
			// it.
			if (devolve.GetFirmSampleRelation(sampleID, firmCode) == FirmSampleRelationEnum.DEVOLVEREPORT)
			{
				DataTable devolved = devolve.GetDevolveFirmList(sampleID, firmCode).Tables["Company"];
				foreach (DataRow son in sons.Rows)
				{
					if (devolved.Select("cComCode = '" + HBBBString.ToString(son["JoinFirmCode"]).Replace("'", "''") + "'").Length == 0)
					{
						return InstanceEnum.WorkParaStatus.DEVOLVERANGEMODIFIED;
					}
				}
			}
			foreach (DataRow son in sons.Rows)
			{
				// Every saved code is already a key in stamps here, so differing text means the
				// report's stamp changed after the setup was saved.
				if (HBBBString.ToString(stamps[HBBBString.ToString(son["JoinFirmCode"])]) != HBBBString.ToString(son["ReportFirmStamp"]))
				{
					return InstanceEnum.WorkParaStatus.CONSOLIDATEWORKPARAMODIFIED;
				}
			}
			return InstanceEnum.WorkParaStatus.UNCHANGED;
		}
	}
}
