/*
 * Keeps process-wide static settings for the application's paths and writes error lines to
 * standard error; both classes have private constructors and are used only through static members.
 */
using System;

namespace SELSARO.HBBB.SystemFramework
{
	/// <summary>
	/// 应用程序的访问路径与物理路径，由 Global.Application_Start 设置。
	/// </summary>
	public class Application
	{
		private static string strApplicationPath;
		private static string strFullPath;

		private Application()
		{
		}

		public static string ApplicationPath
		{
			get { return strApplicationPath; }
			set { strApplicationPath = value; }
		}

		public static string FullPath
		{
			get { return strFullPath; }
			set { strFullPath = value; }
		}
	}

	/// <summary>
	/// 应用程序日志：写到标准错误输出（宿主的日志）。
	/// </summary>
	public class ApplicationLog
	{
		private ApplicationLog()
		{
		}

		public static string FormatException(Exception ex, string catchInfo)
		{
			// The catch context comes first, then the exception's full ToString text with stack
			// trace and inner exceptions.
			return catchInfo + Environment.NewLine + ex.ToString();
		}

		public static void WriteError(string message)
		{
			Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " HBBB ERROR " + message);
		}
	}
}
