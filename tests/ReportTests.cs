/*
 * Exercises report sample assignment, report states, filling in, devolving and fetch formulas
 * through the running site, with sessions for the group firm T600 and the firms T601 to T604.
 * Assigned creates a fresh sample row in the database and assigns it by posting the assignment
 * page, so each test starts from a known sample. Firms then save data through the ReportService
 * SOAP call in Save. The owner acts on grids through Click, which builds the control name of an
 * image button from a grid, row and button number. Results are checked in the HTML and by
 * Browser.Sql reads of the report and assignment tables.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>REP-1 to REP-7 through the running site: assignment, report state, filling in, devolving, fetch formulas.</summary>
	[Collection("site")]
	public class ReportTests
	{
		private readonly SiteFixture site;

		public ReportTests(SiteFixture site)
		{
			this.site = site;
			// xUnit builds a new instance for each test, so this runs before every test; insert
			// ignore leaves existing firms as they are, so repeats are harmless.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T600','Group 6'),('T601','Firm 61'),('T602','Firm 62'),('T603','Firm 63'),('T604','Firm 64')");
		}

		/// <summary>A session of the demo user on the firm.</summary>
		private Browser On(string firmCode)
		{
			Browser browser = new Browser(site);
			browser.SignInOn(firmCode);
			return browser;
		}

		/// <summary>A new applied monthly sample of T600, assigned (by the page) to the given firms; returns its number.</summary>
		private string Assigned(Browser owner, string name, params string[] firms)
		{
			// Deleting by name first keeps the lookup by SName below to one row when a test is
			// rerun. The sample belongs to T600, is of type M and is already applied (Apply T).
			Browser.Sql("delete from HB_SampleAttrib where SName='" + name + "'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) "
				+ "values ('T600', '" + name + "', 'M', now(), 'T', uuid(), '1')");
			string id = Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='" + name + "'");
			string page = "aspx/Report/CreateSampleAssign.aspx?SampleID=" + id + "&ForwordPage=SampleList";
			owner.Get(page);
			// The notice posted here is what ReportNotice.aspx later shows to an assigned firm.
			Assert.Contains("下发成功。", owner.Post(page, "firmList", Pick(firms), "IsPass", "on", "txtNotice", "请按时填报。", "BtnSave", "保存"));
			return id;
		}

		private static string Pick(params string[] firms)
		{
			// Builds one firmList value out of the firm codes: T601 and T602 give T601=x&T602=x.
			return string.Join("&", Array.ConvertAll(firms, f => f + "=x"));
		}

		private static string Click(Browser browser, string page, string grid, int row, int button)
		{
			// Row 3, button 0 of UC_AssignFirmDetailList gives
			// UC_AssignFirmDetailList$Table$ctl03$ctl00, so both numbers are padded to two digits.
			string name = grid + "$Table$ctl" + row.ToString("00") + "$ctl" + button.ToString("00");
			return browser.Post(page, name + ".x", "1", name + ".y", "1");
		}

		/// <summary>The grid row (its HTML) that shows the text.</summary>
		private static string Row(string html, string text)
		{
			// Each piece after a split on <tr runs from one row start to the next, and the first
			// piece is the text before any row. An empty string comes back when no piece holds the
			// text.
			foreach (string row in html.Split(new string[] { "<tr" }, StringSplitOptions.None))
			{
				if (row.Contains(text))
				{
					return row;
				}
			}
			return "";
		}

		private static string Soap(Browser browser, string method, params string[] args)
		{
			return browser.Soap("ReportService", method, args);
		}

		/// <summary>The firm saves its March report of the sample through ReportService.</summary>
		private static string Save(Browser firm, string firmCode, string id, string value)
		{
			// The dataset carries one cell, B3 of the sample, and consolidateString names the firm
			// and the 2024-03-01 period. The reply is two comma-joined numbers when saved, -4 for
			// a firm the sample is not assigned to, and -2 once the report is submitted.
			return Soap(firm, "UpdateSampleData", "xmlDataSet", "<NewDataSet><CellData><SampleID>" + id + "</SampleID><CellCoor>B3</CellCoor><Value>" + value + "</Value></CellData></NewDataSet>",
				"incidentXml", "", "reportNote", "", "consolidateString", firmCode + ",2024-03-01,0,U", "strConnString", "", "reportFirmName", "");
		}

		private static string State(string id, string firmCode)
		{
			// The tests expect 3 here after the firm submits, and then 5 and 4 as the supervisor
			// toggles.
			return Browser.Sql("select State from HB_Report where SampleID=" + id + " and ReportFirmCode='" + firmCode + "'");
		}

		[Fact]
		public void AssignReviewModifyAndWithdraw()
		{
			Browser owner = On("T600");
			string id = Assigned(owner, "REP1", "T601", "T602", "T603");
			// In the REP1 row, a link reading 1 comes before one reading 3, and 3 matches the
			// three firms assigned.
			Assert.Matches(">1</a>.*>3</a>", Row(owner.Get("aspx/Report/SampleList.aspx"), "REP1"));
			string op = Browser.Sql("select SampleOperateID from HB_SampleOperate where SampleID=" + id);
			Assert.Contains(">3<", owner.Get("aspx/Report/AssignStatDetailList.aspx?SampleID=" + id + "&Flag=S&url=x"));

			string update = "aspx/Report/UpdateSampleAssign.aspx?SampleOperateID=" + op + "&SampleID=" + id + "&url=x";
			// The hidden tableStamp is read from the form and posted back, so the page can tell
			// whether the record changed since it was loaded.
			string stamp = Regex.Match(owner.Get(update), "value=\"([0-9]+)\" name=\"tableStamp\"").Groups[1].Value;
			// Adding T604 and posting without IsPass stores IsMustAudit N with the new notice;
			// Browser.Sql returns the two columns separated by a tab.
			Assert.Contains("修改成功。", owner.Post(update, "firmList", Pick("T601", "T602", "T603", "T604"), "txtNotice", "新通知", "tableStamp", stamp, "BtnSave", "保存"));
			Assert.Equal("N\t新通知", Browser.Sql("select IsMustAudit, ReportNotice from HB_SampleOperate where SampleOperateID=" + op));
			// Reusing the same stamp after the successful save is refused with the
			// concurrent-change message, since that save moved the stamp on.
			Assert.Contains("数据已被其他用户修改", owner.Post(update, "firmList", Pick("T601"), "txtNotice", "", "tableStamp", stamp, "BtnSave", "保存"));

			string firms = "aspx/Report/AssignFirmDetailList.aspx?SampleID=" + id + "&&url=x";
			owner.Get(firms);
			// The first button on row 3 withdraws T603, leaving the three codes checked next.
			Click(owner, firms, "UC_AssignFirmDetailList", 3, 0);
			Assert.Equal("T601 T602 T604", Browser.Sql("select group_concat(ReportFirmCode order by ReportFirmCode separator ' ') from HB_SampleOperateFirm where SampleOperateID=" + op));
		}

		[Fact]
		public void TheAssignedFirmsListTurnsItsPages()
		{
			// Makes 45 firms, T6P01 to T6P45, named Paged 01 to Paged 45; lpad gives every number
			// two digits.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) select concat('T6P', lpad(seq, 2, '0')), concat('Paged ', lpad(seq, 2, '0')) from seq_1_to_45");
			Browser owner = On("T600");
			string id = Assigned(owner, "REP8", Enumerable.Range(1, 45).Select(i => "T6P" + i.ToString("00")).ToArray());
			string firms = "aspx/Report/AssignFirmDetailList.aspx?SampleID=" + id + "&&url=x";
			owner.Get(firms);
			// 45 firms at 20 a page: 下一页 (ImageButton3) twice, then 上一页 (ImageButton2).
			string bar = "UC_AssignFirmDetailList$NavBarTop$ImageButton";
			string page = owner.Post(firms, bar + "3.x", "1", bar + "3.y", "1");
			// At 20 a page the pages hold firms 1 to 20, 21 to 40 and 41 to 45. The < after a name
			// ends the match at the tag, so Paged 4 would not match Paged 40.
			Assert.Matches("第 <span[^>]*>2</span> 页 / 共 <span[^>]*>3</span> 页", page);
			Assert.Matches("(?s)Paged 21<.*Paged 40<", page);
			Assert.DoesNotContain("Paged 20<", page);
			page = owner.Post(firms, bar + "3.x", "1", bar + "3.y", "1");
			Assert.Matches("第 <span[^>]*>3</span> 页 / 共 <span[^>]*>3</span> 页", page);
			Assert.Matches("(?s)Paged 41<.*Paged 45<", page);
			Assert.DoesNotContain("Paged 40<", page);
			// The previous-page button goes back to page 2.
			Assert.Matches("(?s)第 <span[^>]*>2</span> 页.*Paged 21<", owner.Post(firms, bar + "2.x", "1", bar + "2.y", "1"));
		}

		[Fact]
		public void AFirmFillsInAndSubmitsOnlyWhatIsAssignedToIt()
		{
			string id = Assigned(On("T600"), "REP4", "T601");
			Browser firm = On("T601");
			// The sample shows only in the list of the firm it is assigned to, and a save by T602
			// is refused with -4.
			Assert.Contains("REP4", firm.Get("aspx/Report/SampleReportList.aspx"));
			Assert.DoesNotContain("REP4", On("T602").Get("aspx/Report/SampleReportList.aspx"));
			Assert.Equal("-4", Save(On("T602"), "T602", id, "1"));

			// A saved report answers with two comma-separated numbers, and reading the March
			// period back returns the stored 1200.
			Assert.Matches("^[0-9]+,[0-9]+$", Save(firm, "T601", id, "1200"));
			Assert.Contains("<Value>1200</Value>", Soap(firm, "GetSampleDataByPeriodAndFirmCode", "sampleID", id, "retrievableFirmCode", "T601", "period", "2024-03-01", "version", "0", "strConnString", ""));
			// SurfaceID and STimeStamp of the saved report open the cell form, which shows its
			// Save control.
			string surface = Browser.Sql("select SurfaceID from HB_Report where SampleID=" + id);
			string cell = firm.Get("aspx/Report/CellForm.aspx?SampleID=" + id + "&Type=M&SurfaceID=" + surface + "&STimeStamp=" + Browser.Sql("select STimeStamp from HB_Report where SurfaceID=" + surface));
			Assert.Contains("id=\"Save\"", cell);
			string periods = "aspx/Report/PeriodReportList.aspx?SampleID=" + id + "&SType=M";
			// The March period named by the save is listed. The fourth button (index 3) of its row
			// submits the report, which gives State 3, and a save after that gets -2.
			Assert.Contains("2024年03月", firm.Get(periods));
			Click(firm, periods, "UC_PeriodReportList", 1, 3);
			Assert.Equal("3", State(id, "T601"));
			Assert.Equal("-2", Save(firm, "T601", id, "1300"));
			// The notice posted by Assigned is shown to the firm.
			Assert.Contains("请按时填报。", firm.Get("aspx/Report/ReportNotice.aspx?SampleID=" + id + "&ReportFirmCode=T601"));
		}

		[Fact]
		public void TheSupervisorForcesAndCancelsSubmission()
		{
			Browser owner = On("T600");
			string id = Assigned(owner, "REP3", "T601", "T602");
			Save(On("T602"), "T602", id, "80");
			string states = "aspx/Report/ReportStateList.aspx?SampleID=" + id + "&Hypo_FirmCode=T600&Period=2024-03-01";
			string page = owner.Get(states);
			// T602 has saved and T601 has not, so both the unfilled and the filled labels appear.
			Assert.Contains("未填报", page);
			Assert.Contains("已填报", page);
			// Button 1 on the second row moves T602 to state 5, and a second press moves it to 4.
			Click(owner, states, "UC_ReportStateList", 2, 1);
			Assert.Equal("5", State(id, "T602"));
			Click(owner, states, "UC_ReportStateList", 2, 1);
			Assert.Equal("4", State(id, "T602"));
			// The stamp read here goes out of date when T602 saves again. setState given that
			// stamp refuses the change to 5 and returns false.
			string stale = Browser.Sql("select STimeStamp from HB_Report where SampleID=" + id);
			Save(On("T602"), "T602", id, "90");
			Assert.False(new SELSARO.HBBB.BusinessFacade.ReportStateSystem("server=127.0.0.1;User ID=sa;Password=HBBBSA;database=" + SiteFixture.Account)
				.setState(id, Browser.Sql("select SurfaceID from HB_Report where SampleID=" + id), "5", stale));
		}

		[Fact]
		public void AFirmWithReportedDataIsNotWithdrawn()
		{
			Browser owner = On("T600");
			string id = Assigned(owner, "REP2", "T601", "T602");
			Save(On("T601"), "T601", id, "5");
			// The first named control in the REP2 row of the sample list is pressed. Because T601
			// has data, the page answers with the already-reported message.
			string button = Regex.Match(Row(owner.Get("aspx/Report/SampleList.aspx"), "REP2"), "name=\"([^\"]+)\"").Groups[1].Value;
			Assert.Contains("已有填报数据", owner.Post("aspx/Report/SampleList.aspx", button + ".x", "1", button + ".y", "1"));
			string firms = "aspx/Report/AssignFirmDetailList.aspx?SampleID=" + id + "&&url=x";
			owner.Get(firms);
			// A withdrawal through the first row of the firm list leaves the count of assigned
			// firms at 2.
			Click(owner, firms, "UC_AssignFirmDetailList", 1, 0);
			Assert.Equal("2", Browser.Sql("select count(*) from HB_SampleOperateFirm s join HB_SampleOperate o using (SampleOperateID) where o.SampleID=" + id));
		}

		[Fact]
		public void DevolvedFirmsAreReadOnlyForTheirNewSupervisor()
		{
			Browser owner = On("T600");
			string id = Assigned(owner, "REP5", "T601", "T602", "T603");
			Save(On("T601"), "T601", id, "7");
			// The devolve firm picker offers T603 as a node, with its code and name joined by an
			// HTML-encoded &.
			Assert.Contains("data-nodedata=\"T603&amp;Firm 63\"", owner.Get("aspx/Ref/FirmSortRef.aspx?Func=D&ShowType=L&sampleID=" + id));
			string add = "aspx/Devolve/DevolveEdit.aspx?state=add&sampleID=" + id + "&sampleName=REP5&sampleType=x";
			owner.Get(add);
			// T603 becomes the supervisor of T601 and T602 for this sample.
			Assert.Contains("下发成功。", owner.Post(add, "txtDevolveFirmCode", "T603", "TreeListSelect1", Pick("T601", "T602"), "BtnEvent", "保存"));
			Assert.Contains("Firm 63", owner.Get("aspx/Devolve/DevolveList.aspx?sampleID=" + id));

			Browser branch = On("T603");
			branch.Get("aspx/Report/SampleStateList.aspx");
			// Choosing source 2 in DDLSampleFrom, posted as its change event, lists REP5 among
			// T603's samples.
			Assert.Contains("REP5", branch.Post("aspx/Report/SampleStateList.aspx", "DDLSampleFrom", "2", "__EVENTTARGET", "DDLSampleFrom"));
			// T603 sees the firms devolved to it but not itself, and gets no image buttons, so it
			// cannot act on their reports.
			string page = branch.Get("aspx/Report/ReportStateList.aspx?SampleID=" + id + "&Period=2024-03-01");
			Assert.Contains("Firm 62</a>", page);
			Assert.DoesNotContain("Firm 63</a>", page);
			Assert.DoesNotContain("type=\"image\"", page);
			// Filtering by state 8 still lists Firm 62.
			Assert.Contains("Firm 62", branch.Post("aspx/Report/ReportStateList.aspx?SampleID=" + id, "DDLStateSelect", "8", "__EVENTTARGET", "DDLStateSelect"));

			owner.Get("aspx/Devolve/DevolveList.aspx?sampleID=" + id);
			// The first row's button in the devolve list removes the devolving, leaving no operate
			// row of type D.
			Click(owner, "aspx/Devolve/DevolveList.aspx?sampleID=" + id, "UC_DevolveList", 1, 0);
			Assert.Equal("0", Browser.Sql("select count(*) from HB_SampleOperate where OperateType='D' and SampleID=" + id));
		}

		[Fact]
		public void FetchFormulasAreSavedByTheOwnerOnly()
		{
			Browser owner = On("T600");
			// The sample is assigned to its owner T600 as well as to T601.
			string id = Assigned(owner, "REP6", "T600", "T601");
			// The row links open their pop-up by script run in the list's own window: no target.
			Assert.Matches("<a title=\"取数公式定义\" href=\"javascript:window.open\\(&#39;../../aspx/U8Fetch/SampleFetchFormula.aspx\\?SampleID=" + id + "&amp;[^\"]*\">", owner.Get("aspx/U8Fetch/SampleListForU8Fetch.aspx"));
			Assert.Matches("<a id=\"[^\"]*\" href=\"javascript:window.open\\([^\"]*\">REP6</a>", owner.Html);
			// The formula page frames the form page for the same sample and Type A.
			Assert.Contains("src=\"SampleFetchFormulaForm.aspx?SampleID=" + id + "&amp;Type=A\"", owner.Get("aspx/U8Fetch/SampleFetchFormula.aspx?SampleID=" + id + "&Type=A"));
			// Only the owner's form has the save-template button.
			Assert.Contains("btnSaveTemplet", owner.Get("aspx/U8Fetch/SampleFetchFormulaForm.aspx?SampleID=" + id + "&Type=A"));
			Assert.DoesNotContain("btnSaveTemplet", On("T601").Get("aspx/U8Fetch/SampleFetchFormulaForm.aspx?SampleID=" + id + "&Type=A"));
			// Saving the template through SOAP answers with a number. Reading it back returns the
			// template XML escaped inside the reply.
			Assert.Matches("^[0-9]+$", Soap(owner, "SaveFetchTempleteData", "sampleID", id, "templeteData", "<Fetch><Cell Coor=\"B3\">QM(1001)</Cell></Fetch>"));
			Assert.Contains("&lt;Cell Coor=\"B3\"&gt;QM(1001)", Soap(owner, "GetTempleteData", "sampleID", id));
			// The fetch parameter page opens and shows its parameter heading.
			Assert.Contains("取数参数", owner.Get("U8Fetch/WebFetchParameter.aspx"));
		}
	}
}
