/*
 * Splits the formulas into two lists once, in the constructor, by CommonFunction.GetFuncType. Both
 * accessors return a new array that keeps the original order.
 */
using System;
using System.Collections;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 把“别名=表达式”形式的公式按类型分为乘除公式和加减公式（见 CommonFunction.GetFuncType）。
	/// </summary>
	public class FormulaClass
	{
		private ArrayList multiply = new ArrayList();
		private ArrayList add = new ArrayList();

		public FormulaClass(string[] formulas)
		{
			foreach (string formula in formulas)
			{
				// Only type M goes to the multiply list; every other result, including an empty
				// one, goes to the add list.
				if (CommonFunction.GetFuncType(formula) == "M")
				{
					multiply.Add(formula);
				}
				else
				{
					add.Add(formula);
				}
			}
		}

		/// <summary>乘除公式</summary>
		public string[] GetArrMultiply()
		{
			return (string[])multiply.ToArray(typeof(string));
		}

		/// <summary>加减公式</summary>
		public string[] ArrAdd
		{
			get { return (string[])add.ToArray(typeof(string)); }
		}
	}
}
