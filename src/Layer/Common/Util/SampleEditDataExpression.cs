/*
 * Each public method names the root and row elements for one table kind. It then passes the table
 * and all of its column names to CommonFunction.ConvertDataTableToXml.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 指标定义页交给客户端的 XML：每行一个元素，每列一个属性（保存服务按同样的列名读回）。
	/// </summary>
	public class SampleEditDataExpression
	{
		private SampleEditDataExpression()
		{
		}

		private static string ToXml(DataTable table, string rootName, string rowName)
		{
			string columns = "";
			foreach (DataColumn column in table.Columns)
			{
				// Builds the column list in table order as "A;B;C;", with a trailing semicolon.
				columns += column.ColumnName + ";";
			}
			return CommonFunction.ConvertDataTableToXml(table, rootName, rowName, columns);
		}

		public static string GetBasicIndexXmlStringAttributeTypeByTable(DataTable table)
		{
			return ToXml(table, "BasicIndexData", "BasicIndex");
		}

		public static string GetComplexIndexXmlStringAttributeTypeByTable(DataTable table)
		{
			return ToXml(table, "ComplexIndexData", "ComplexIndex");
		}

		public static string GetAliasXmlStringAttributeTypeByTable(DataTable table)
		{
			return ToXml(table, "AliasData", "Alias");
		}
	}
}
