/*
 * A plain holder with public fields for one lock entry: session, user, host, function, data,
 * operation and currentTiem.
 */
using System;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 报表锁信息。
	/// </summary>
	public class LockInfo
	{
		public string sessionID;
		public string userName;
		public DateTime currentTiem;
		public string hostName;
		public string funcCode;
		public string funcData;
		public string operate;
	}
}
