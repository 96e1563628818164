/*
 * Converts the two sample attributes between enum values, stored one-letter codes and localized
 * display names. Each enum's integer value indexes a pair of parallel code and resource-key
 * arrays. The Find methods search the same arrays in reverse, from a code or a name. Display names
 * are read from the shared HBBBResources manager on every call.
 */
using System;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Common.Enum
{
	/// <summary>
	/// 样表属性的枚举：期间类型（SType）与应用状态（Apply）的代码和显示名称。
	/// </summary>
	public class SampleAttribEnum
	{
		/// <summary>期间类型，依次为年报 Y、半年报 H、季报 S、月报 M、日报 D（与期间控件的顺序相同）</summary>
		public enum AttribTypeEnum
		{
			Index,
			Element,
			Ratio,
			Direction,
			Degree
		}

		/// <summary>应用状态：Using 未应用（F，设计中，属性可修改）、Used 应用（T）、Cease 停用（U）</summary>
		public enum AttribApplyEnum
		{
			Using,
			Used,
			Cease
		}

		/// <summary>
		/// Kept parallel to typeKeys and to the member order of AttribTypeEnum: position 0 is "Y",
		/// so GetAttribTypeValue of the first member returns "Y".
		/// </summary>
		private static readonly string[] typeValues = { "Y", "H", "S", "M", "D" };
		private static readonly string[] typeKeys = { "Content.SampleTypeYear", "Content.SampleTypeHalfYear", "Content.SampleTypeSeason", "Content.SampleTypeMonth", "Content.SampleTypeDay" };
		private static readonly string[] applyValues = { "F", "T", "U" };
		private static readonly string[] applyKeys = { "Content.SampleStateUnUsed", "Content.SampleStateUsed", "Content.SampleStateCease" };

		private SampleAttribEnum()
		{
		}

		private static string Text(string key)
		{
			return HBBBResources.HBBBRes().HBBBResMgr.GetString(key);
		}

		/// <summary>代码或名称在表中的位置，找不到为 0</summary>
		private static int Find(string value, string[] values, string[] keys)
		{
			// A code and its display name match equally, and each step looks up a resource text. A
			// value that matches neither falls through to 0, the first member, instead of raising
			// an error. For example, "T" gives 1 (Used) and "X" gives 0 (Using).
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] == value || Text(keys[i]) == value)
				{
					return i;
				}
			}
			return 0;
		}

		public static string GetAttribTypeName(AttribTypeEnum type)
		{
			// The cast indexes the array directly, so a value outside 0–4 (for example a cast
			// integer) throws IndexOutOfRangeException.
			return Text(typeKeys[(int)type]);
		}

		public static string GetAttribTypeValue(AttribTypeEnum type)
		{
			return typeValues[(int)type];
		}

		/// <summary>由代码（Y）或名称（年报）取期间类型</summary>
		public static AttribTypeEnum FindAttribTypeEnum(string value)
		{
			return (AttribTypeEnum)Find(value, typeValues, typeKeys);
		}

		public static string GetAttribApplyName(AttribApplyEnum apply)
		{
			return Text(applyKeys[(int)apply]);
		}

		public static string GetAttribApplyValue(AttribApplyEnum apply)
		{
			return applyValues[(int)apply];
		}

		/// <summary>由代码（F）或名称（未应用）取应用状态；空值为新样表的状态 Using</summary>
		public static AttribApplyEnum FindAttribApplyEnum(string value)
		{
			return (AttribApplyEnum)Find(value, applyValues, applyKeys);
		}
	}
}
