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
	}
}
