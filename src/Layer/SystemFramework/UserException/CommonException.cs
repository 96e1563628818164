/*
 * Exceptions carry an error number whose texts come from the XML held in the static
 * ExceptionFileContext; when that is unset or has no matching entry, the texts stay empty and
 * Message falls back to the base message. GetException digs such an exception out of wrapped page
 * errors, and XmlError turns the fields into one element for the error page.
 */
using System;
using System.Xml;

namespace SELSARO.HBBB.SystemFramework.UserException
{
	/// <summary>
	/// 用户异常：错误号的标题、原因、解决办法和联系人取自 hbbb/component/ExceptionFile.xml，
	/// 其中每个错误是 &lt;Exception Number=".." Title=".." Cause=".." Resolve=".." Person=".."/&gt;。
	/// </summary>
	public class CommonException : Exception
	{
		private static string strExceptionFileContext;

		/// <summary>
		/// Stays -1 only when the parameterless constructor is used.
		/// </summary>
		private long lngNumber = -1;
		private string strTitle = "";
		private string strCause = "";
		private string strResolve = "";
		private string strPerson = "";

		public CommonException()
		{
		}

		public CommonException(long number)
		{
			FindErrorByNumber(number);
		}

		public static string ExceptionFileContext
		{
			get { return strExceptionFileContext; }
			set { strExceptionFileContext = value; }
		}

		public static bool IsExceptionFileContext()
		{
			return strExceptionFileContext != null && strExceptionFileContext != "";
		}

		/// <summary>在异常文件中查找错误号，取出其文字</summary>
		public void FindErrorByNumber(long number)
		{
			// The number is kept even when no text can be found for it.
			lngNumber = number;
			if (!IsExceptionFileContext())
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml(strExceptionFileContext);
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement error = node as XmlElement;
				// Compared as text, so an entry must use plain decimal such as "7001"; "07001"
				// would not match.
				if (error != null && error.GetAttribute("Number") == number.ToString())
				{
					strTitle = error.GetAttribute("Title");
					strCause = error.GetAttribute("Cause");
					strResolve = error.GetAttribute("Resolve");
					strPerson = error.GetAttribute("Person");
					return;
				}
			}
		}

		public long ErrorNumber
		{
			get { return lngNumber; }
		}

		public string ErrorTitle
		{
			get { return strTitle; }
			set { strTitle = value; }
		}

		public string ErrorCause
		{
			get { return strCause; }
			set { strCause = value; }
		}

		public string ErrorResolve
		{
			get { return strResolve; }
			set { strResolve = value; }
		}

		public override string Message
		{
			// With no cause found, the standard message of Exception is returned.
			get { return strCause != "" ? strTitle + " " + strCause : base.Message; }
		}

		/// <summary>错误页读取的 XML：根元素带 Number、Title、Cause、Resolve、Person 属性</summary>
		public string XmlError
		{
			get
			{
				XmlDocument document = new XmlDocument();
				// The element is never attached to the document; OuterXml still yields it, with
				// attribute values escaped.
				XmlElement root = document.CreateElement("Error");
				root.SetAttribute("Number", lngNumber.ToString());
				root.SetAttribute("Title", strTitle);
				root.SetAttribute("Cause", strCause);
				root.SetAttribute("Resolve", strResolve);
				root.SetAttribute("Person", strPerson);
				return root.OuterXml;
			}
		}

		/// <summary>
		/// 页面异常常被包装（HttpUnhandledException 等）：返回其中的 CommonException，没有则返回原异常。
		/// 派生的异常（如 ConsolidateAttribNotDefined）交出其错误号的 CommonException：PageBase.OnError 按类型名认 CommonException。
		/// </summary>
		public static object GetException(Exception ex)
		{
			for (Exception inner = ex; inner != null; inner = inner.InnerException)
			{
				if (inner is CommonException)
				{
					// The chain is walked from the outermost exception and the first
					// CommonException wins; e.g. a ConsolidateAttribNotDefined becomes a plain
					// CommonException(7001) with the same looked-up texts.
					return inner.GetType() == typeof(CommonException) ? inner : new CommonException(((CommonException)inner).ErrorNumber);
				}
			}
			return ex;
		}
	}
}
