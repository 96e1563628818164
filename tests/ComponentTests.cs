using Xunit;

namespace HBBB.Tests
{
	/// <summary>GRID-3: the period control, through its test host page WebApplicationTest/WebUserControlTest.aspx.</summary>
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
	}
}
