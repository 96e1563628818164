/*
 * Prepares application-wide state once at startup. Configuration is loaded from the application's
 * physical folder, and the public URL and physical path are stored on the framework's Application
 * holder. Three XML files from hbbb/component are then read into static string holders for firm
 * authorisation, custom exceptions and resources. Each loader reads its file only when its holder
 * reports no content yet, and every request also gets a utf-8 charset.
 */
using System;
using System.Net;
using System.Web;
using System.Web.SessionState;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common;
using System.Xml;

namespace SELSARO.HBBB.Web
{
	/// <summary>
	/// Global 的摘要说明。
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		
		#region 组件设计器生成的代码		
		public Global()
		{
			InitializeComponent();
		}
		
		protected void Application_Start(Object sender, EventArgs e)
		{
			ApplicationConfiguration.OnApplicationStart(this.Context.Server.MapPath(this.Context.Request.ApplicationPath));

			// The URL is built from the machine's DNS host name with plain http, not from the host
			// of the incoming request.
			SELSARO.HBBB.SystemFramework.Application.ApplicationPath = "http://" + Dns.GetHostName() + this.Context.Request.ApplicationPath;

			SELSARO.HBBB.SystemFramework.Application.FullPath = this.Context.Server.MapPath(this.Context.Request.ApplicationPath);

			//取得FirmAuth.xml中的状态
			GetFirmAuthString();
	        
	        //获取用户自定义Exception字符串
			GetUserDefinedException();
			
			//获取用户自定义String XML字符串
			GetUserDefinedString();
		}
		
		protected void Session_Start(Object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			// Runs before any page handler, so every response declares utf-8.
			Response.Charset = "utf-8";
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_Error(Object sender, EventArgs e)
		{
		}

		protected void Session_End(Object sender, EventArgs e)
		{

		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}

		private void InitializeComponent()
		{
		}
			
		#endregion

		/// <summary>
		/// 初始化自定义异常信息文件
		/// </summary>
		private void GetUserDefinedException()
		{
			// The path is resolved through MapPath from the application path; Load throws if the
			// file is missing, and that exception skips the startup steps still to come, so a
			// missing FirmAuth.xml also leaves the exception and resource texts unloaded.
			string fileName  = Server.MapPath( "/" + Context.Request.ApplicationPath + "/hbbb/component/ExceptionFile.xml" );

			if( ! CommonException.IsExceptionFileContext() )
			{
				XmlDocument doc=new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(fileName);
				XmlElement root = doc.DocumentElement;
				// Only the outer XML text of the root element is kept; the parsed document is
				// discarded.
				CommonException.ExceptionFileContext = root.OuterXml;
			}
		}

		/// <summary>
		/// 自定义资源文件
		/// </summary>
		private void GetUserDefinedString()
		{
			string fileName  = Server.MapPath( "/" + Context.Request.ApplicationPath + "/hbbb/component/ResourceFile.xml" );

			if( ! ResourceFunction.IsResourceFileContext() )
			{
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileName);
				XmlElement root = doc.DocumentElement;
				ResourceFunction.ResourceFileContext = root.OuterXml;
			}
		}

		/// <summary>
		/// 自定义FirmAuth.xml中状态
		/// </summary>
		private void GetFirmAuthString()
		{
			string fileName  = Server.MapPath( "/" + Context.Request.ApplicationPath + "/hbbb/component/FirmAuth.xml" );

			if( ! FirmAuth.IsFirmAuthFileContext() )
			{
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileName);
				XmlElement root = doc.DocumentElement;
				FirmAuth.FirmAuthFileContext = root.OuterXml;
			}
		}
	}
}
