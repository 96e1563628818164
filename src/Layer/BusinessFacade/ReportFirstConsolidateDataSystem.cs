/*
 * Stores and reads the opening consolidation data of a consolidation sort, one row per sort and
 * sample in HB_ConsolidateFirstData. When none has been entered, GetFirstPeriodByConsolidateSort
 * derives the opening period from the sort's earliest instance and the sample type.
 * UpdateConsolidateReportData first marks the sort as having opening data and only then writes the
 * row, both on one transaction.
 */
using System;
using System.Data;
using System.IO;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并分类的期初合并数据（HB_ConsolidateFirstData，每个分类一份）：分类第一个实例的上一期的合并报表，手工录入，
	/// 单元数据按 ConsolidateReportService 收到的 DataSet XML 原样保存。
	/// </summary>
	public class ReportFirstConsolidateDataSystem
	{
		private string strConn;

		public ReportFirstConsolidateDataSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>已录入的期初数据，没有时为空串</summary>
		public string GetConsolidateReportData(string consolidateSortID, string sampleID)
		{
			return HBBBString.ToString(SqlHelper.Scalar(strConn, "select ReportData from HB_ConsolidateFirstData where SortID = @p0 and SampleID = @p1",
				HBBBString.GetInt(consolidateSortID), HBBBString.GetInt(sampleID)));
		}

		/// <summary>
		/// 期初数据的期间（yyyy-MM-dd）：已录入的取其期间，否则为分类最早的实例的上一期；都没有时为 null
		/// </summary>
		public string GetFirstPeriodByConsolidateSort(string consolidateSortID, string sampleID)
		{
			object period = SqlHelper.Scalar(strConn, "select date_format(Period, '%Y-%m-%d') from HB_ConsolidateFirstData where SortID = @p0 and SampleID = @p1",
				HBBBString.GetInt(consolidateSortID), HBBBString.GetInt(sampleID));
			if (period != null && period != DBNull.Value)
			{
				return Convert.ToString(period);
			}
			DataTable first = new DataTable();
			SqlHelper.Fill(strConn, first, "select i.During, a.SType from HB_ConsolidateInstance i join HB_SampleAttrib a on a.SampleAttribID = i.SampleID " +
				"where i.SortID = @p0 and i.SampleID = @p1 order by i.During limit 1", HBBBString.GetInt(consolidateSortID), HBBBString.GetInt(sampleID));
			if (first.Rows.Count == 0)
			{
				return null;
			}
			// The period moves back one step of the sample type: a year, six months, three months
			// or a month, and any other type moves back one day. AddMonths keeps the day number
			// only when the target month has it. So the 30th of a 30-day month, moved back three
			// months, gives the 30th of a 31-day month, one day before its end.
			DateTime during = Convert.ToDateTime(first.Rows[0]["During"]);
			switch (HBBBString.ToString(first.Rows[0]["SType"]))
			{
				case "Y":
					during = during.AddYears(-1);
					break;
				case "H":
					during = during.AddMonths(-6);
					break;
				case "S":
					during = during.AddMonths(-3);
					break;
				case "M":
					during = during.AddMonths(-1);
					break;
				default:
					during = during.AddDays(-1);
					break;
			}
			return during.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// 保存分类（firmCode 的，属于样表 sampleID）在期间 period 的期初数据并记下已录入；分类不在时返回 false，
		/// 数据不是 DataSet XML 时抛出异常
		/// </summary>
		public bool UpdateConsolidateReportData(string xmlDataSet, string categoryId, string sampleID, string period, string firmCode)
		{
			// Parsing here only checks the text: malformed XML throws before the transaction
			// starts, and the DataSet is then discarded.
			new DataSet().ReadXml(new StringReader(xmlDataSet));
			int sortID = HBBBString.GetInt(categoryId);
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// The sort must match on ID, sample and firm. If the update changes no row, or
				// more than one, false is returned and the data row is not written.
				if (SqlHelper.Execute(transaction, "update HB_ConsolidateSort set HasReportFirstData = 1, SortStamp = @p3 where ID = @p0 and SampleID = @p1 and FirmCode = @p2",
					sortID, HBBBString.GetInt(sampleID), firmCode, SampleEditSystem.NewStamp()) != 1)
				{
					return false;
				}
				// replace into overwrites an existing row where the table's keys collide. A period
				// that cannot be parsed is stored as PeriodDate's fallback date.
				SqlHelper.Execute(transaction, "replace into HB_ConsolidateFirstData (SortID, SampleID, FirmCode, Period, ReportData, ModifyTime) values (@p0, @p1, @p2, @p3, @p4, now())",
					sortID, HBBBString.GetInt(sampleID), firmCode, ReportStateSystem.PeriodDate(period), xmlDataSet);
				return true;
			});
		}
	}
}
