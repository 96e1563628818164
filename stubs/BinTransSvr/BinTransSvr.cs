// Stand-in for the binary-transfer COM component BinTransSvr: UploadBinaryFile stores a copy of a
// file in the application's Tmp/BinTrans folder (the system's temporary folder outside a web
// application) and returns the identifier it is kept under; DownloadBinaryFile writes Base64 data to
// a file; CompressString / UncompressString compress a string (its UTF-8 bytes, raw deflate) and undo
// it from Base64. Paths may be written the Windows way (backslashes). Only the members the code calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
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

		/// <summary>Writes the Base64 data as the file fileName (its folder is made when missing).</summary>
		public void DownloadBinaryFile(string fileName, string base64Data)
		{
			string path = fileName.Replace('\\', Path.DirectorySeparatorChar);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, Convert.FromBase64String(base64Data));
		}

		/// <summary>Compresses the string; length is set to the length of its uncompressed bytes, which the receiver needs to undo it.</summary>
		public object CompressString(string data, ref int length)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			length = bytes.Length;
			MemoryStream result = new MemoryStream();
			using (DeflateStream zip = new DeflateStream(result, CompressionMode.Compress))
			{
				zip.Write(bytes, 0, bytes.Length);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Undoes CompressString on its Base64 text; maxLength is the size of the buffer for the result (bytes).
		/// Data that cannot be undone or does not fit the buffer gives an empty string.
		/// </summary>
		public string UncompressString(string base64Data, int maxLength)
		{
			try
			{
				MemoryStream result = new MemoryStream();
				using (DeflateStream zip = new DeflateStream(new MemoryStream(Convert.FromBase64String(base64Data)), CompressionMode.Decompress))
				{
					zip.CopyTo(result);
				}
				return result.Length > maxLength ? "" : Encoding.UTF8.GetString(result.ToArray());
			}
			catch (Exception)
			{
				return "";
			}
		}
	}

	public class clsBinTransSvrClass : clsBinTransSvr
	{
	}
}
