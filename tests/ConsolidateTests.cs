/*
 * Drives the consolidation pages of the running site with a signed-in Browser and checks the
 * outcome twice: in the returned HTML, and in the tables themselves through Browser.Sql. Each test
 * first builds its own data with Scheme: a fresh applied sample owned by T700, assigned to
 * T700–T704, with one scheme and March reports carrying investment data. It then returns the
 * sample and scheme ids that the page URLs need. CreateInstance, Click and Error turn form posts,
 * image-button clicks and error pages into one-line calls. Scheme must run before CreateInstance,
 * because the create page is addressed by the ids Scheme returns.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.GenerateEliminationItem;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>CON-1 to CON-9 through the running site: items, picker, schemes, instances, range, equity rates, work parameters, first-period data.</summary>
	[Collection("site")]
	public class ConsolidateTests
	{
		/// <summary>
		/// The shared fixture of the "site" collection; every Browser in this class is built from
		/// it, so all tests talk to the same server and database.
		/// </summary>
		private readonly SiteFixture site;

		public ConsolidateTests(SiteFixture site)
		{
			this.site = site;
			// xUnit builds a new instance for every test, so this runs before each one; "insert
			// ignore" keeps the repeated inserts from failing once the five firm rows exist.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T700','Group 7'),('T701','Firm 71'),('T702','Firm 72'),('T703','Firm 73'),('T704','Firm 74')");
		}

		/// <summary>A session of the demo user on firm T700.</summary>
		private Browser On()
		{
			Browser browser = new Browser(site);
			// Every test works as firm T700, the firm that owns the samples Scheme creates.
			browser.SignInOn("T700");
			return browser;
		}

		/// <summary>
		/// A new applied monthly sample of T700 with a scheme, assigned to T700-T704; each firm's March report is submitted (T704's only
		/// filled in) with investments: T700 holds 80% of T701 and 60% of T702, which hold 50% and 30% of T703. Returns "sample,scheme".
		/// </summary>
		private static string Scheme(string name)
		{
			// Deleting any earlier sample of the same name first lets the select below find a
			// single row, so the test can be run again on the same database.
			Browser.Sql("delete from HB_SampleAttrib where SName='" + name + "'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) "
				+ "values ('T700', '" + name + "', 'M', now(), 'T', uuid(), '1')");
			string id = Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='" + name + "'");
			// The three statements run as one batch in order: last_insert_id() in the second
			// refers to the HB_SampleOperate row just added. The firm range is a string
			// comparison, so it covers T700, T701, T702, T703 and T704. The scheme is named S, and
			// other tests look it up by that name.
			Browser.Sql("insert into HB_SampleOperate (SampleID, OperateType, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (" + id + ", 'A', 'T700', 'T700', now(), '1'); "
				+ "insert into HB_SampleOperateFirm select last_insert_id(), FirmCode from HB_Firm where FirmCode between 'T700' and 'T704'; "
				+ "insert into HB_ConsolidateSort (FirmCode, SampleID, SortName, HasReportFirstData, SortStamp) values ('T700', " + id + ", 'S', 0, '1')");
			// Pairs of firm code and IncidentData. T703 and T704 hold nothing, so their investment
			// sheet is empty.
			string[] invest = { "T700", Invest("T701", "0.8", "T702", "0.6"), "T701", Invest("T703", "0.5"), "T702", Invest("T703", "0.3"), "T703", "", "T704", "" };
			for (int i = 0; i < invest.Length; i += 2)
			{
				// Every report is stored with State 3 except T704's, which gets 1. STimeStamp is
				// "s" plus the firm code, and the instance tests later expect these stamps copied
				// into the instance's members.
				Browser.Sql("insert into HB_Report (SampleID, ReportFirmCode, Period, State, STimeStamp, IncidentData) values (" + id + ", '" + invest[i] + "', '2024-03-01', '"
					+ (invest[i] == "T704" ? "1" : "3") + "', 's" + invest[i] + "', '" + invest[i + 1] + "')");
			}
			// At this point the sample has exactly one scheme, so the select returns a single id;
			// the result looks like "41,17".
			return id + "," + Browser.Sql("select ID from HB_ConsolidateSort where SampleID=" + id);
		}

		/// <summary>
		/// The name/value pairs of the period control for March 2024, passed straight into Post as
		/// four of its arguments.
		/// </summary>
		private static readonly string[] March = { "ConsolidateInstanceModule1$periodCtrl$txtYear", "2024", "ConsolidateInstanceModule1$periodCtrl$drpMonth", "03" };

		/// <summary>Saves a March instance from the create page with the members and the parent the picker put into the assistant data.</summary>
		private static string CreateInstance(Browser b, string sample, string sort, string members, string father)
		{
			// Period and ID are left empty, which addresses the page for a new instance rather
			// than an existing one.
			string page = "aspx/ConsolidateSort/CreateConsolidateInstance.aspx?SampleID=" + sample + "&SortID=" + sort + "&Period=&ID=";
			b.Get(page);
			// With a parent given, two Assistant items (the parent's code, and the fixed name
			// Group 7) are spliced in before the HTML-encoded closing Data tag of the fetched
			// page. This is the data the picker would have written. With an empty father, the page
			// stays as fetched and no parent is sent.
			if (father != "")
			{
				b.Html = Regex.Replace(b.Html, "&lt;/Data>", "&lt;Item Kind=&quot;Assistant&quot; Section=&quot;ConsolidateInstance&quot; Key=&quot;FatherFirmCode&quot;>" + father + "&lt;/Item>"
					+ "&lt;Item Kind=&quot;Assistant&quot; Section=&quot;ConsolidateInstance&quot; Key=&quot;FatherFirmName&quot;>Group 7&lt;/Item>&lt;/Data>");
			}
			// The members go in as one "code=name&code=name" string in the firmList field, for
			// example "T700=a&T701=b".
			return b.Post(page, March[0], March[1], March[2], March[3], "ConsolidateInstanceModule1$firmList", members, "ConsolidateInstanceModule1$txtFatherName", father, "btnSave", "保存");
		}

		private static string Click(Browser b, string page, string grid, int row, int button)
		{
			// For grid UC_ConsItemList, row 1 and button 2, the name becomes
			// "UC_ConsItemList$Table$ctl01$ctl02". Posting name.x and name.y is how a browser
			// submits a click on an ASP.NET image button.
			string name = grid + "$Table$ctl" + row.ToString("00") + "$ctl" + button.ToString("00");
			return b.Post(page, name + ".x", "1", name + ".y", "1");
		}

		/// <summary>The error page's text (number, cause) without tags.</summary>
		private static string Error(string html)
		{
			// Removes every tag and every run of whitespace, so an error number split across
			// markup still matches Contains. For example "<b>108</b> 原因" becomes "108原因".
			return Regex.Replace(html, "<[^>]+>|\\s+", "");
		}

		[Fact]
		public void ConsolidationItemsAreCreatedByLevelChangedAndDeleted()
		{
			Browser b = On();
			// Removing T700's items first gives the level checks below a known, empty starting
			// point.
			Browser.Sql("delete from HB_ConsolidateItem where FirmCode='T700'");
			string create = "aspx/ConsolidateItem/CreateConsolidateItem.aspx";
			b.Get(create);
			Assert.Contains("合并科目增加成功。", b.Post(create, "itemCode", "1001", "txtItemName", "货币资金", "drpItemType", "C", "chkInclude", "on", "txtRateName", "资产表", "BtnSave", "保存"));
			// A second item with the code 1001 is refused; the error page carries 108.
			Assert.Contains("108", Error(b.Post(create, "itemCode", "1001", "txtItemName", "现金", "drpItemType", "C", "BtnSave", "保存")));
			b.Get(create);
			Assert.Contains("合并科目增加成功。", b.Post(create, "itemCode", "1001001", "txtItemName", "库存现金", "drpItemType", "R", "BtnSave", "保存"));
			// Codes of the wrong length, codes whose parent code has no item (2002 was never
			// created), and codes with other characters are each refused by the create page.
			Assert.Contains("长度必须是 4、7 或 10 位", b.Post(create, "itemCode", "10010", "txtItemName", "x", "drpItemType", "O", "BtnSave", "保存"));
			Assert.Contains("上级科目不存在", b.Post(create, "itemCode", "2002001", "txtItemName", "x", "drpItemType", "O", "BtnSave", "保存"));
			Assert.Contains("只能是字母或数字", b.Post(create, "itemCode", "10-1", "txtItemName", "x", "drpItemType", "O", "BtnSave", "保存"));
			// Browser.Sql joins columns with tabs and rows with newlines. The second row shows
			// that 1001001 was stored with 1001 as its FatherCode, and with the defaults for the
			// options left unposted.
			Assert.Equal("1001\t\tY\t资产表\t0\n1001001\t1001\tN\t\t0", Browser.Sql("select ConsolidateItemCode, coalesce(FatherCode,''), IsInclude, RateName, Status from HB_ConsolidateItem where FirmCode='T700' order by 1"));

			string list = "aspx/ConsolidateItem/ConsolidateItemList.aspx";
			b.Get(list);
			// Button 2 on row 1 (item 1001) changes its state; after the second click the stored
			// Status is 2.
			Assert.Contains("状态已改变", Click(b, list, "UC_ConsItemList", 1, 2));
			Click(b, list, "UC_ConsItemList", 1, 2);
			Assert.Equal("2", Browser.Sql("select Status from HB_ConsolidateItem where FirmCode='T700' and ConsolidateItemCode='1001'"));
			// Button 0 on row 1 asks to delete 1001, which still has the child 1001001; both rows
			// remain.
			Click(b, list, "UC_ConsItemList", 1, 0);
			Assert.Equal("2", Browser.Sql("select count(*) from HB_ConsolidateItem where FirmCode='T700'"));
			// The type filter posts back through __EVENTTARGET. With C chosen, the R-type child
			// 库存现金 drops out of the list.
			Assert.DoesNotContain("库存现金", b.Post(list, "DropDownList1", "C", "__EVENTTARGET", "DropDownList1"));

			// Button 1 opens the update page for the row's code; the test then posts to whatever
			// URL it landed on.
			Click(b, list, "UC_ConsItemList", 1, 1);
			Assert.EndsWith("UpdateConsolidateItem.aspx?ConsolidateItemCode=1001", b.Url);
			// The stamp is read before the update so the assertion after it can prove that saving
			// replaced it.
			string stamp = Browser.Sql("select Stamp from HB_ConsolidateItem where FirmCode='T700' and ConsolidateItemCode='1001'");
			Assert.Contains("合并科目修改成功。", b.Post(b.Url, "txtItemName", "货币资金合计", "drpItemType", "C", "BtnSave", "保存"));
			// SystemName keeps the name the item was created with, while ConsolidateItemName takes
			// the new one.
			Assert.Equal("货币资金合计\t货币资金", Browser.Sql("select ConsolidateItemName, SystemName from HB_ConsolidateItem where FirmCode='T700' and ConsolidateItemCode='1001'"));
			Assert.NotEqual(stamp, Browser.Sql("select Stamp from HB_ConsolidateItem where FirmCode='T700' and ConsolidateItemCode='1001'"));

			b.Get(list);
			// Row 2 is the child 1001001, which can be deleted; afterwards 1001 is a leaf and
			// shows in the LeafTree reference below.
			Assert.Contains("合并科目删除成功。", Click(b, list, "UC_ConsItemList", 2, 0));
			// The node data is the item name and its rate name joined by an encoded ampersand.
			Assert.Contains("data-id=\"1001\" data-nodedata=\"货币资金合计&amp;资产表\"", b.Get("aspx/Ref/ConsolidateItemRef.aspx?SelectType=LeafTree&Status=A"));
			// A double-click runs the page's last tv_ondbclick: "id&NodeData" of the selected node, in a LeafTree of a leaf only.
			Assert.Matches("ondblclick=\"tv_ondbclick\\(\\)\"[\\s\\S]*function tv_ondbclick\\(\\) \\{[^}]*type = 'LeafTree'[^}]*HbbbRefReturn\\(li.getAttribute\\('data-id'\\) \\+ '&' \\+ li.getAttribute\\('data-nodedata'\\)\\)", b.Html);
			Assert.Contains("没有可以选择的合并科目", b.Get("aspx/Ref/ConsolidateItemRef.aspx"));
		}

		[Fact]
		public void SchemesAreCreatedModifiedAndOnlyUnusedOnesDeleted()
		{
			Browser b = On();
			string sample = Scheme("CON1").Split(',')[0];
			string create = "aspx/ConsolidateSort/CreateConsolidateSort.aspx?SampleID=" + sample;
			// The create page shows the sample's name, read from the sample id in the URL.
			Assert.Contains("value=\"CON1\"", b.Get(create));
			// The button validates on the client, then posts btnSave as the test does (no double quotes inside its onclick).
			string button = "onclick=\"if \\(typeof\\(Page_ClientValidate\\) == 'function' && !Page_ClientValidate\\(\\)\\) return;__doPostBack\\('btnSave',''\\)\"";
			Assert.Matches(button, b.Html);
			// Sending __EVENTTARGET=btnSave with an empty argument is what
			// __doPostBack('btnSave','') submits after client validation.
			Assert.Contains("保存成功。", b.Post(create, "ConsolidateSortModule1$txtSortName", "年度合并", "ConsolidateSortModule1$txtMemo", "m", "__EVENTTARGET", "btnSave", "__EVENTARGUMENT", ""));
			// Saving a second scheme with the same name in the same sample is refused with 1079.
			Assert.Contains("1079", Error(b.Post(create, "ConsolidateSortModule1$txtSortName", "年度合并", "__EVENTTARGET", "btnSave", "__EVENTARGUMENT", "")));
			string id = Browser.Sql("select ID from HB_ConsolidateSort where SortName='年度合并' and SampleID=" + sample);
			string stamp = Browser.Sql("select SortStamp from HB_ConsolidateSort where ID=" + id);

			string modify = "aspx/ConsolidateSort/ModifyConsolidateSort.aspx?SampleID=" + sample + "&ID=" + id;
			Assert.Matches(button, b.Get(modify));
			Assert.Contains("保存成功。", b.Post(modify, "ConsolidateSortModule1$txtMemo", "新说明", "__EVENTTARGET", "btnSave", "__EVENTARGUMENT", ""));
			// Modifying the memo replaces SortStamp, the same way saving an item replaced its
			// Stamp.
			Assert.NotEqual(stamp, Browser.Sql("select SortStamp from HB_ConsolidateSort where ID=" + id));
			// The detail page asked for a scheme id that does not exist returns error 1089.
			Assert.Contains("1089", Error(b.Get("aspx/ConsolidateSort/ConsolidateSortDetail.aspx?SampleID=" + sample + "&ID=999999")));

			// Puts an instance on the scheme named S that Scheme created, so that scheme counts as
			// in use.
			Browser.Sql("insert into HB_ConsolidateInstance (FirmCode, SampleID, SortID, During, FatherFirmCode, InstanceStamp) select 'T700', SampleID, ID, '2023-01-01', 'T700', '1' from HB_ConsolidateSort where SortName='S' and SampleID=" + sample);
			string list = "aspx/ConsolidateSort/ConsolidateSortList.aspx?SampleID=" + sample;
			b.Get(list);
			// The list order is fixed by what remains after the two clicks: row 1 is the used
			// scheme S, whose delete fails, and row 2 is the new one, which is removed.
			Assert.Contains("删除失败", Click(b, list, "TableCtlNoNavi_ConsolidateSort", 1, 1));
			Click(b, list, "TableCtlNoNavi_ConsolidateSort", 2, 1);
			Assert.Equal("S", Browser.Sql("select group_concat(SortName) from HB_ConsolidateSort where SampleID=" + sample));
		}

		[Fact]
		public void AnInstanceNeedsAReportedRangeAndAParentInIt()
		{
			Browser b = On();
			string[] ids = Scheme("CON2").Split(',');
			string list = "aspx/ConsolidateSort/ConSolidateInstanceList.aspx?SampleID=" + ids[0] + "&ID=" + ids[1];
			b.Get(list);
			// The add button posts back and redirects to the create page for this sample and
			// scheme.
			b.Post(list, "__EVENTTARGET", "btnAdd", "__EVENTARGUMENT", "");
			Assert.Contains("CreateConsolidateInstance.aspx?SampleID=" + ids[0] + "&SortID=" + ids[1], b.Url);
			// The three refusals use the same members posted three ways. With no parent the page
			// returns 1078. With parent T700 outside the posted members it returns 1081. With
			// T704, whose report has only State 1, it returns 1082.
			Assert.Contains("1078", Error(CreateInstance(b, ids[0], ids[1], "T701=a&T702=b", "")));
			Assert.Contains("1081", Error(CreateInstance(b, ids[0], ids[1], "T701=a&T702=b", "T700")));
			Assert.Contains("1082", Error(CreateInstance(b, ids[0], ids[1], "T700=a&T704=b", "T700")));
			Assert.Contains("保存成功。", CreateInstance(b, ids[0], ids[1], "T700=a&T701=b&T702=c&T703=d", "T700"));
			// One row per instance. The member stamps equal each firm's report STimeStamp from
			// Scheme, and a new instance has IfConsolidated N.
			Assert.Equal("2024-03-01\tT700\tN\tT700 sT700,T701 sT701,T702 sT702,T703 sT703", Browser.Sql("select i.During, i.FatherFirmCode, i.IfConsolidated, group_concat(concat(s.JoinFirmCode, ' ', s.ReportFirmStamp) order by 1) "
				+ "from HB_ConsolidateInstance i join HB_ConsolidateInstanceSon s on s.InstanceID = i.ID where i.SortID=" + ids[1] + " group by i.ID"));
			// A second March instance on the same scheme is not saved.
			Assert.Contains("保存失败", CreateInstance(b, ids[0], ids[1], "T700=a&T701=b", "T700"));

			string instance = Browser.Sql("select ID from HB_ConsolidateInstance where SortID=" + ids[1]);
			// With T704 in the firm list, the picker warns about a report that is not submitted;
			// clicking the first row returns a value to the opener.
			Assert.Contains("已经取消上报或者删除上报了", b.Get("aspx/ConsolidateSort/ChooseFirm.aspx?FirmList=T700,T704&SampleID=" + ids[0] + "&Period=2024-03-01"));
			Assert.Contains("window.returnValue", Click(b, "aspx/ConsolidateSort/ChooseFirm.aspx?FirmList=T700,T704&SampleID=" + ids[0] + "&Period=2024-03-01", "FirmTableNoNavi", 1, 0));
			// The range page lists T701 as reported and leaves out T704, which was never a member.
			Assert.Matches("T701.*已上报", b.Get("aspx/ConsolidateSort/SeeConsolidateFirmRange.aspx?ID=" + instance + "&SampleID=" + ids[0] + "&SortID=" + ids[1]));
			Assert.DoesNotContain("T704", b.Html);
			// An unknown instance id gives 1090.
			Assert.Contains("1090", Error(b.Get("aspx/ConsolidateSort/SeeConsolidateFirmRange.aspx?ID=999999&SampleID=" + ids[0] + "&SortID=" + ids[1])));

			string modify = "aspx/ConsolidateSort/ModifyConsolidateInstance.aspx?SampleID=" + ids[0] + "&ID=" + instance + "&SortID=" + ids[1];
			Assert.Contains("value=\"Group 7\"", b.Get(modify));
			// Saving with two members replaces the member list: the count afterwards is 2, not 4
			// plus 2.
			Assert.Contains("保存成功。", b.Post(modify, March[0], March[1], March[2], March[3], "ConsolidateInstanceModule1$firmList", "T700=a&T701=b", "ConsolidateInstanceModule1$txtFatherName", "Group 7", "btnSave", "保存"));
			Assert.Equal("2", Browser.Sql("select count(*) from HB_ConsolidateInstanceSon where InstanceID=" + instance));
			b.Get(list);
			// Button 1 on the instance list's first row deletes the only instance of this scheme.
			Click(b, list, "InstanceListModule", 1, 1);
			Assert.Equal("0", Browser.Sql("select count(*) from HB_ConsolidateInstance where SortID=" + ids[1]));
		}

		[Fact]
		public void EquityRatesMultiplyAlongTheHoldings()
		{
			Browser b = On();
			string[] ids = Scheme("CON4").Split(',');
			CreateInstance(b, ids[0], ids[1], "T700=a&T701=b&T702=c&T703=d", "T700");
			string instance = Browser.Sql("select ID from HB_ConsolidateInstance where SortID=" + ids[1]);
			string page = b.Get("aspx/ConsolidateSort/EquitRate.aspx?ID=" + instance + "&FatherFirmCode=T700&During=2024-03-01&SampleID=" + ids[0] + "&SortID=" + ids[1]);
			// The third rate follows the holdings down two levels. T700 holds 80% of T701 and 60%
			// of T702, and these hold 50% and 30% of T703. That gives T703 0.8 × 0.5 + 0.6 × 0.3 =
			// 0.40 + 0.18 = 58%.
			Assert.Matches("b</span>.*80.00 ?%.*c</span>.*60.00 ?%.*d</span>.*58.00 ?%", Regex.Replace(page, "\\s+", " "));

			// Cross holdings: T701 and T702 hold 10% of each other besides the parent's 50% and 40%.
			Browser.Sql("update HB_Report set IncidentData = case ReportFirmCode when 'T700' then '" + Invest("T701", "0.5", "T702", "0.4") + "' "
				+ "when 'T701' then '" + Invest("T702", "0.1") + "' when 'T702' then '" + Invest("T701", "0.1") + "' else '' end where SampleID=" + ids[0]);
			// Builds the member table the arithmetic expects without going through the site; each
			// row has four values, with the code used as the name as well.
			System.Data.DataTable members = new ConsolidateInstanceData().ConsolidateInstanceSon;
			foreach (string code in new string[] { "T700", "T701", "T702" })
			{
				members.Rows.Add(new object[] { 0, code, code, "" });
			}
			// Calls the elimination arithmetic directly, against the database named by the
			// fixture's account, with the reports just rewritten.
			EquivalentShareProportionData cross = new EliminationArithmatic("server=127.0.0.1;User ID=sa;Password=HBBBSA;database=" + SiteFixture.Account)
				.ComputingEquivalentShareProportion(ids[0], "2024-03-01", "T700", "Group 7", members);
			// Only the two subsidiaries get rows; the parent T700 is not among them.
			Assert.Equal(2, cross.Tables["RESTable"].Rows.Count);
			// Solving the cross holdings: x1 = 0.5 + 0.1·x2 and x2 = 0.4 + 0.1·x1. So x1 = 0.54 /
			// 0.99 = 0.5454…, and x2 = 0.4 + 0.0545… = 0.4545…, both stored to ten decimals.
			Assert.Equal(0.5454545455m, cross.Tables["RESTable"].Rows[0]["ShareProportion"]);
			Assert.Equal(0.4545454545m, cross.Tables["RESTable"].Rows[1]["ShareProportion"]);
		}

		/// <summary>The additional sheet "Invest": pairs of the held firm and the share.</summary>
		private static string Invest(params string[] shares)
		{
			// Reads the arguments two at a time as held firm and share. Invest("T703", "0.5")
			// gives one Invest element inside NewDataSet. With no arguments the result is an empty
			// NewDataSet.
			string rows = "";
			for (int i = 0; i < shares.Length; i += 2)
			{
				rows += "<Invest><OtherFirmCode>" + shares[i] + "</OtherFirmCode><ShareProportion>" + shares[i + 1] + "</ShareProportion></Invest>";
			}
			return "<NewDataSet>" + rows + "</NewDataSet>";
		}

		[Fact]
		public void TheWorkParameterWizardSavesAnInstanceAndTellsOfLaterChanges()
		{
			Browser b = On();
			string[] ids = Scheme("CON5").Split(',');
			// The wizard needs an existing instance, so one with three members is saved first.
			CreateInstance(b, ids[0], ids[1], "T700=Group 7&T701=Firm 71&T702=Firm 72", "T700");
			Assert.Contains("CON5", b.Get("aspx/ConsolidateSort/WorkParaFirst.aspx?SampleID=" + ids[0]));
			// The second wizard page without a SampleID gives 1086.
			Assert.Contains("1086", Error(b.Get("aspx/ConsolidateSort/WorkParaTwo.aspx")));
			Assert.Contains("value=\"" + ids[1] + "\"", b.Get("aspx/ConsolidateSort/WorkParaTwo.aspx?SampleID=" + ids[0]));

			string third = "aspx/ConsolidateSort/WorkParaThird.aspx?SampleID=" + ids[0] + "&SortID=" + ids[1];
			// The save button stays disabled until an instance is picked; clicking row 1 of the
			// instance grid enables it.
			Assert.Matches("<input[^>]*Button1[^>]*disabled", b.Get(third));
			Assert.DoesNotMatch("<input[^>]*Button1[^>]*disabled", Click(b, third, "InstanceModule", 1, 0));
			Assert.Contains("工作参数保存成功。", b.Post(third, "Button1", "保存工作参数"));

			string main = b.Get("aspx/ConsolidateSort/WorkParaMain.aspx");
			// After saving, the main page shows the instance's period and its members, and an
			// empty message label.
			Assert.Contains("value=\"2024年03月\"", main);
			Assert.Matches("<option[^>]*>Firm 71</option>", main);
			Assert.Matches("MessageLabel[^>]*></span>", main);
			// Changing T702's report stamp after the instance copied it makes the main page report
			// that the submitted data changed.
			Browser.Sql("update HB_Report set STimeStamp='new' where SampleID=" + ids[0] + " and ReportFirmCode='T702'");
			Assert.Contains("上报的数据发生了改变", b.Get("aspx/ConsolidateSort/WorkParaMain.aspx"));
			// A report State other than 3 changes the message to one saying the report is not yet
			// submitted.
			Browser.Sql("update HB_Report set State='4' where SampleID=" + ids[0] + " and ReportFirmCode='T702'");
			Assert.Contains("尚未上报", b.Get("aspx/ConsolidateSort/WorkParaMain.aspx"));
		}

		[Fact]
		public void FirstPeriodDataIsSavedThroughTheService()
		{
			Browser b = On();
			string[] ids = Scheme("CON8").Split(',');
			CreateInstance(b, ids[0], ids[1], "T700=a&T701=b", "T700");
			string page = "aspx/ConsolidateSort/ReportFirstConsolidateData.aspx?SampleID=" + ids[0] + "&ConsolidateSortID=" + ids[1];
			// The first-period data page offers 2024-02-01, the month before the instance's March
			// period.
			Assert.Contains("FirstPeriod&quot;>2024-02-01&lt;", b.Get(page));
			string data = "<NewDataSet><CellData><SampleID>" + ids[0] + "</SampleID><CellCoor>B3</CellCoor><Value>1200</Value></CellData></NewDataSet>";
			// The service answers the text "true" when saving into the scheme succeeds. It answers
			// "false" for an unknown category id and "exception" for a data set that is not XML.
			Assert.Equal("true", Soap(b, "xmlDataSet", data, "categoryId", ids[1], "sampleID", ids[0], "period", "2024-02-01"));
			Assert.Equal("false", Soap(b, "xmlDataSet", data, "categoryId", "999999", "sampleID", ids[0], "period", "2024-02-01"));
			Assert.Equal("exception", Soap(b, "xmlDataSet", "not xml", "categoryId", ids[1], "sampleID", ids[0], "period", "2024-02-01"));
			// The cell saved by the first call is shown on the page afterwards, and the list marks
			// the scheme as having first-period data.
			Assert.Contains("&lt;Value>1200&lt;/Value>", b.Get(page));
			Assert.Contains("HasReportFirstData_0\">是</span>", b.Get("aspx/ConsolidateSort/ConsolidateSortList.aspx?SampleID=" + ids[0]));
			Assert.Contains("停用确认", b.Get("aspx/ConsolidateItem/PauseConfirm.aspx"));
		}

		private static string Soap(Browser b, params string[] args)
		{
			// Calls UpDateConsolidateReportData of ConsolidateReportService in the browser's
			// session; the arguments are name/value pairs.
			return b.Soap("ConsolidateReportService", "UpDateConsolidateReportData", args);
		}
	}
}
