/*
 * Holds private database registrations in two shapes: PrivateDbData, a DbRegister table used for
 * listing, and PrivateDbParas, plain fields for one connection.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 私有库注册（表 HB_DbRegister）：表 DbRegister，FirmCount 为使用它的账套数。
	/// </summary>
	public class PrivateDbData : DataSet
	{
		public PrivateDbData()
		{
			DataTable table = Tables.Add("DbRegister");
			table.Columns.Add("DbRegisterID", typeof(int));
			table.Columns.Add("DbRegisterCode", typeof(string));
			table.Columns.Add("Computer", typeof(string));
			table.Columns.Add("Instance", typeof(string));
			table.Columns.Add("DBName", typeof(string));
			table.Columns.Add("DbUser", typeof(string));
			table.Columns.Add("Memo", typeof(string));
			table.Columns.Add("FirmCount", typeof(int));
		}
	}

	/// <summary>
	/// 私有库的连接参数。
	/// </summary>
	public class PrivateDbParas
	{
		public string DbRegisterCode;
		public string Computer;
		public string Instance;
		public string DBName;
		public string DbUser;
		/// <summary>
		/// Pwd exists only in PrivateDbParas. The DbRegister table has no password column, so a
		/// listing filled from it carries none.
		/// </summary>
		public string Pwd;
		public string Memo;
	}
}
