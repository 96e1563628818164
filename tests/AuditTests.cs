/*
 * Drives the running site through Browser, signed in as firms T900 to T903, and checks both page
 * replies and the rows Browser.Sql reads back. Sample builds a monthly sample owned by T900 with
 * two formulas over three aliases and assigns it to T901-T903. Report saves one firm's March 2024
 * values through the report service, and Deal audits or submits them. The tests define, change and
 * delete formulas, audit several firms and query the results, check that a failing audit blocks a
 * submit, and call AuditResultSystem directly.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using SELSARO.HBBB.BusinessFacade;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>AUD-1 to AUD-4 through the running site: audit formulas, running an audit, its results, one firm's audit and submit.</summary>
	[Collection("site")]
	public class AuditTests
	{
		/// <summary>
		/// {0} takes extra elements (empty on create, FormulaID and Stamp on change), {1} the
		/// sample ID, {2} the already encoded condition, and {3} the level. Level 1 is an error and
		/// 0 a warning, as the list page's 错误 and 警告 show.
		/// </summary>
		private const string Formula = "<AuditFormulaData><HB_AuditFormula>{0}<SampleID>{1}</SampleID><FormulaName>{2}</FormulaName><MsgLayer>{3}</MsgLayer>"
			+ "<MsgContent>请检查</MsgContent></HB_AuditFormula></AuditFormulaData>";
		private readonly SiteFixture site;

		public AuditTests(SiteFixture site)
		{
			this.site = site;
			// xUnit builds the class again for each test, so insert ignore keeps the later inserts
			// from failing on firms that already exist.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T900','Group 9'),('T901','Firm 91'),('T902','Firm 92'),('T903','Firm 93')");
		}

		private Browser On(string firmCode)
		{
			Browser browser = new Browser(site);
			browser.SignInOn(firmCode);
			return browser;
		}


		/// <summary>Creates an audit formula through the service; returns its reply.</summary>
		private static string Define(Browser owner, string id, string condition, string level)
		{
			// The condition is HTML-encoded to sit inside the XML, so 成本<=收入 is sent as 成本&lt;=收入.
			// A success replies with two numbers, the first being the formula's ID, as the change
			// check in the first test shows.
			return owner.Soap("DefineAuditFormula", "UpdateDefineAuditData", "auditDataXml", string.Format(Formula, "", id, WebUtility.HtmlEncode(condition), level), "state", "c");
		}

		/// <summary>
		/// A monthly sample of T900 with aliases 收入 (C5), 成本 (C6), 利润 (C7) and the formulas 利润=收入-成本 (error) and
		/// 成本&lt;=收入 (warning), assigned with a required audit to T901-T903; returns its number.
		/// </summary>
		private string Sample(Browser owner, string name)
		{
			// An earlier sample row of the same name is deleted first, so a rerun finds exactly
			// one row for the name.
			Browser.Sql("delete from HB_SampleAttrib where SName='" + name + "'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) "
				+ "values ('T900', '" + name + "', 'M', now(), 'T', uuid(), '1')");
			string id = Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='" + name + "'");
			Browser.Sql("insert into HB_SampleAlias (SampleAttribID, SName, CellCoor) values (" + id + ",'收入','C5'),(" + id + ",'成本','C6'),(" + id + ",'利润','C7')");
			Assert.Matches("^[0-9]+,[0-9]+$", Define(owner, id, "利润=收入-成本", "1"));
			Assert.Matches("^[0-9]+,[0-9]+$", Define(owner, id, "成本<=收入", "0"));
			string page = "aspx/Report/CreateSampleAssign.aspx?SampleID=" + id + "&ForwordPage=SampleList";
			owner.Get(page);
			owner.Post(page, "firmList", "T901=x&T902=x&T903=x", "IsPass", "on", "txtNotice", "", "BtnSave", "保存");
			return id;
		}

		/// <summary>The firm saves its March report (收入, 成本, 利润); returns the surface number.</summary>
		private string Report(string firmCode, string id, int income, int cost, int profit)
		{
			// The consolidation string names the firm, the period 2024-03-01 and report type 0.
			// Cells C5, C6 and C7 are the sample's aliases 收入, 成本 and 利润.
			On(firmCode).Soap("ReportService", "UpdateSampleData", "xmlDataSet", "<NewDataSet>" + Cell(id, "C5", income) + Cell(id, "C6", cost) + Cell(id, "C7", profit) + "</NewDataSet>",
				"incidentXml", "", "reportNote", "", "consolidateString", firmCode + ",2024-03-01,0,U", "strConnString", "", "reportFirmName", "");
			return Browser.Sql("select SurfaceID from HB_Report where SampleID=" + id + " and ReportFirmCode='" + firmCode + "'");
		}

		private static string Cell(string id, string coor, int value)
		{
			return "<CellData><SampleID>" + id + "</SampleID><CellCoor>" + coor + "</CellCoor><Value>" + value + "</Value></CellData>";
		}

		/// <summary>The firm audits (A) or submits (R) its report from its period list.</summary>
		private static string Deal(Browser firm, string id, string surface, string dealType)
		{
			string stamp = Browser.Sql("select STimeStamp from HB_Report where SurfaceID=" + surface);
			return firm.Get("aspx/Audit/AuditResultForReportFirm.aspx?SampleID=" + id + "&SurfaceID=" + surface + "&StateStamp=" + stamp + "&DealType=" + dealType);
		}

		[Fact]
		public void AuditFormulasAreDefinedEditedAndDeleted()
		{
			Browser owner = On("T900");
			string id = Sample(owner, "AUD1");
			// 费用 is no alias, 利润 alone has no comparison, and 利润=(收入- is unfinished; each gets its
			// own message.
			Assert.Contains("不是样表的别名或单元坐标", Define(owner, id, "利润=收入-费用", "1"));
			Assert.Contains("比较符", Define(owner, id, "利润", "1"));
			Assert.Contains("不是完整的算式", Define(owner, id, "利润=(收入-", "1"));

			owner.Get("aspx/Audit/AuditFormulaList.aspx");
			string list = owner.Post("aspx/Audit/AuditFormulaList.aspx", "DDLSample", id, "__EVENTTARGET", "DDLSample");
			Assert.Matches("利润=收入-成本.*错误", list);
			Assert.Matches("成本&lt;=收入.*警告", list);
			Assert.Contains("src=\"CellForm.aspx?Type=U&amp;SampleID=" + id + "&amp;FormulaID=1\"", owner.Get("aspx/Audit/DefineAuditFormula.aspx?Type=U&SampleID=" + id + "&FormulaID=1"));

			string formula = Browser.Sql("select FormulaID from HB_AuditFormula where SampleID=" + id + " and MsgLayer='1'");
			string stamp = Browser.Sql("select Stamp from HB_AuditFormula where FormulaID=" + formula);
			string form = owner.Get("aspx/Audit/CellForm.aspx?Type=U&SampleID=" + id + "&FormulaID=" + formula);
			Assert.Contains("value=\"利润=收入-成本\"", form);
			Assert.Contains("Stamp>" + stamp + "&lt;/Stamp>", form);
			string changed = string.Format(Formula, "<FormulaID>" + formula + "</FormulaID><Stamp>" + stamp + "</Stamp>", id, "利润&gt;=0", "1");
			// The first change carries the stamp read above and succeeds, keeping the formula ID.
			// Sending the same XML again fails, because that change gave the formula a new stamp.
			Assert.Matches("^" + formula + ",[0-9]+$", owner.Soap("DefineAuditFormula", "UpdateDefineAuditData", "auditDataXml", changed, "state", "u"));
			Assert.Contains("已被其他用户修改", owner.Soap("DefineAuditFormula", "UpdateDefineAuditData", "auditDataXml", changed, "state", "u"));

			owner.Get("aspx/Audit/AuditFormulaList.aspx");
			// The list was loaded before this stamp change, so the delete of row ctl01 (this
			// formula) is refused. After a reload, row ctl02 (the warning formula) is deleted and
			// only formula remains.
			Browser.Sql("update HB_AuditFormula set Stamp='old' where FormulaID=" + formula);
			Assert.Contains("由于数据被其他用户更改", owner.Post("aspx/Audit/AuditFormulaList.aspx", "UC_AuditFormulaList$Table$ctl01$ctl00.x", "1", "UC_AuditFormulaList$Table$ctl01$ctl00.y", "1"));
			owner.Get("aspx/Audit/AuditFormulaList.aspx");
			Assert.Contains("删除成功！", owner.Post("aspx/Audit/AuditFormulaList.aspx", "UC_AuditFormulaList$Table$ctl02$ctl00.x", "1", "UC_AuditFormulaList$Table$ctl02$ctl00.y", "1"));
			Assert.Equal(formula, Browser.Sql("select group_concat(FormulaID) from HB_AuditFormula where SampleID=" + id));

			// A template chosen on one firm is not among another firm's usable templates: that firm's own is shown.
			Browser.Sql("delete from HB_SampleAttrib where SName in ('AUD1B', 'AUD1C'); insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) "
				+ "values ('T903', 'AUD1B', 'M', now(), 'T', uuid(), '1'), ('T900', 'AUD1C', 'M', now(), 'T', uuid(), '1')");
			owner.Get("aspx/Audit/AuditFormulaList.aspx");
			owner.Post("aspx/Audit/AuditFormulaList.aspx", "DDLSample", Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='AUD1C'"), "__EVENTTARGET", "DDLSample");
			owner.SignInOn("T903");
			Assert.Contains("selected=\"selected\" value=\"" + Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='AUD1B'") + "\"", owner.Get("aspx/Audit/AuditFormulaList.aspx"));
		}

		[Fact]
		public void AnAuditOfReportingFirmsIsStoredAndQueried()
		{
			Browser owner = On("T900");
			string id = Sample(owner, "AUD2");
			// Against 利润=收入-成本, T901 holds (40 = 100-60) and T902 fails (50 against 40). T903
			// holds (-20 = 100-120) but fails 成本<=收入 (120 > 100).
			Report("T901", id, 100, 60, 40);
			Report("T902", id, 100, 60, 50);
			Report("T903", id, 100, 120, -20);
			// All three reports get state 3, the state that a passing submit leaves in
			// AFirmWhoseAuditFailsCannotSubmitOneThatPassesCan.
			Browser.Sql("update HB_Report set State='3' where SampleID=" + id);

			string[] period = { "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "DDLSampleName", id };
			Choose(owner, "aspx/Audit/ExecAudit.aspx", id);
			// An empty year is refused as a malformed one is (the page never sets the period control's CurrentTime).
			Assert.Contains("请输入正确的年份！", owner.Post("aspx/Audit/ExecAudit.aspx", "periodCtrl$txtYear", "", "DDLSampleName", id, "DDLReportType", "0", "btnAudit", "下一步"));
			owner.Post("aspx/Audit/ExecAudit.aspx", Fields(period, "DDLReportType", "0", "btnAudit", "下一步"));
			Assert.EndsWith("SelectFirms.aspx?SampleID=" + id + "&Period=2024-03-01&ReportType=0", owner.Url);
			Assert.Contains("Firm 93", owner.Html);
			Assert.Contains("请选择审核范围！", owner.Post(owner.Url, "TreeListSelect1", "", "btnAudit", "审核"));
			Assert.Contains("审核已完成", owner.Post(owner.Url, "TreeListSelect1", "T901=x&T902=x&T903=x", "btnAudit", "审核"));
			// Only T902 fails the error formula. Its left value 50 is 利润 and its right value 40 is
			// 收入-成本; Replace turns the row's tabs into spaces.
			Assert.Equal("T902 N 50 40", Browser.Sql("select r.FirmCode, r.IsPass, round(r.LeftValue), round(r.RightValue) from HB_AuditResult r join HB_AuditFormula a using (FormulaID) "
				+ "where r.SampleID=" + id + " and a.MsgLayer='1' and r.IsPass='N'").Replace('\t', ' '));

			Choose(owner, "aspx/Audit/AuditResult.aspx", id);
			string failed = owner.Post("aspx/Audit/AuditResult.aspx", Fields(period, "DDLReportType", "0", "DDLSearchType", "0", "btnSearch", "查询"));
			// The search lists T902 but not T903, which failed only the warning. T903's detail
			// still shows that warning, with 120 against 100.
			Assert.Contains("AuditResultDetail.aspx?FirmCode=T902", failed);
			Assert.DoesNotContain("FirmCode=T903", failed);
			string detail = owner.Get("aspx/Audit/AuditResultDetail.aspx?FirmCode=T903");
			Assert.Contains("2024年03月", detail);
			Assert.Matches("成本(&lt;|<)=收入</td><td>未通过</td><td>警告</td><td>120</td><td>100</td>", detail);

			Choose(owner, "aspx/Audit/ExecAudit.aspx", id);
			// The report type is switched to 1 by its own postback first; the audit that follows
			// reports that no consolidation classes are defined.
			owner.Post("aspx/Audit/ExecAudit.aspx", Fields(period, "DDLReportType", "1", "__EVENTTARGET", "DDLReportType"));
			Assert.Contains("未定义合并分类", owner.Post("aspx/Audit/ExecAudit.aspx", Fields(period, "DDLReportType", "1", "btnAudit", "审核")));
		}

		/// <summary>Opens the page and picks the sample (a change of sample resets the period).</summary>
		private static void Choose(Browser browser, string page, string id)
		{
			browser.Get(page);
			browser.Post(page, "DDLSampleName", id, "__EVENTTARGET", "DDLSampleName");
		}

		/// <summary>
		/// Concatenates two pair lists with first in front, so 6 period entries plus 4 more give
		/// 10.
		/// </summary>
		private static string[] Fields(string[] first, params string[] more)
		{
			string[] all = new string[first.Length + more.Length];
			first.CopyTo(all, 0);
			more.CopyTo(all, first.Length);
			return all;
		}

		[Fact]
		public void AFirmWhoseAuditFailsCannotSubmitOneThatPassesCan()
		{
			string id = Sample(On("T900"), "AUD4");
			Browser failing = On("T902");
			string surface = Report("T902", id, 100, 60, 50);
			// T902's report fails the error formula (50 against 40), so the submit is refused, the
			// page names the formula, and the state afterwards is 2.
			string page = Deal(failing, id, surface, "R");
			Assert.Contains("审核未通过，请检查！", page);
			Assert.Contains("利润=收入-成本", page);
			Assert.Equal("2", Browser.Sql("select State from HB_Report where SurfaceID=" + surface));

			Browser passing = On("T901");
			// T901's values 100, 120 and -20 hold the error formula but fail the warning. The
			// audit passes and sets state 1, and the submit passes, shows the warning and sets
			// state 3.
			surface = Report("T901", id, 100, 120, -20);
			Assert.Contains("审核通过！", Deal(passing, id, surface, "A"));
			Assert.Equal("1", Browser.Sql("select State from HB_Report where SurfaceID=" + surface));
			page = Deal(passing, id, surface, "R");
			Assert.Contains("审核通过！上报成功", page);
			Assert.Contains("警告", page);
			Assert.Equal("3", Browser.Sql("select State from HB_Report where SurfaceID=" + surface));
			passing.Post(passing.Url, "btnClose", "返回");
			Assert.Contains("aspx/Report/PeriodReportList.aspx?SampleID=" + id + "&SType=M", passing.Url);
		}

		[Fact]
		public void OnTheSameDataOneFormulaHoldsAndAnotherFails()
		{
			string id = Sample(On("T900"), "AUD5");
			Report("T903", id, 100, 120, -20);
			AuditResultSystem audit = new AuditResultSystem("server=127.0.0.1;User ID=sa;Password=HBBBSA;database=" + SiteFixture.Account);
			string warning = Browser.Sql("select FormulaID from HB_AuditFormula where SampleID=" + id + " and MsgLayer='0'");
			// The reply names the failed warning formula and then the overall result, True. Once
			// the same formula is raised to level 1, the result becomes False.
			Assert.Equal(warning + ",True", audit.ExecAudit(id, "2024-03-01", "0", new string[] { "T903" }, "A", ""));
			Browser.Sql("update HB_AuditFormula set MsgLayer='1' where FormulaID=" + warning);
			Assert.Equal(warning + ",False", audit.ExecAudit(id, "2024-03-01", "0", new string[] { "T903" }, "A", ""));
			// With C5=100, C6=120 and C7=-20, the left side is 120*(100+20)/100 = 144 and the
			// right side is 120*100/100+120 = 240, so <> holds. With both formulas holding, the
			// reply is "True" alone.
			Browser.Sql("update HB_AuditFormula set FormulaName='C6*(C5-C7)/C5<>C6*C5/C5+C6' where FormulaID=" + warning);
			Assert.Equal("True", audit.ExecAudit(id, "2024-03-01", "0", new string[] { "T903" }, "A", ""));
		}
	}
}
