/*
 * Holds string constants for page function codes and command names; the private constructor keeps
 * the class from being instantiated.
 */
using System;

namespace SELSARO.HBBB.Common.Constant
{
	/// <summary>
	/// 页面的功能代码和表格的命令名。命令名就是页面 ItemCommand 比较的文字。
	/// </summary>
	public class PageConstant
	{
		private PageConstant()
		{
		}

		public const string EliminationRelateList = "EliminationRelateList";
		public const string DetailEliminationRelate = "DetailEliminationRelate";
		public const string Delete = "Delete";
		public const string Update = "Update";
		public const string States = "States";
	}
}
