/*
 * Checks the index searches and the consolidation-sort searches through the running site, on data
 * seeded once into static fields shared by all facts. Each search opens the page as the guide
 * links it, writes assistant items into the page's hidden data the way the page's pickers would,
 * posts, and reads the result XML from the report page. Expected figures come from the seeded
 * reports, each an income in C5 and a profit in C7: March Q901 100/40, Q902 200/50, Q903 300/60;
 * April Q901 120/50 and Q902 210/60. Stored consolidation results per sort supply the rest.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>
	/// SEA-1 to SEA-6 through the running site: the index searches by firm, by indicator and by period, the consolidation-sort
	/// searches and the indicator picker, on a monthly sample of Q900 reported by Q901-Q903 for March and April (Q903 not in April).
	/// </summary>
	[Collection("site")]
	public class SearchTests
	{
		/// <summary>
		/// Form-encoded value of the index tree field, holding the two seeded indexes under the
		/// display names x and y, which return as Name attributes in the result XML.
		/// </summary>
		private const string Indexes = "%E6%94%B6%E5%85%A5%26B%26%E8%90%A5%E4%B8%9A%E6%94%B6%E5%85%A5%26Y=x&%E5%88%A9%E6%B6%A6%2F%E6%94%B6%E5%85%A5%26C%26%E5%88%A9%E6%B6%A6%E7%8E%87%26N=y";
		private readonly SiteFixture site;
		/// <summary>
		/// The sample ID, the 北方 node, the tree's root node, and the two consolidation sort IDs
		/// joined by commas.
		/// </summary>
		private static string sample, north, root, sorts;

		public SearchTests(SiteFixture site)
		{
			this.site = site;
			// A new instance is created for each fact; the lock and the null check seed the data
			// only once per run.
			lock (typeof(SearchTests))
			{
				if (sample == null)
				{
					Seed();
				}
			}
		}

		/// <summary>Aliases 收入 C5, 成本 C6, 利润 C7; indexes 营业收入 (收入) and 利润率 (利润/收入); a tree 北方 (Q901, Q902) and Q903; two consolidation sorts.</summary>
		private static void Seed()
		{
			// The old SEA sample is deleted first, while firm rows from earlier runs stay through
			// insert ignore.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('Q900','Q集团'),('Q901','一厂'),('Q902','二厂'),('Q903','三厂');"
				+ "delete from HB_SampleAttrib where SName='SEA'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) values ('Q900','SEA','M',now(),'T',uuid(),'1')");
			sample = Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='SEA'");
			string s = sample;
			// The aliases, the basic and composite index (利润率 is C7/C5), the operation that gives
			// the sample to Q901-Q903, and the tree root.
			Browser.Sql("insert into HB_SampleAlias (SampleAttribID, SName, CellCoor) values (" + s + ",'收入','C5'),(" + s + ",'成本','C6'),(" + s + ",'利润','C7');"
				+ "insert into HB_BasicIndex (SampleID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias) values (" + s + ",'营业收入','C5','收入');"
				+ "insert into HB_ComplexIndex (SampleID, ComplexIndexName, ComplexIndexCellCoor, ComplexIndexAlias, IsTotal) values (" + s + ",'利润率','C7/C5','利润/收入','N');"
				+ "insert into HB_SampleOperate (SampleID, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (" + s + ",'Q900','Q900',now(),'1');"
				+ "insert into HB_SampleOperateFirm select SampleOperateID, f from HB_SampleOperate, (select 'Q901' f union select 'Q902' union select 'Q903') x where SampleID=" + s + ";"
				+ "insert into HB_FirmSort (NodeCode, NodeName, NodeProperty) values ('Q','Q树','R')");
			root = Browser.Sql("select max(NodeID) from HB_FirmSort where NodeName='Q树'");
			// The root points RootID at itself before children are added under it.
			Browser.Sql("update HB_FirmSort set RootID=NodeID where NodeID=" + root + "; insert into HB_FirmSort (NodeCode, NodeName, FatherID, RootID, NodeProperty) values ('QN','北方'," + root + "," + root + ",'S')");
			north = Browser.Sql("select max(NodeID) from HB_FirmSort where NodeName='北方'");
			// Q901 and Q902 hang under 北方; Q903 hangs directly under the root.
			Browser.Sql("insert into HB_FirmSort (NodeCode, NodeName, FatherID, RootID, NodeProperty) values ('Q901','一厂'," + north + "," + root + ",'E'),('Q902','二厂'," + north + "," + root + ",'E'),('Q903','三厂'," + root + "," + root + ",'E')");
			Report("Q901", "2024-03-01", 100, 40);
			Report("Q902", "2024-03-01", 200, 50);
			Report("Q903", "2024-03-01", 300, 60);
			Report("Q901", "2024-04-01", 120, 50);
			Report("Q902", "2024-04-01", 210, 60);
			Browser.Sql("insert into HB_ConsolidateSort (FirmCode, SampleID, SortName, SortStamp) values ('Q900'," + s + ",'北方合并','1'),('Q900'," + s + ",'全部合并','1')");
			// Sorted by ID, so id[0] is 北方合并 and id[1] is 全部合并.
			sorts = Browser.Sql("select group_concat(ID order by ID) from HB_ConsolidateSort where SampleID=" + s);
			string[] id = sorts.Split(',');
			// Consolidation results: 北方合并 is Q901 + Q902 less a 10 elimination in March, 全部合并 all three.
			Result(id[0], "2024-03-01", 290, 90);
			// April for 北方合并: 120 + 210 = 330, with a profit of 50 + 60 = 110.
			Result(id[0], "2024-04-01", 330, 110);
			// 全部合并 in March: 600 income and 150 profit, a ratio of 0.25.
			Result(id[1], "2024-03-01", 600, 150);
		}

		private static void Result(string sortID, string period, int income, int profit)
		{
			// Instance 0 and version "C" plus the sort ID, the form the consolidation searches
			// read.
			Browser.Sql("insert into HB_ConsolidateResult (SortID, InstanceID, SampleID, Period, Version, ReportData) values (" + sortID + ", 0, " + sample + ", '" + period + "', 'C" + sortID + "', '<NewDataSet>"
				+ "<CellData><CellCoor>C5</CellCoor><Value>" + income + "</Value></CellData><CellData><CellCoor>C7</CellCoor><Value>" + profit + "</Value></CellData></NewDataSet>')");
		}

		/// <summary>
		/// A submitted report for one firm and month, with income in C5 and profit in C7.
		/// </summary>
		private static void Report(string firm, string period, int income, int profit)
		{
			Browser.Sql("insert into HB_Report (SampleID, ReportFirmCode, Period, State, STimeStamp, SampleData) values (" + sample + ",'" + firm + "','" + period + "','3','1','<NewDataSet>"
				+ "<CellData><CellCoor>C5</CellCoor><Value>" + income + "</Value></CellData><CellData><CellCoor>C7</CellCoor><Value>" + profit + "</Value></CellData></NewDataSet>')");
		}

		private Browser Owner()
		{
			Browser browser = new Browser(site);
			browser.SignInOn("Q900");
			return browser;
		}

		/// <summary>Opens a search page as the guide links it, posts the search and returns the result page's XML (or its error text).</summary>
		private static string Search(Browser owner, string page, string assistant, params string[] fields)
		{
			string url = "aspx/IndexSearches/" + page + ".aspx?SampleID=" + sample + "&SampleName=SEA&SearchesTable=T&SampleType=M&SearchesType=Normal";
			owner.Get(url);
			// Puts the items inside the page's encoded data, before its closing tag, so the post
			// carries them as a picker would have.
			owner.Html = owner.Html.Replace("&lt;/Data>", WebUtility.HtmlEncode(assistant) + "&lt;/Data>");
			// A search answers with a window.open of its report page: ConsolidateSearchesRpt for
			// the consolidation pages, IndexSearchesRpt for the others.
			Assert.Contains("window.open(\"" + (page.StartsWith("Consolidate") ? "Consolidate" : "Index") + "SearchesRpt.aspx?\"", owner.Post(url, fields));
			string result = owner.Get("aspx/IndexSearches/" + (page.StartsWith("Consolidate") ? "Consolidate" : "Index") + "SearchesRpt.aspx");
			Match xml = Regex.Match(result, "id=\"txtResultXmlData\"[^>]*value=\"([^\"]*)\"");
			// Without a result field, the page's text is returned with tags and runs of whitespace
			// turned into spaces, so an error message can be matched.
			return xml.Success ? WebUtility.HtmlDecode(xml.Groups[1].Value) : Regex.Replace(result, "<[^>]+>|\\s+", " ");
		}

		private static string Item(string section, string key, string value)
		{
			return "<Item Kind=\"Assistant\" Section=\"" + section + "\" Key=\"" + key + "\">" + value + "</Item>";
		}

		/// <summary>
		/// Q901 over March to April: income 100 then 120, and a ratio of 40 / 100 = 0.4 for March.
		/// </summary>
		[Fact]
		public void ByFirmShowsAFirmOrASortOverPeriods()
		{
			Browser owner = Owner();
			Assert.Matches("<option selected=\"selected\" value=\"" + sample + "\">SEA", owner.Get("aspx/IndexSearches/IndexSearchesGuid.aspx?AnalyType=Normal"));
			string firm = Search(owner, "IndexSearchesByFirmTimeIndex", Item("FirmRefValue", "Attribute", "Firm") + Item("FirmRefValue", "Code", "Q901") + Item("FirmRefValue", "Name", "一厂"),
				"TreeLSIndex", Indexes, "periodCtrlStart$txtYear", "2024", "periodCtrlStart$drpMonth", "03", "periodCtrlEnd$txtYear", "2024", "periodCtrlEnd$drpMonth", "04", "btnSearches", "查询");
			Assert.Contains("<Data Alias=\"收入\" Name=\"x\"><Item Name=\"2024-03-01\" Value=\"100\" /><Item Name=\"2024-04-01\" Value=\"120\" /></Data>", firm);
			Assert.Contains("<Item Name=\"2024-03-01\" Value=\"0.4\" />", firm);

			// A sort spreads to its firms: 北方 is Q901 + Q902, its ratio that of the sums; a range given backwards runs newest first.
			string sort = Search(owner, "IndexSearchesByFirmIndexTime", Item("FirmRefValue", "Attribute", "Sort") + Item("FirmRefValue", "ID", north) + Item("FirmRefValue", "Name", "北方"),
				"TreeLSIndex", Indexes, "periodCtrlStart$txtYear", "2024", "periodCtrlStart$drpMonth", "04", "periodCtrlEnd$txtYear", "2024", "periodCtrlEnd$drpMonth", "03", "btnSearches", "查询");
			Assert.Contains("<TimeData><Time TimeValue=\"2024-04-01\" TimeName=\"2024年04月\" /><Time TimeValue=\"2024-03-01\"", sort);
			Assert.Contains("<Item Name=\"2024-03-01\" Value=\"300\" /><Item Name=\"2024-04-01\" Value=\"330\" />", sort);
			Assert.Contains("<Item Name=\"2024-03-01\" Value=\"0.3\" />", sort);
		}

		/// <summary>
		/// The ratio per firm in March: Q903 gives 60 / 300 = 0.2 and Q902 gives 50 / 200 = 0.25.
		/// </summary>
		[Fact]
		public void ByIndexShowsOneIndicatorOfFirmsOrSorts()
		{
			Browser owner = Owner();
			string index = Item("IndexRefValue", "IndexAlias", "利润/收入") + Item("IndexRefValue", "Type", "C") + Item("IndexRefValue", "IsTotal", "N") + Item("IndexRefValue", "Name", "利润率");
			string firms = Search(owner, "IndexSearchesByIndexFirmTime", index, "rbtFirmSpreadType", "Firm", "TreeLSFirm", "Q901=a&Q902=b&Q903=c",
				"periodCtrlStart$txtYear", "2024", "periodCtrlStart$drpMonth", "03", "periodCtrlEnd$txtYear", "2024", "periodCtrlEnd$drpMonth", "04", "btnSearches", "查询");
			// Q903 did not report April: it has no item for it.
			Assert.Contains("<Data Code=\"Q903\" Name=\"c\"><Item Name=\"2024-03-01\" Value=\"0.2\" /></Data>", firms);
			Assert.Contains("<Data Code=\"Q902\" Name=\"b\"><Item Name=\"2024-03-01\" Value=\"0.25\" />", firms);

			string tree = Search(owner, "IndexSearchesByIndexTimeFirm", index, "rbtFirmSpreadType", "FirmSort", "TreeLSFirmSort", root + "=Q树",
				"periodCtrlStart$txtYear", "2024", "periodCtrlStart$drpMonth", "03", "periodCtrlEnd$txtYear", "2024", "periodCtrlEnd$drpMonth", "03", "btnSearches", "查询");
			// The root spans all three firms: 150 / 600 = 0.25 for March.
			Assert.Contains("<Data Code=\"" + root + "\" Name=\"Q树\"><Item Name=\"2024-03-01\" Value=\"0.25\" /></Data>", tree);
		}

		[Fact]
		public void ByPeriodShowsFirmsAtOnePeriodOrAsksForAnIndicator()
		{
			Browser owner = Owner();
			string april = Search(owner, "IndexSearchesByTimeFirmIndex", "", "rbtFirmSpreadType", "Firm", "TreeLSFirm", "Q901=a&Q903=c", "TreeLSIndex", Indexes,
				"periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "04", "btnSearches", "查询");
			// April at one period: Q901 shows its income 120, while Q903, which has no April
			// report, gets no data entry.
			Assert.Contains("<SampleData><Data Code=\"Q901\" Name=\"a\"><Item Name=\"收入\" Value=\"120\" />", april);
			Assert.DoesNotContain("Code=\"Q903\" Name", april);
			Assert.Contains("aspNetDisabled", owner.Html);

			// This page's post carries no index selection, so the report page shows the message
			// asking for one.
			string none = Search(owner, "IndexSearchesByTimeIndexFirm", "", "rbtFirmSpreadType", "Firm", "TreeLSFirm", "Q901=a", "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "04", "btnSearches", "查询");
			Assert.Contains("没有选择指标", none);
		}

		[Fact]
		public void ConsolidationSortsShowTheirConsolidatedData()
		{
			Browser owner = Owner();
			string[] id = sorts.Split(',');
			// Searching from January to June returns only the months with stored results of 北方合并:
			// 290 in March and 330 in April.
			string time = Search(owner, "ConsolidateSearchesBySameSortXIndexYTime", "", "drpSort", id[0], "TreeLSIndex", Indexes,
				"periodCtrlStart$txtYear", "2024", "periodCtrlStart$drpMonth", "01", "periodCtrlEnd$txtYear", "2024", "periodCtrlEnd$drpMonth", "06", "btnSearches", "查询");
			Assert.Contains("<Data Period=\"2024-03-01\" Name=\"2024年03月\"><Item Name=\"收入\" Value=\"290\" />", time);
			Assert.Contains("<Data Period=\"2024-04-01\" Name=\"2024年04月\"><Item Name=\"收入\" Value=\"330\" />", time);

			string span = Search(owner, "ConsolidateSearchesBySpanSortXSortYIndex", "", "LSelectSort", id[0] + "=a&" + id[1] + "=b", "TreeLSIndex", Indexes,
				"periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "btnSearches", "查询");
			// Across both sorts in March, 全部合并 shows 600 and a ratio of 150 / 600 = 0.25, keyed by
			// its sort ID as the version.
			Assert.Contains("<Data Version=\"" + id[1] + "\" Sort=\"b\"><Item Name=\"收入\" Value=\"600\" /><Item Name=\"利润/收入\" Value=\"0.25\" /></Data>", span);
			Assert.Contains("aspNetDisabled", owner.Html);
		}

		[Fact]
		public void IndexPickerListsBasicAndCompositeIndexes()
		{
			string page = Owner().Get("aspx/Ref/IndexRef.aspx?SampleID=" + sample);
			// Each node carries alias, type, name and total flag joined by &, encoded in the
			// attribute as &amp;.
			Assert.Contains("data-nodedata=\"收入&amp;B&amp;营业收入&amp;Y\"", page);
			Assert.Contains("data-nodedata=\"利润/收入&amp;C&amp;利润率&amp;N\"", page);
			Assert.Contains("function tv_ondbclick", page);
		}
	}
}
