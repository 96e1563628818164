/*
 * Holds the user resource file text in one static field shared by every request.
 * IsResourceFileContext is true only when that field is set to a non-empty string.
 */
namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 用户自定义资源（hbbb/component/ResourceFile.xml）。
	/// </summary>
	public class ResourceFunction
	{
		private static string strResourceFileContext;

		private ResourceFunction()
		{
		}

		public static string ResourceFileContext
		{
			get { return strResourceFileContext; }
			set { strResourceFileContext = value; }
		}

		public static bool IsResourceFileContext()
		{
			return strResourceFileContext != null && strResourceFileContext != "";
		}
	}
}
