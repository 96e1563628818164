using System;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 字符串转换。
	/// </summary>
	public class HBBBString
	{
		private HBBBString()
		{
		}

		/// <summary>null 与 DBNull 转为空串</summary>
		public static string ToString(object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return "";
			}
			return value.ToString();
		}
	}
}
