// Stand-in for the binary-transfer COM component BinTransSvr: UploadBinaryFile stores a copy of a
// file in the application's Tmp/BinTrans folder (the system's temporary folder outside a web
// application) and returns the identifier it is kept under. Only the members the code calls.
using System;
using System.IO;
using System.Web;

namespace BinTransSvr
{
	public class clsBinTransSvr
	{
		internal static string StoreFolder()
		{
			string root = HttpRuntime.AppDomainAppPath != null ? Path.Combine(HttpRuntime.AppDomainAppPath, "Tmp") : Path.GetTempPath();
			string folder = Path.Combine(root, "BinTrans");
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>Stores the file; returns its identifier (a GUID).</summary>
		public string UploadBinaryFile(string fileName)
		{
			string id = Guid.NewGuid().ToString();
			File.Copy(fileName, Path.Combine(StoreFolder(), id));
			return id;
		}
	}

	public class clsBinTransSvrClass : clsBinTransSvr
	{
	}
}
