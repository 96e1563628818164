using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>Starts the site with the README's scripts on a free port, and stops it.</summary>
	public class SiteFixture : IDisposable
	{
		public readonly string Root;
		public readonly string BaseUrl;
		/// <summary>The tests' own account database, beside the one a user works in (HBBB_TEST_ACCOUNT sets another).</summary>
		public static readonly string Account = Environment.GetEnvironmentVariable("HBBB_TEST_ACCOUNT") ?? "HBBB_TEST";
		private readonly Dictionary<string, string> env = new Dictionary<string, string>();

		public SiteFixture()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "scripts", "start")))
			{
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			}
			Root = dir;
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			env["HBBB_RUN"] = Path.Combine(Root, ".run-test");
			env["HBBB_PORT"] = port.ToString();
			env["HBBB_FCGI_PORT"] = (port + 1).ToString();
			env["HBBB_ACCOUNT"] = Account;
			string output = Script("start");
			Assert.Contains("Login page:", output);
			BaseUrl = "http://127.0.0.1:" + port + "/HBBB/";
		}

		private string Script(string name)
		{
			ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(Root, "scripts", name));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			foreach (KeyValuePair<string, string> pair in env)
			{
				info.EnvironmentVariables[pair.Key] = pair.Value;
			}
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public void Dispose()
		{
			Script("stop");
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<SiteFixture>
	{
	}

	/// <summary>One browser: a cookie jar, redirects followed, postbacks with the page's view state.</summary>
	public class Browser
	{
		private readonly HttpClient client;
		private readonly string baseUrl;
		public string Html = "";
		public string Url = "";
		public HttpClient Client { get { return client; } }
		public string BaseUrl { get { return baseUrl; } }

		public Browser(SiteFixture site)
		{
			baseUrl = site.BaseUrl;
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			client = new HttpClient(handler);
		}

		public string Get(string path)
		{
			HttpResponseMessage response = client.GetAsync(baseUrl + path).Result;
			Url = response.RequestMessage.RequestUri.ToString();
			Html = response.Content.ReadAsStringAsync().Result;
			return Html;
		}

		/// <summary>Posts the last page's view state back with the given fields.</summary>
		public string Post(string path, params string[] fields)
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			foreach (string hidden in new string[] { "__VIEWSTATE", "__EVENTVALIDATION", "txtPageBaseHideInput" })
			{
				Match m = Regex.Match(Html, "name=\"" + hidden + "\"[^>]*value=\"([^\"]*)\"");
				if (m.Success)
				{
					form.Add(new KeyValuePair<string, string>(hidden, WebUtility.HtmlDecode(m.Groups[1].Value)));
				}
			}
			for (int i = 0; i < fields.Length; i += 2)
			{
				form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			}
			HttpResponseMessage response = client.PostAsync(path.StartsWith("http") ? path : baseUrl + path, new FormUrlEncodedContent(form)).Result;
			Url = response.RequestMessage.RequestUri.ToString();
			Html = response.Content.ReadAsStringAsync().Result;
			return Html;
		}

		/// <summary>Calls a method of service/&lt;service&gt;.asmx by SOAP in this browser's session, as the pages' script does;
		/// the reply must be no fault. Returns the method's result text, null when the reply has none.</summary>
		public string Soap(string service, string method, params string[] args)
		{
			StringBuilder body = new StringBuilder();
			for (int i = 0; i < args.Length; i += 2)
			{
				body.Append("<" + args[i] + ">" + WebUtility.HtmlEncode(args[i + 1]) + "</" + args[i] + ">");
			}
			StringContent content = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
				+ method + " xmlns=\"http://tempuri.org/\">" + body + "</" + method + "></soap:Body></soap:Envelope>", Encoding.UTF8, "text/xml");
			content.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
			string reply = client.PostAsync(baseUrl + "service/" + service + ".asmx", content).Result.Content.ReadAsStringAsync().Result;
			Assert.DoesNotContain("soap:Fault", reply);
			Match result = Regex.Match(reply, "<" + method + "Result>(.*?)</" + method + "Result>", RegexOptions.Singleline);
			return result.Success ? WebUtility.HtmlDecode(result.Groups[1].Value) : null;
		}

		/// <summary>Signs in through the login page with the values the start script prints.</summary>
		public void SignIn()
		{
			Get("common/Login.aspx");
			Post("common/Login.aspx", "txtDBServer", "localhost", "txtPWD", "HBBBSA", "TxtAcc", SiteFixture.Account, "BtnOK", "OK");
		}

		/// <summary>Signs in and makes the firm the session's operating firm.</summary>
		public void SignInOn(string firmCode)
		{
			SignIn();
			Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx");
			Post("aspx/OperateFirmSelect/OperateFirmSelect.aspx", "RadioFirmList", firmCode, "BtnSave", "OK");
		}

		/// <summary>Runs SQL in the tests' account database and returns what it prints.</summary>
		public static string Sql(string sql)
		{
			ProcessStartInfo info = new ProcessStartInfo("mariadb", "-h127.0.0.1 -usa -pHBBBSA -N -B " + SiteFixture.Account + " -e \"" + sql + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output.Trim();
			}
		}
	}
}
