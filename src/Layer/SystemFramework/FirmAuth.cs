/*
 * Check reads function rules from the XML text held in the static FirmAuthFileContext, which has
 * to be set before checks mean anything; while it is empty every function is allowed.
 */
using System;
using System.Xml;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.SystemFramework
{
	/// <summary>
	/// 功能权限：hbbb/component/FirmAuth.xml 为每个功能列出允许的账套状态
	/// （1 合并账套，0 分析账套，-1 或空为未选账套），例如
	/// &lt;Function Code="PurchaseList" Status="1,0"/&gt;。未列出的功能不受限制。
	/// </summary>
	public class FirmAuth
	{
		private const long ERROR_FIRMSTATUS = 121;
		private static string strFirmAuthFileContext;

		private FirmAuth()
		{
		}

		public static string FirmAuthFileContext
		{
			get { return strFirmAuthFileContext; }
			set { strFirmAuthFileContext = value; }
		}

		public static bool IsFirmAuthFileContext()
		{
			return strFirmAuthFileContext != null && strFirmAuthFileContext != "";
		}

		/// <summary>当前账套状态不能使用此功能时抛出 CommonException</summary>
		public static void Check(string functionCode, string firmStatus)
		{
			if (functionCode == null || functionCode == "" || !IsFirmAuthFileContext())
			{
				return;
			}
			if (firmStatus == null || firmStatus == "")
			{
				// An empty status becomes "-1", so it matches rules that list the no-firm state.
				firmStatus = "-1";
			}
			XmlDocument document = new XmlDocument();
			// Without a resolver, loading the XML fetches no external resources.
			document.XmlResolver = null;
			document.LoadXml(strFirmAuthFileContext);
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement function = node as XmlElement;
				if (function == null || function.GetAttribute("Code") != functionCode)
				{
					continue;
				}
				// E.g. Status="1,0": firmStatus "0" returns, while "-1" throws error 121; the
				// first element with a matching Code decides.
				foreach (string status in function.GetAttribute("Status").Split(','))
				{
					if (status.Trim() == firmStatus)
					{
						return;
					}
				}
				throw new CommonException(ERROR_FIRMSTATUS);
			}
		}
	}
}
