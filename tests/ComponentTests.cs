using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>GRID-3 and GRID-4: the period control and the selection user controls, through their test host pages in WebApplicationTest/.</summary>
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
	}
}
