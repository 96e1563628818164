/*
 * Reads settings from appSettings through one helper that falls back to a default for an absent
 * key, and holds the application root path, which is passed in once at start-up.
 */
using System;
using System.Configuration;

namespace SELSARO.HBBB.Common
{
	/// <summary>
	/// 应用程序配置：读取 Web.config 的 appSettings。
	/// </summary>
	public class HBBBConfiguration
	{
		private HBBBConfiguration()
		{
		}

		/// <summary>
		/// Only a missing key gets the default; a key that is present with an empty value returns
		/// the empty string.
		/// </summary>
		private static string Setting(string key, string defaultValue)
		{
			string value = ConfigurationManager.AppSettings[key];
			return value == null ? defaultValue : value;
		}

		/// <summary>默认账套数据库的连接串</summary>
		public static string ConnectionString
		{
			get { return Setting("ConnectionString", ""); }
		}

		public static bool EnableSsl
		{
			// The comparison ignores case, so only the text true, in any case, turns this on.
			get { return Setting("EnableSsl", "false").ToLower() == "true"; }
		}

		/// <summary>"On" 时页面错误转到错误页</summary>
		public static string ErrorMode
		{
			get { return Setting("ErrorMode", "On"); }
		}

		public static string ErrorPage
		{
			get { return Setting("ErrorPage", "HBBB/WebError.aspx"); }
		}

		/// <summary>离线客户端服务（service/HBBBClient.asmx）登录账套数据库用的 SQL 用户</summary>
		public static string ClientAccUser
		{
			get { return Setting("ClientAccUser", ""); }
		}

		public static string ClientAccPassword
		{
			get { return Setting("ClientAccPassword", ""); }
		}

		/// <summary>合并草表的 XML 长于此（字符）时压缩后送出</summary>
		public static int CompressThreshold
		{
			// The setting is parsed on every read, and a value that is not a number throws
			// FormatException.
			get { return int.Parse(Setting("CompressThreshold", "100000")); }
		}
	}

	/// <summary>
	/// 应用程序启动时的配置。
	/// </summary>
	public class ApplicationConfiguration
	{
		private static string strAppRoot;

		private ApplicationConfiguration()
		{
		}

		/// <summary>应用程序根目录的物理路径</summary>
		public static string AppRoot
		{
			// This is null until OnApplicationStart has been called.
			get { return strAppRoot; }
		}

		public static void OnApplicationStart(string appRoot)
		{
			strAppRoot = appRoot;
		}
	}
}
