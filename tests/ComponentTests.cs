using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using SELSARO.HBBB.Common.Util;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>GRID-3 and GRID-4: the period control and the selection user controls, through their test host pages in WebApplicationTest/;
	/// the grids' icon links: the images and pages the code names answer in the letter case it names them.</summary>
	[Collection("site")]
	public class ComponentTests
	{
		private readonly SiteFixture site;

		public ComponentTests(SiteFixture site)
		{
			this.site = site;
		}

		[Fact]
		public void ThePeriodControlReturnsThePostedPeriodAndRefusesABadYear()
		{
			Browser browser = new Browser(site);
			browser.Get("WebApplicationTest/WebUserControlTest.aspx");
			string page = browser.Post("WebApplicationTest/WebUserControlTest.aspx", "myPeriod1$txtYear", "2011", "myPeriod1$drpMonth", "10", "Button1", "OK");
			Assert.Contains("value=\"正确的期间值为：2011-10-01\"", page);
			page = browser.Post("WebApplicationTest/WebUserControlTest.aspx", "myPeriod1$txtYear", "20105", "myPeriod1$drpMonth", "10", "Button1", "OK");
			Assert.Contains("value=\"请输入1900年到2050年之间的会计期间！\"", page);
		}

		[Fact]
		public void TheSelectionControlsPageReadsThePostedChoice()
		{
			Browser browser = new Browser(site);
			string page = browser.Get("WebApplicationTest/SelectControlTest.aspx");
			Assert.Contains("<option value=\"02\">银行存款</option>", page);
			Assert.Contains("data-id=\"102\"", page);
			page = browser.Post("WebApplicationTest/SelectControlTest.aspx", "myList1$TT1", "01,03", "myTree1$txt", "102,示例子公司二,001,示例集团", "Button1", "确定");
			Assert.Contains("value=\"ListSelect：01,03；TreeListSelect：102,001\"", page);
			// The tree's chosen list is rebuilt from the posted field alone: a second post lists each firm once.
			page = browser.Post("WebApplicationTest/SelectControlTest.aspx", "myList1$TT1", "01,03", "myTree1$txt", "102,示例子公司二,001,示例集团", "Button1", "确定");
			Assert.Single(Regex.Matches(page, "<option value=\"102\">"));
		}

		/// <summary>Every image the code and markup name (the firm sort icons built from the node kind too), and every page they
		/// link in a letter case no file has, is requested; those that do not answer are listed.</summary>
		[Fact]
		public void EveryImageAndPageTheCodeNamesAnswers()
		{
			string src = Path.Combine(site.Root, "src");
			List<string> files = Directory.GetFiles(src, "*", SearchOption.AllDirectories).Select(f => f.Substring(src.Length)).ToList();
			List<string> paths = new List<string>();
			foreach (string kind in new string[] { "R", "S", "E" })
			{
				paths.Add(CommonFunction.GetImagePath(kind, false).Replace("../", ""));
				paths.Add(CommonFunction.GetImagePath(kind, true).Replace("../", ""));
			}
			foreach (string file in files.Where(f => Regex.IsMatch(f, @"\.(cs|aspx|ascx|js|htm)$")))
			{
				string text = File.ReadAllText(src + file);
				paths.AddRange(Regex.Matches(text, @"[Ii]mage/hbbb/[\w/]+\.gif").Cast<Match>().Select(m => m.Value));
				foreach (Match m in Regex.Matches(text, @"[\w./]+\.(aspx|htm)\b"))
				{
					string link = "/" + m.Value.Replace("../", "").TrimStart('.', '/');
					string target = files.FirstOrDefault(f => f.EndsWith(link, System.StringComparison.OrdinalIgnoreCase));
					if (target != null && !files.Any(f => f.EndsWith(link)))
					{
						paths.Add("HBBB" + target.Substring(0, target.Length - link.Length) + link);
					}
				}
			}
			Browser browser = new Browser(site);
			string root = site.BaseUrl.Replace("HBBB/", "");
			Assert.Empty(paths.Distinct().Where(p => browser.Client.GetAsync(root + p).Result.StatusCode != HttpStatusCode.OK));
		}

		/// <summary>The sample list's modify link names the folder aspx/sample (the pages stand in aspx/Sample). Mono finds a
		/// path in another letter case only once the folder was requested in its own: this class runs before SampleTests, so the
		/// link is the site's first request into the folder.</summary>
		[Fact]
		public void TheSampleListsLowerCaseModifyLinkAnswersAtTheFirstRequest()
		{
			Browser.Sql("delete from HB_SampleAttrib where FirmCode='G01'; insert ignore into HB_Firm (FirmCode, FirmName) values ('G01', 'Firm G01');"
				+ " insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, SampleGuid, SampleAttribStamp) values ('G01', '月报', 'M', now(), uuid(), '1')");
			string id = Browser.Sql("select SampleAttribID from HB_SampleAttrib where FirmCode='G01'");
			Browser browser = new Browser(site);
			browser.SignInOn("G01");
			Assert.Contains("value=\"月报\"", browser.Get("aspx/sample/ModifySampleAttrib.aspx?SampleAttribID=" + id));
			Assert.Contains("href=\"../sample/ModifySampleAttrib.aspx?SampleAttribID=" + id + "&amp;", browser.Get("aspx/Sample/SampleAttribList.aspx"));
		}
	}
}
