/*
 * Reads the report states of a sample and changes the state of one report. The lists combine the
 * firms a sample was assigned to with the firms that already have a version-0 report, so firms
 * that have not reported still appear. After filling, each row's TypeName is set through
 * ReportSystem.PeriodName from the sample type. setState checks the stored timestamp before it
 * changes anything. PeriodDate is shared with the other report classes for turning period text
 * into a date.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 报表状态（HB_Report.State）：0 未填报、1 已填报、2 审核未通过、3 已上报、4 取消上报、5 强制上报、
	/// 6 申请取消上报、7 已封账。每次改变都换新的时间戳，带旧时间戳的改变不做。
	/// </summary>
	public class ReportStateSystem
	{
		private const string REPORT_COLUMNS = "cast(r.SurfaceID as char) as SurfaceID, r.SampleID, r.ReportFirmCode, coalesce(f.FirmName, r.ReportFirmName) as ReportFirmName, " +
			"date_format(r.Period, '%Y-%m-%d') as Period, '3' as TypeValue, r.State, r.STimeStamp ";

		private string strConn;

		public ReportStateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表下发到的各单位在一期的报表状态，没有报表的单位为未填报</summary>
		public ReportStateData RetrieveFirmReportStateList(string sampleID, string period)
		{
			return RetrieveFirmReportStateList(sampleID, period, null);
		}

		/// <summary>同上，只取状态为 state 的单位</summary>
		public ReportStateData RetrieveFirmReportStateList(string sampleID, string period, string state)
		{
			ReportStateData data = new ReportStateData();
			// The union c holds each firm assigned by an 'A' operation plus each firm with a
			// version-0 report for the period, with duplicates removed. The left join gives a firm
			// with no report a null SurfaceID and State '0'. The outer select lets the state
			// filter see that coalesced value, and a null state keeps every row.
			SqlHelper.Fill(strConn, data.Tables["ReportState"],
				"select * from (select cast(r.SurfaceID as char) as SurfaceID, @p0 as SampleID, c.FirmCode as ReportFirmCode, coalesce(f.FirmName, r.ReportFirmName) as ReportFirmName, " +
				"@p1 as Period, '3' as TypeValue, coalesce(r.State, '0') as State, r.STimeStamp from (select s.ReportFirmCode as FirmCode from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID where o.SampleID = @p0 and o.OperateType = 'A' " +
				"union select ReportFirmCode from HB_Report where SampleID = @p0 and Period = @p1 and Version = '0') c " +
				"left join HB_Report r on r.SampleID = @p0 and r.ReportFirmCode = c.FirmCode and r.Period = @p1 and r.Version = '0' " +
				"left join HB_Firm f on f.FirmCode = c.FirmCode) t where @p2 is null or t.State = @p2 order by t.ReportFirmCode",
				Convert.ToInt32(sampleID), PeriodDate(period), state);
			// A single lookup of the sample type serves every row.
			string type = SampleType(sampleID);
			foreach (DataRow row in data.Tables["ReportState"].Rows)
			{
				row["TypeName"] = ReportSystem.PeriodName(type, Convert.ToString(row["Period"]));
			}
			return data;
		}

		/// <summary>
		/// 单位一个样表各期的报表（页号从 0 起，近的在前）；分析账套（isAnalyseFirm）看各单位的报表
		/// </summary>
		public ReportStateData RetrievePeriodReportStateList(string firmCode, string sampleID, string sampleType, bool isAnalyseFirm, int pageIndex, ref int rowCount)
		{
			// The count query and the page query share this fragment, so rowCount and the pages
			// cover the same rows. When @p1 is true every firm's reports are listed; when it is
			// false only those of firmCode.
			const string where = "from HB_Report r left join HB_Firm f on f.FirmCode = r.ReportFirmCode where r.SampleID = @p0 and r.Version = '0' and (@p1 or r.ReportFirmCode = @p2) ";
			int lines = new HBBBSysParaSystem(strConn).LineNumPerPage;
			rowCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) " + where, Convert.ToInt32(sampleID), isAnalyseFirm, firmCode));
			ReportStateData data = new ReportStateData();
			// Newest period first. For example, 10 lines per page and pageIndex 1 give limit 10,
			// 10, which is rows 11 to 20.
			SqlHelper.Fill(strConn, data.Tables["ReportState"], "select " + REPORT_COLUMNS + where + "order by r.Period desc, r.ReportFirmCode limit @p3, @p4",
				Convert.ToInt32(sampleID), isAnalyseFirm, firmCode, Math.Max(pageIndex, 0) * lines, lines);
			string type = sampleType == null || sampleType == "" ? SampleType(sampleID) : sampleType;
			foreach (DataRow row in data.Tables["ReportState"].Rows)
			{
				row["TypeName"] = ReportSystem.PeriodName(type, Convert.ToString(row["Period"]));
			}
			return data;
		}

		/// <summary>改变一张报表的状态；时间戳不符时不改，返回 false</summary>
		public bool setState(string sampleID, string surfaceID, string state, string stamp)
		{
			// Parameters by position: @p0 sample, @p1 report, @p2 the caller's old stamp, @p3 the
			// new state and @p4 a fresh stamp. A report changed since the caller read it no longer
			// has that stamp, so no row is updated and the method returns false.
			return SqlHelper.Execute(strConn, "update HB_Report set State = @p3, STimeStamp = @p4 where SurfaceID = @p1 and SampleID = @p0 and STimeStamp = @p2",
				sampleID, SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID), stamp, state, SampleEditSystem.NewStamp()) == 1;
		}

		private string SampleType(string sampleID)
		{
			// A missing sample gives an empty string, which PeriodName formats as a plain date.
			return Convert.ToString(SqlHelper.Scalar(strConn, "select SType from HB_SampleAttrib where SampleAttribID = @p0", sampleID));
		}

		/// <summary>期间文本（yyyy-MM-dd）为日期，不正确时为 1900-01-01</summary>
		internal static DateTime PeriodDate(string period)
		{
			DateTime date;
			// TryParse follows the current culture. .Date drops any time of day, so the value
			// matches the date-only periods used in the queries.
			return DateTime.TryParse(period, out date) ? date.Date : new DateTime(1900, 1, 1);
		}

		/// <summary>
		/// 一期报表已上报（已上报、强制上报、申请取消上报、已封账）的单位（表 ReportFirmList），ProcessStamp 为其报表的时间戳
		/// </summary>
		public ReportFirmListData GetReportFirmList(string sampleID, string period)
		{
			ReportFirmListData data = new ReportFirmListData();
			SqlHelper.Fill(strConn, data.Tables["ReportFirmList"], "select r.ReportFirmCode, coalesce(f.FirmName, r.ReportFirmName) as ReportFirmName, r.STimeStamp as ProcessStamp " +
				"from HB_Report r left join HB_Firm f on f.FirmCode = r.ReportFirmCode where r.SampleID = @p0 and r.Period = @p1 and r.Version = '0' " +
				"and r.State in ('3', '5', '6', '7') order by r.ReportFirmCode", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), PeriodDate(period));
			return data;
		}
	}
}
