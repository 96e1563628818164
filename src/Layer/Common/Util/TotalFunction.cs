/*
 * Maps a one-letter period type, after trimming, to its Chinese name. Any other value is returned
 * unchanged, and null comes back as an empty string.
 */
using System;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>汇总页面的小工具</summary>
	public class TotalFunction
	{
		/// <summary>样表期间类型的中文名称（Y 年报、H 半年报、S 季报、M 月报、D 日报）</summary>
		public static string GetSampleType_Chinese(string sampleType)
		{
			switch (HBBBString.ToString(sampleType).Trim())
			{
				case "Y": return "年报";
				case "H": return "半年报";
				case "S": return "季报";
				case "M": return "月报";
				case "D": return "日报";
			}
			return HBBBString.ToString(sampleType);
		}
	}
}
