/*
 * Static date helpers: the current local time as text, a period's Chinese name from
 * ReportSystem.PeriodName, and lenient parsing of date text.
 */
using System;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 日期。
	/// </summary>
	public class HBBBDate
	{
		private HBBBDate()
		{
		}

		/// <summary>当前时间，格式 yyyy-MM-dd HH:mm:ss</summary>
		public static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}

		/// <summary>期间（yyyy-MM-dd）的中文名称，如 2004年、2004年第1季度、2004年03月（sampleType 为 Y/H/S/M/D）</summary>
		public static string GetChinesePeriod(string period, string sampleType)
		{
			return SELSARO.HBBB.BusinessFacade.ReportSystem.PeriodName(sampleType, period);
		}

		/// <summary>文字的日期；不是日期时为 DateTime.MinValue</summary>
		public static DateTime GetDateTime(string value)
		{
			DateTime date;
			// Parses with the current culture. Null, empty or unparsable text gives
			// DateTime.MinValue instead of an exception.
			return DateTime.TryParse(value, out date) ? date : DateTime.MinValue;
		}
	}
}
