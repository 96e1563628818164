/*
 * Keeps sample edit locks in one static list shared by every request in the application.
 * GetSampleLock registers a lock or sends a different session to the error page, and the release
 * methods remove a session's entries. All reads and changes of the list happen inside lock(locks).
 */
using System;
using System.Collections;
using System.Web;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 报表锁：同一时间一张样表（funcData）只能由一个会话编辑。
	/// </summary>
	public class Lock
	{
		private static readonly ArrayList locks = new ArrayList();

		private Lock()
		{
		}

		/// <summary>
		/// 取得样表锁；样表已被其他会话锁定时转到 SampleLockError.aspx 显示锁定人。
		/// </summary>
		public static void GetSampleLock(LockInfo info)
		{
			LockInfo holder = null;
			lock (locks)
			{
				foreach (LockInfo item in locks)
				{
					// A lock is found by funcData alone; funcCode only matters when releasing.
					if (item.funcData == info.funcData)
					{
						holder = item;
						break;
					}
				}
				if (holder == null)
				{
					locks.Add(info);
					return;
				}
			}
			// If the same session asks again, it keeps its lock and no second entry is added. The
			// redirect runs after the monitor is released and ends the response, so a blocked
			// session never runs the caller's code after this call.
			if (holder.sessionID != info.sessionID)
			{
				string cause = holder.userName + "（" + holder.hostName + "）" + holder.currentTiem.ToString("yyyy-MM-dd HH:mm:ss") + " " + holder.operate;
				HttpContext.Current.Response.Redirect(HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/HBBB/SampleLockError.aspx?ErrorCause=" + HttpUtility.UrlEncode(cause), true);
			}
		}

		public static void ReleaseSampleLock(string sessionID, string funcCode, string funcData)
		{
			lock (locks)
			{
				// Walks backwards so that RemoveAt does not skip the entry that follows a removed
				// one.
				for (int i = locks.Count - 1; i >= 0; i--)
				{
					LockInfo item = (LockInfo)locks[i];
					if (item.sessionID == sessionID && item.funcCode == funcCode && item.funcData == funcData)
					{
						locks.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>释放当前会话的全部锁</summary>
		public static void ReleaseAll()
		{
			string sessionID = HttpContext.Current.Session.SessionID;
			lock (locks)
			{
				for (int i = locks.Count - 1; i >= 0; i--)
				{
					if (((LockInfo)locks[i]).sessionID == sessionID)
					{
						locks.RemoveAt(i);
					}
				}
			}
		}
	}
}
