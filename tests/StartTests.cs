/*
 * Tests the sign-in paths of the running site that the "site" collection shares. Each test makes
 * its own Browser, so it gets its own cookie jar and its own session. A test starts that session
 * either through the login page or by passing the SignOn XML as the data query value, then checks
 * the returned HTML. Where a page writes to the database, the test checks the row with
 * Browser.Sql.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>START-1 to START-6 through the running site.</summary>
	[Collection("site")]
	public class StartTests
	{
		private readonly SiteFixture site;

		public StartTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>
		/// Its Initial Catalog is the tests' account, so the session works in the same database
		/// that Browser.Sql reads.
		/// </summary>
		private static readonly string SignOn = "<Root><UserCode>u1</UserCode><UserName>张三</UserName><IsAdmin>true</IsAdmin>"
			+ "<AccConnStr>Provider=SQLOLEDB;Data Source=localhost;User ID=sa;Password=HBBBSA;Initial Catalog=" + SiteFixture.Account + "</AccConnStr></Root>";

		[Fact]
		public void SignInShowsTheFrameAndTheMenuFromHB_FuncInfo()
		{
			Browser browser = new Browser(site);
			browser.SignIn();
			Assert.Contains("<frame name=\"functree\" src=\"../FuncTree.aspx\"", browser.Html);
			string tree = browser.Get("FuncTree.aspx");
			Assert.Contains("<a href=\"aspx/OperateFirmSelect/OperateFirmSelect.aspx\" target=\"desktop\">操作账套选择</a>", tree);
			Assert.Contains("退出", browser.Get("banner.aspx"));
		}

		[Fact]
		public void PortalSignOnFillsTheSession()
		{
			Browser browser = new Browser(site);
			string page = browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx?data=" + Uri.EscapeDataString(SignOn));
			// u1 has no firm of its own: IsAdmin "true" became "-1", so every firm is listed.
			Assert.Contains("value=\"001\"", page);
			Assert.Contains("value=\"002\"", page);
		}

		[Fact]
		public void ABrokenSignOnShowsError122()
		{
			Browser browser = new Browser(site);
			string page = browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx?data=" + Uri.EscapeDataString("<Root><AccConnStr>Data Source=x</AccConnStr></Root>"));
			Assert.Contains("<span id=\"LabID\">122</span>", page);
		}

		[Fact]
		public void APageWithoutSessionShowsTheTimeOutError()
		{
			Browser browser = new Browser(site);
			// A new Browser sends no cookie, so no session exists and the page must answer with
			// error 124.
			string page = browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx");
			Assert.Contains("<span id=\"LabID\">124</span>", page);
			Assert.Contains("会话已超时或尚未登录。", page);
		}

		[Fact]
		public void LogOutClearsTheSession()
		{
			Browser browser = new Browser(site);
			browser.SignIn();
			Assert.Contains("RadioFirmList", browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx"));
			// The same cookie is sent again, so the following request sees the session this page
			// cleared.
			browser.Get("ClearSession.aspx");
			Assert.Contains("<span id=\"LabID\">124</span>", browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx"));
		}

		[Fact]
		public void ChoosingAFirmMakesItTheUsersDefault()
		{
			Browser browser = new Browser(site);
			// Uses u2, so the default-firm row checked below belongs to this test alone.
			browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx?data=" + Uri.EscapeDataString(SignOn.Replace("u1", "u2")));
			Assert.Contains("请选择一个账套。", browser.Post("aspx/OperateFirmSelect/OperateFirmSelect.aspx", "BtnSave", "保存"));
			// Post reads the view state from the prompt page the previous post returned, so this
			// is a valid postback.
			Assert.Contains("操作账套已保存。", browser.Post("aspx/OperateFirmSelect/OperateFirmSelect.aspx", "RadioFirmList", "002", "BtnSave", "保存"));
			// Sql trims its output, so the bare value compares exactly.
			Assert.Equal("002", Browser.Sql("select FirmCode from HB_UserFirm where UserCode='u2' and IsDefault='1'"));
			// A later request keeps the chosen firm: an analysis firm, with no operating database.
			Assert.Contains("示例分析账套", browser.Get("WebError.aspx"));
		}
	}
}
