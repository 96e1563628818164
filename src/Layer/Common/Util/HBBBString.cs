/*
 * Null-tolerant conversions used when reading data rows and form fields. Null and DBNull become
 * empty strings, and both ToInt overloads go through GetInt.
 */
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

		/// <summary>整数文本转为整数，空或非数字为 0</summary>
		public static int GetInt(string value)
		{
			int result;
			// Surrounding spaces are trimmed before parsing: " 42 " gives 42, while "4.2", "abc",
			// null and numbers outside the int range give 0.
			return value != null && int.TryParse(value.Trim(), out result) ? result : 0;
		}

		/// <summary>整数文本转为整数，空或非数字为 0</summary>
		public static int ToInt(string value)
		{
			return GetInt(value);
		}

		/// <summary>去掉首尾空白，null 为空串</summary>
		public static string Trim(string value)
		{
			return value == null ? "" : value.Trim();
		}

		/// <summary>null 或空白</summary>
		public static bool IsNull(string value)
		{
			return value == null || value.Trim() == "";
		}

		/// <summary>值（如数据行的列）转为整数，空或非数字为 0</summary>
		public static int ToInt(object value)
		{
			return GetInt(ToString(value));
		}

	}
}
