/*
 * Parses an audit condition into its two sides and its comparison, and evaluates each side with a
 * small recursive-descent parser over decimal values. The public constructor splits the text and
 * validates both sides by evaluating them with a checker that accepts only alias keys or cell
 * coordinates. Holds later evaluates the sides again with the real cell values. Each side is
 * parsed by a private instance built from its tokens, with Sum, Product and Factor sharing the
 * token array and the pos cursor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 审核条件：“算式 比较符 算式”，比较符为 =、==、&lt;&gt;、!=、&gt;、&lt;、&gt;=、&lt;= 之一（只能有一个）；算式由数、
	/// 单元（样表的别名或单元坐标如 C5）、+ - * / 和括号组成。相等指两边相差不足 0.005；除数为 0 时商为 0。
	/// 格式不对时抛出 FormatException，其文字说明原因。
	/// </summary>
	internal class AuditExpression
	{
		/// <summary>
		/// Two-character operators come before their one-character prefixes, so Array.Find matches
		/// '&gt;=' at a position rather than '&gt;'.
		/// </summary>
		private static readonly string[] COMPARES = { ">=", "<=", "<>", "!=", "==", "=", ">", "<" };
		/// <summary>
		/// One to three letters followed by digits, such as C5 or AB12.
		/// </summary>
		private static readonly Regex COOR = new Regex("^[A-Za-z]{1,3}[0-9]+$");

		public readonly string Left;
		public readonly string Compare;
		public readonly string Right;

		private string[] tokens;
		private int pos;
		private Func<string, decimal> value;

		private AuditExpression(string expression, Func<string, decimal> value)
		{
			ArrayList list = new ArrayList();
			// Each operator or parenthesis is its own token, and any other run of non-whitespace
			// characters is one token. For example, 'C5+2' gives C5, +, 2, and whitespace only
			// separates tokens.
			foreach (Match token in Regex.Matches(expression, @"[-+*/()]|[^-+*/()\s]+"))
			{
				list.Add(token.Value);
			}
			tokens = (string[])list.ToArray(typeof(string));
			this.value = value;
		}

		/// <summary>分出两边和比较符；names 为样表的别名（键），其他名字须是单元坐标</summary>
		public AuditExpression(string formula, Hashtable names)
		{
			string text = formula == null ? "" : formula.Trim();
			int at = -1;
			string compare = null;
			for (int i = 0; i < text.Length; i++)
			{
				if ("<>=!".IndexOf(text[i]) < 0)
				{
					continue;
				}
				// Matches the comparison that starts at i. A lone '!' matches nothing and is
				// rejected, and so is a second comparison anywhere in the text.
				string op = Array.Find(COMPARES, c => string.CompareOrdinal(text, i, c, 0, c.Length) == 0);
				if (op == null || compare != null)
				{
					throw new FormatException(Res("Audit.NoCompare"));
				}
				at = i;
				compare = op;
				// Skips the rest of a two-character operator so that its '=' is not taken as a
				// second comparison.
				i += op.Length - 1;
			}
			if (compare == null)
			{
				throw new FormatException(Res("Audit.NoCompare"));
			}
			Left = text.Substring(0, at).Trim();
			Compare = compare;
			Right = text.Substring(at + compare.Length).Trim();
			// Validation-only lookup that throws for any name that is neither an alias key nor a
			// cell coordinate.
			Func<string, decimal> check = delegate(string name)
			{
				if (!names.ContainsKey(name) && !COOR.IsMatch(name))
				{
					throw new FormatException(string.Format(Res("Audit.UnknownName"), name));
				}
				return 1;
			};
			Calc(Left, check);
			Calc(Right, check);
		}

		/// <summary>用单元的值（value 按名字给出）比较两边：是否成立，及两边的值</summary>
		public bool Holds(Func<string, decimal> value, out decimal left, out decimal right)
		{
			left = Calc(Left, value);
			right = Calc(Right, value);
			// Sides closer than 0.005 count as equal for every comparison, so 10.001 > 10 is false
			// and 10.001 >= 10 is true.
			bool equal = Math.Abs(left - right) < 0.005m;
			switch (Compare)
			{
				case ">=":
					return left > right || equal;
				case "<=":
					return left < right || equal;
				case ">":
					return left > right && !equal;
				case "<":
					return left < right && !equal;
				case "<>":
				case "!=":
					return !equal;
				default:
					return equal;
			}
		}

		private static decimal Calc(string expression, Func<string, decimal> value)
		{
			AuditExpression calc = new AuditExpression(expression, value);
			decimal result = calc.Sum();
			// Fails on an empty side and on leftover tokens. For example, '1 2' stops after 1 with
			// pos 1 of 2 tokens.
			if (calc.tokens.Length == 0 || calc.pos < calc.tokens.Length)
			{
				throw new FormatException(string.Format(Res("Audit.BadExpression"), expression));
			}
			return result;
		}

		private string Next
		{
			get { return pos < tokens.Length ? tokens[pos] : null; }
		}

		private decimal Sum()
		{
			decimal result = Product();
			while (Next == "+" || Next == "-")
			{
				// Left-associative, so 5-2-1 is (5-2)-1 = 2.
				result = tokens[pos++] == "+" ? result + Product() : result - Product();
			}
			return result;
		}

		private decimal Product()
		{
			decimal result = Factor();
			while (Next == "*" || Next == "/")
			{
				if (tokens[pos++] == "*")
				{
					result *= Factor();
				}
				else
				{
					decimal divisor = Factor();
					// Division by zero yields 0 instead of throwing, so 6/0 is 0.
					result = divisor == 0 ? 0 : result / divisor;
				}
			}
			return result;
		}

		private decimal Factor()
		{
			string token = Next;
			pos++;
			decimal number;
			if (token == "-")
			{
				// Unary minus binds only to the next factor, so -2*3 is (-2)*3.
				return -Factor();
			}
			if (token == "(")
			{
				decimal result = Sum();
				if (Next != ")")
				{
					throw new FormatException(string.Format(Res("Audit.BadExpression"), string.Join("", tokens)));
				}
				pos++;
				return result;
			}
			// An operator where an operand is due, or the end of the tokens, is a format error.
			if (token == null || "+*/)".Contains(token))
			{
				throw new FormatException(string.Format(Res("Audit.BadExpression"), string.Join("", tokens)));
			}
			// A token that parses as an invariant-culture number is a literal; every other token
			// goes to the value function.
			if (decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			return value(token);
		}

		private static string Res(string key)
		{
			return HBBBResources.HBBBRes().HBBBResMgr.GetString(key);
		}

		/// <summary>一个算式的值（指标查询的复合指标）；格式不对时抛出 FormatException</summary>
		internal static decimal Evaluate(string expression, Func<string, decimal> value)
		{
			return Calc(expression, value);
		}
	}
}
