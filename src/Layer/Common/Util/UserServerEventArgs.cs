/*
 * Carries an id and a data string for events raised from client script; both are set at
 * construction and are read-only. UserServerEventHandler is the matching delegate.
 */
using System;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 客户端脚本发起的服务器事件：事件标识与数据。
	/// </summary>
	public class UserServerEventArgs : EventArgs
	{
		private string strId;
		private string strData;

		public UserServerEventArgs(string id, string data)
		{
			strId = id;
			strData = data;
		}

		public string ID
		{
			get { return strId; }
		}

		public string Data
		{
			get { return strData; }
		}
	}

	public delegate void UserServerEventHandler(object sender, UserServerEventArgs e);
}
