/*
 * Each test works on a firm code of its own. OnNewFirm clears that firm's sample and template rows
 * straight in the database, makes sure the firm row exists, and signs a fresh Browser in on it, so
 * tests sharing the one running site don't see each other's samples. Pages are driven by a Get
 * followed by a Post, because Browser.Post resends the hidden state of the page fetched last. The
 * services are called through Browser.Soap. Results are checked both in the returned HTML and by
 * reading rows back with Browser.Sql. Optimistic-lock stamps taken from the database or from
 * service replies are carried from one save into the next.
 */
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>SAM-1 to SAM-9 through the running site: the pages by postback, the web services by SOAP.</summary>
	[Collection("site")]
	public class SampleTests
	{
		/// <summary>
		/// The shared running site of the "site" collection; every Browser a test opens is built on
		/// it.
		/// </summary>
		private readonly SiteFixture site;

		/// <summary>
		/// xUnit hands in the one SiteFixture of the "site" collection, so the site is started once
		/// for all these tests and not once per test.
		/// </summary>
		public SampleTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>A firm of its own, without samples, with the demo user's session on it.</summary>
		private Browser OnNewFirm(string firmCode)
		{
			// The two deletes remove samples and templates left by an earlier run; insert ignore
			// adds the firm row only when it is missing, so the call can be repeated.
			Browser.Sql("delete from HB_SampleAttrib where FirmCode='" + firmCode + "'; delete from HB_SampleTemplate where FirmCode='" + firmCode
				+ "'; insert ignore into HB_Firm (FirmCode, FirmName) values ('" + firmCode + "', 'Firm " + firmCode + "')");
			// A new Browser starts with an empty cookie jar, so this session is separate from
			// every other test's.
			Browser browser = new Browser(site);
			browser.SignInOn(firmCode);
			return browser;
		}

		/// <summary>
		/// Fetches the add page first so the Post carries its view state, then submits a name, a
		/// type and a fixed description with the save button; returns the reply HTML, which callers
		/// search for the saved or validation message.
		/// </summary>
		private static string AddSample(Browser browser, string name, string type)
		{
			browser.Get("aspx/Sample/AddSampleAttrib.aspx");
			return browser.Post("aspx/Sample/AddSampleAttrib.aspx", "ModuleSampleAttrib$txtSampleName", name, "ModuleSampleAttrib$lstType", type,
				"ModuleSampleAttrib$txtDescribe", "说明", "BtnSave", "保存");
		}

		/// <summary>
		/// Sql prints the trimmed output, so this is the ID as text, or an empty string when no
		/// sample of that firm has the name.
		/// </summary>
		private static string Id(string firmCode, string name)
		{
			return Browser.Sql("select SampleAttribID from HB_SampleAttrib where FirmCode='" + firmCode + "' and SName='" + name + "'");
		}

		/// <summary>
		/// Reads one column of one sample row as text; for example, Sample(id, "Apply") gives "F",
		/// "T" or "U" in the state checks below.
		/// </summary>
		private static string Sample(string id, string column)
		{
			return Browser.Sql("select " + column + " from HB_SampleAttrib where SampleAttribID=" + id);
		}

		/// <summary>Clicks the image button number <paramref name="button"/> of the grid row <paramref name="row"/> (from 1).</summary>
		private static string Click(Browser browser, string page, string grid, int row, int button)
		{
			// Both ordinals are padded to two digits, so grid "SampleAttribTable", row 1, button 3
			// gives "SampleAttribTable$Table$ctl01$ctl03".
			string name = grid + "$Table$ctl" + row.ToString("00") + "$ctl" + button.ToString("00");
			// An image input submits its click as name.x and name.y fields; the view state comes
			// from the page fetched before, so callers Get the page once ahead of the first click.
			return browser.Post(page, name + ".x", "1", name + ".y", "1");
		}


		private static string Hidden(string html, string name)
		{
			// Takes the value attribute of the first element with that name and HTML-decodes it,
			// because the pages put XML into hidden inputs entity-encoded; a failed match yields
			// an empty string.
			return WebUtility.HtmlDecode(Regex.Match(html, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
		}

		/// <summary>Requests what an editor page requests on closing (hbbb.js): ClearSampleLock.aspx with the function code the page
		/// names and the sample's GUID from its assistant data.</summary>
		private static void CloseEditor(Browser browser, string html)
		{
			// Checks that the page really wires up the close handler before imitating what that
			// handler does.
			Assert.Contains("onclick=\"HbbbSampleEditorClose();\"", html);
			// The function code is the argument of the HbbbSampleEditor('...') call in the page,
			// and the GUID is the text of the Key="SampleGUID" item inside the decoded
			// txtPageBaseHideInput value.
			browser.Get("ClearSampleLock.aspx?FuncCode=" + Regex.Match(html, "HbbbSampleEditor\\('([^']*)'\\)").Groups[1].Value
				+ "&FuncData=" + Regex.Match(Hidden(html, "txtPageBaseHideInput"), "Key=\"SampleGUID\">([^<]*)<").Groups[1].Value);
		}

		/// <summary>Saves a sheet, two aliases and a formula of a sample through SampleAttribService; returns the new stamp.</summary>
		private static string SaveFormat(Browser browser, string id, string cell, string stamp = null)
		{
			// Without a given stamp, the current one is read from the edit data reply, which ends
			// "...TimeStamp<stamp>"; element 1 of the split is the part after the first marker.
			stamp = stamp ?? browser.Soap("SampleAttribService", "GetSampleEditData", "sampleAttribID", id, "connectionString", "").Split(new string[] { "TimeStamp" }, StringSplitOptions.None)[1];
			// The cell goes as base64 of its UTF-8 bytes, and the sheet, alias and formula lists
			// go as XML text, which Soap entity-encodes into the envelope. The reply is the new
			// stamp, or null when the service refuses an old stamp.
			return browser.Soap("SampleAttribService", "UpdateSampleEditDataByList", "sampleID", id, "xmlData", Convert.ToBase64String(Encoding.UTF8.GetBytes(cell)),
				"timeStamp", stamp, "sheetList", "<SheetAttribData><SheetAttrib SheetAttribID=\"\" SName=\"利润表\" SOrder=\"1\" Symbol=\"H\" CaleOrder=\"1\"/></SheetAttribData>",
				"aliasList", "<AliasData><Alias SName=\"收入\" CellCoor=\"C5\" SType=\"D\"/><Alias SName=\"成本\" CellCoor=\"C6\" SType=\"D\"/></AliasData>",
				"formulaList", "<SampleFormulaData><SampleFormula FType=\"A\" Content=\"成本=收入*0.6\"/></SampleFormulaData>");
		}

		/// <summary>
		/// One sample goes through validation, add, rename, detail view, the state button and
		/// deletion; a second, never-applied sample is the one that can be deleted.
		/// </summary>
		[Fact]
		public void DefineModifyViewApplySuspendAndDeleteSamples()
		{
			Browser browser = OnNewFirm("S01");
			// An empty name must bring the validation message and not a save.
			Assert.Contains("请输入样表名称。", AddSample(browser, "", "M"));
			Assert.Contains("保存成功。", AddSample(browser, "资产负债表", "M"));
			Assert.Contains("保存成功。", AddSample(browser, "利润表", "Y"));
			string id = Id("S01", "资产负债表");
			// A new sample starts at "F"; the state button below moves it to "T" and "U".
			Assert.Equal("F", Sample(id, "Apply"));

			browser.Get("aspx/Sample/ModifySampleAttrib.aspx?SampleAttribID=" + id);
			// Posting to browser.Url, the address the modify page ended on, keeps the query string
			// with the ID.
			Assert.Contains("保存成功。", browser.Post(browser.Url, "ModuleSampleAttrib$txtSampleName", "月度资产负债表", "ModuleSampleAttrib$lstType", "M",
				"ModuleSampleAttrib$txtDescribe", "改过", "BtnSave", "保存"));
			// The detail page shows the new name in a read-only field, so the rename reached the
			// stored row.
			Assert.Contains("value=\"月度资产负债表\" size=\"40\" maxlength=\"50\" readonly=\"ReadOnly\"", browser.Get("aspx/Sample/DetailSampleAttrib.aspx?SampleAttribID=" + id));

			// The state button: unused → applied → suspended → applied again; neither can be deleted here.
			string list = browser.Get("aspx/Sample/SampleAttribList.aspx");
			Assert.Contains("月度资产负债表", list);
			// Button 3 is the state button; the Apply value read next shows that row 1 is this
			// sample and row 2 is the other one.
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			Assert.Equal("T", Sample(id, "Apply"));
			// Button 0 is the delete button; an applied sample stays, and the page gives the
			// reason.
			Assert.Contains("已应用的样表不能在这里删除", Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 0));
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			Assert.Equal("U", Sample(id, "Apply"));
			Assert.Contains("停用的样表不能在这里删除", Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 0));
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			Assert.Equal("T", Sample(id, "Apply"));

			// The unused one is deleted.
			Assert.Contains("样表已删除。", Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 2, 0));
			// Only the applied sample is left for the firm.
			Assert.Equal("1", Browser.Sql("select count(*) from HB_SampleAttrib where FirmCode='S01'"));
		}

		/// <summary>
		/// A save built from a copy of the modify page older than the last save must be refused.
		/// </summary>
		[Fact]
		public void AChangeWithAnOldStampIsRefused()
		{
			Browser browser = OnNewFirm("S02");
			AddSample(browser, "资产负债表", "M");
			string id = Id("S02", "资产负债表");
			browser.Get("aspx/Sample/ModifySampleAttrib.aspx?SampleAttribID=" + id);
			// Keeps the first page's HTML, whose hidden fields carry the state as it was loaded.
			string stale = browser.Html;
			browser.Post(browser.Url, "ModuleSampleAttrib$txtSampleName", "一", "ModuleSampleAttrib$lstType", "M", "ModuleSampleAttrib$txtDescribe", "", "BtnSave", "保存");
			// Restoring Html makes the next Post send the old view state and hidden input again,
			// as a second open window would.
			browser.Html = stale;
			Assert.Contains("保存失败", browser.Post(browser.Url, "ModuleSampleAttrib$txtSampleName", "二", "ModuleSampleAttrib$lstType", "M",
				"ModuleSampleAttrib$txtDescribe", "", "BtnSave", "保存"));
			// The name from the first save survives.
			Assert.Equal("一", Sample(id, "SName"));
		}

		[Fact]
		public void TheSampleServiceHandsBackWhatItSaved()
		{
			Browser browser = OnNewFirm("S03");
			AddSample(browser, "利润表", "Y");
			string id = Id("S03", "利润表");
			// The cell editor page carries the sample type as an assistant item; the HTML is
			// decoded because the item sits entity-encoded in a hidden field.
			Assert.Contains("<Item Kind=\"Assistant\" Section=\"SampleAttrib\" Key=\"SampleAttribType\">Y</Item>",
				WebUtility.HtmlDecode(browser.Get("aspx/Sample/SampleCell.aspx?SampleAttribID=" + id + "&SampleType=Y")));

			// The stamp stored when the sample was created; passing it explicitly skips
			// SaveFormat's lookup through the service.
			string first = Sample(id, "SampleAttribStamp");
			string stamp = SaveFormat(browser, id, "cell file", first);
			// The stamp the service returns is the one now stored in the row.
			Assert.Equal(stamp, Sample(id, "SampleAttribStamp"));
			string loaded = browser.Soap("SampleAttribService", "GetSampleEditData", "sampleAttribID", id, "connectionString", "");
			Assert.Contains("SName=\"利润表\" SOrder=\"1\" Symbol=\"H\"", loaded);
			// The edit data ends with "|", the base64 cell, "TimeStamp" and the stamp, the same
			// layout SaveFormat parses.
			Assert.EndsWith("|" + Convert.ToBase64String(Encoding.UTF8.GetBytes("cell file")) + "TimeStamp" + stamp, loaded);
			// The mariadb -B output separates columns with tabs, so FType "A" and the content read
			// back as "A\t...".
			Assert.Equal("A\t成本=收入*0.6", Browser.Sql("select FType, Content from HB_SampleFormula where SampleAttribID=" + id));

			// A save with the old stamp changes nothing; the cell alone saves with the new one.
			Assert.Null(SaveFormat(browser, id, "other", first));
			// The cell-only save takes the current stamp and returns a new one.
			string cellStamp = browser.Soap("SampleAttribService", "UpdateSampleCellByCellDataAndTimeStamp", "sampleID", id,
				"xmlData", Convert.ToBase64String(Encoding.UTF8.GetBytes("cell two")), "timeStamp", stamp);
			// This reply has no sheet part: it is only the cell, the marker and the stamp.
			Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("cell two")) + "TimeStamp" + cellStamp,
				browser.Soap("SampleAttribService", "GetSampleCellAndTimeStampData", "sampleAttribID", id));
		}

		[Fact]
		public void ANewSampleWithoutAFormatPreviewsOpensAndExports()
		{
			Browser browser = OnNewFirm("S09");
			AddSample(browser, "利润表", "Y");
			string id = Id("S09", "利润表");
			// Called before any format has been saved, this must answer without a SOAP fault,
			// which Soap asserts; its result is not checked.
			browser.Soap("SampleAttribService", "GetCellFormatXmlString", "sampleAttribID", id);
			// Even without a format, the edit data ends in the stamp stored for the new sample.
			Assert.EndsWith("TimeStamp" + Sample(id, "SampleAttribStamp"), browser.Soap("SampleAttribService", "GetSampleEditData", "sampleAttribID", id, "connectionString", ""));
			browser.Get("aspx/Sample/SampleAttribList.aspx");
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			browser.Get("aspx/OffLineClient/ExportFile.aspx");
			browser.Post("aspx/OffLineClient/ExportFile.aspx", "DDLSample", id, "Button1", "导出");
			// The export ends on a file under HBBB/HBBBClient; HttpClient followed the redirect,
			// so Url is that file's address.
			Assert.Matches("/HBBB/HBBBClient/[^/]+$", browser.Url);
		}

		[Fact]
		public void DeleteAUsedSampleWithItsData()
		{
			Browser browser = OnNewFirm("S04");
			AddSample(browser, "利润表", "Y");
			string id = Id("S04", "利润表");
			SaveFormat(browser, id, "cell");
			browser.Get("aspx/Sample/SampleAttribList.aspx");
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			// The rows a used sample has in other tables are written directly. last_insert_id()
			// refers each time to the insert just before, tying the firm row to the assignment and
			// the audit result to the audit formula.
			Browser.Sql("insert into HB_SampleOperate (SampleID, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (" + id + ", 'S04', 'S04', now(), '1');"
				+ "insert into HB_SampleOperateFirm values (last_insert_id(), 'S04');"
				+ "insert into HB_Report (SampleID, ReportFirmCode, Period, STimeStamp) values (" + id + ", 'S04', '2023-01-01', '1'), (" + id + ", 'S04', '2024-01-01', '1');"
				+ "insert into HB_AuditFormula (SampleID, FormulaName, Stamp) values (" + id + ", '收入=成本', '1');"
				+ "insert into HB_AuditResult (SampleID, Period, FirmCode, FormulaID, IsPass, AuditDate) values (" + id + ", '2024-01-01', 'S04', last_insert_id(), 'N', now())");
			// Read before the delete, because HB_SampleOperateFirm rows are found by this ID and
			// not by the sample's.
			string operate = Browser.Sql("select SampleOperateID from HB_SampleOperate where SampleID=" + id);

			Assert.Contains("利润表", browser.Get("aspx/Sample/DeleteUsedSample.aspx"));
			// Deleting row 1 removes the sample from the list in the reply.
			Assert.DoesNotContain("利润表", Click(browser, "aspx/Sample/DeleteUsedSample.aspx", "UsedSampleList", 1, 0));
			Assert.Equal("0", Browser.Sql("select count(*) from HB_SampleAttrib where SampleAttribID=" + id));
			// Summing the counts of all the related tables makes one check cover them all: any
			// leftover row makes the total non-zero.
			Assert.Equal("0", Browser.Sql("select (select count(*) from HB_SheetAttrib where SampleAttribID=" + id + ") + (select count(*) from HB_CellContent where SampleAttribID=" + id + ")"
				+ " + (select count(*) from HB_SampleOperate where SampleID=" + id + ") + (select count(*) from HB_SampleOperateFirm where SampleOperateID=" + operate + ")"
				+ " + (select count(*) from HB_Report where SampleID=" + id + ") + (select count(*) from HB_AuditFormula where SampleID=" + id + ")"
				+ " + (select count(*) from HB_AuditResult where SampleID=" + id + ")"));
		}

		[Fact]
		public void DefineDraftIndexesAndFormulasThroughTheServices()
		{
			Browser browser = OnNewFirm("S05");
			AddSample(browser, "利润表", "Y");
			string id = Id("S05", "利润表");
			SaveFormat(browser, id, "cell");
			browser.Get("aspx/Sample/SampleAttribList.aspx");
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			// The editor URLs carry the sample's GUID, which is also the key ClearSampleLock
			// releases.
			string guid = Sample(id, "SampleGuid");

			// SAM-4: the draft is saved and handed back; the editor page gets it with the sheet and the aliases.
			string draft = "<DraftDefineData><DraftDefine DraftDefineID=\"\" DraftItemName=\"收入\" AliasName=\"收入\" SName=\"利润表\" CellCoor=\"C5\" ShowType=\"Y\""
				+ " ColidateItemCode=\"6001\" ColidateItemName=\"营业收入\" ColidateDirection=\"D\" IsFormulaCell=\"N\"/></DraftDefineData>";
			// The service answers "true" as text on success.
			Assert.Equal("true", browser.Soap("DefineDraftService", "UpdateSampleDefineDraftAndInvestFetchData", "sampleID", id, "defineDraftList", draft,
				"investFetchList", "<InvestFetchData><InvestFetch ItemID=\"\" SampleID=\"" + id + "\" ConsolidateItemCode=\"1511\" AliasName=\"收入\" CellCoor=\"C5\" Type=\"I\"/></InvestFetchData>"));
			Assert.StartsWith("<DraftDefineData><DraftDefine DraftDefineID=", browser.Soap("DefineDraftService", "GetSampleDefinedDraftDataBySampleID", "sampleID", id));
			Assert.Contains("DraftItemName=\"收入\" AliasName=\"收入\" SName=\"利润表\" CellCoor=\"C5\" ShowType=\"Y\" ColidateItemCode=\"6001\"",
				browser.Soap("DefineDraftService", "GetSampleDefinedDraftDataBySampleID", "sampleID", id));
			string page = browser.Get("aspx/Sample/DefineSampleDraft.aspx?SampleAttribID=" + id + "&SampleName=x&SampleGUID=" + guid);
			// The page turns stored values into display form: ShowType "Y" shows as "1", the item
			// code and name are joined with a space, and direction "D" becomes its label.
			Assert.Contains("<DraftDefine DraftItemName=\"收入\" CellCoor=\"C5\" ShowType=\"1\" ColidateItem=\"6001 营业收入\" ColidateDirection=\"贷\" />", Hidden(page, "txtXmlData"));
			// C6 is the cell of the alias on the left of the formula SaveFormat stored, listed
			// with a trailing "&".
			Assert.Equal("C6&", Hidden(page, "txtFormulaList"));
			// The invest-fetch row comes back with an empty item name beside the given code.
			Assert.Contains("ConsolidateItemCode=\"1511\" ConsolidateItemName=\"\" AliasName=\"收入\"", Hidden(page, "txtInvestFetchList"));
			// Releases the lock the editor page took, the same request CloseEditor builds from a
			// page.
			browser.Get("ClearSampleLock.aspx?FuncCode=DefineSampleDraft&FuncData=" + guid);

			// SAM-5: a basic index.
			Assert.Equal("true", browser.Soap("SampleAttribService", "UpdateSampleDefinedIndexData", "sampleID", id, "operateType", "Basic",
				"definedIndexList", "<BasicIndexData><BasicIndex SheetID=\"1\" BasicIndexName=\"营业收入\" BasicIndexCellCoor=\"C5\" BasicIndexAlias=\"收入\"/></BasicIndexData>"));
			page = browser.Get("aspx/Sample/DefineBasicIndex.aspx?SampleID=" + id + "&SampleName=x&SampleGUID=" + guid);
			Assert.Contains("BasicIndexName=\"营业收入\" BasicIndexCellCoor=\"C5\" BasicIndexAlias=\"收入\"", Hidden(page, "txtIndexData"));
			browser.Get("ClearSampleLock.aspx?FuncCode=DefineBasicIndex&FuncData=" + guid);

			// SAM-7: the formulas, with their type worked out on saving.
			Assert.Equal("true", browser.Soap("SampleAttribService", "UpdateSampleFormula", "sampleID", id,
				"xmlFormulaStr", "<SampleFormulaData><SampleFormula><Content>收入=成本+利润</Content></SampleFormula></SampleFormulaData>"));
			page = browser.Get("aspx/DefineFormula/DefineFormula.aspx?SampleID=" + id + "&SampleGUID=" + guid);
			// The formula was saved without an FType; the page shows the type worked out on saving
			// as "A".
			Assert.Contains("<FType>A</FType>", Hidden(page, "txtFormulaData"));
			Assert.Contains("<Content>收入=成本+利润</Content>", Hidden(page, "txtFormulaData"));
			// The two aliases SaveFormat stored, as cell,name pairs joined by ";".
			Assert.Equal("C5,收入;C6,成本", Hidden(page, "txtAliasToCoor"));
		}

		[Fact]
		public void ASecondUserIsRefusedTheLockUntilItIsReleased()
		{
			Browser browser = OnNewFirm("S06");
			AddSample(browser, "利润表", "Y");
			string id = Id("S06", "利润表");
			browser.Get("aspx/Sample/SampleAttribList.aspx");
			Click(browser, "aspx/Sample/SampleAttribList.aspx", "SampleAttribTable", 1, 3);
			// One query string serves all four editors and gives the ID under both parameter names
			// they read.
			string query = "?SampleID=" + id + "&SampleAttribID=" + id + "&SampleGUID=" + Sample(id, "SampleGuid");
			Browser other = new Browser(site);
			other.SignIn();

			// Each editor keeps the sample from the other user until it is closed.
			foreach (string url in new string[] { "aspx/DefineFormula/DefineFormula.aspx", "aspx/Sample/DefineSampleDraft.aspx",
				"aspx/Sample/DefineBasicIndex.aspx", "aspx/Sample/DefineComplexIndex.aspx" })
			{
				string page = browser.Get(url + query);
				// While the first session has the editor open, the second is sent to
				// SampleLockError.aspx with the in-use message.
				Assert.Contains("正在定义此样表的", other.Get(url + query));
				Assert.Contains("SampleLockError.aspx", other.Url);
				// Closing releases the lock, so the second session's next open succeeds; it then
				// closes too, leaving the sample free for the next editor in the loop.
				CloseEditor(browser, page);
				page = other.Get(url + query);
				Assert.Contains(url, other.Url);
				CloseEditor(other, page);
			}
		}

		[Fact]
		public void MaintainSampleTemplates()
		{
			Browser browser = OnNewFirm("S07");
			browser.Get("aspx/SampleTemplate/AddSampleTemplate.aspx");
			Assert.Contains("保存成功。", browser.Post("aspx/SampleTemplate/AddSampleTemplate.aspx", "txtName", "我的模板", "BtnSave", "保存"));
			string id = Browser.Sql("select SampleTemplateID from HB_SampleTemplate where FirmCode='S07'");

			// Rename through the list's link, then save a cell file through the service.
			string list = browser.Get("aspx/SampleTemplate/SampleTemplateList.aspx");
			// The rename link sits in an onclick window.open call with &#39; quotes; the regex
			// takes the relative URL up to the closing quote and decodes it.
			string rename = WebUtility.HtmlDecode(Regex.Match(list, "window.open\\(&#39;(AddSampleTemplate.aspx\\?TemplateID=" + id + "[^,]*)&#39;,").Groups[1].Value);
			browser.Get("aspx/SampleTemplate/" + rename);
			Assert.Contains("保存成功。", browser.Post(browser.Url, "txtName", "模板二", "BtnSave", "保存"));
			// This reply is "<cell>&<stamp>", so element 1 is the stamp.
			string stamp = browser.Soap("SampleAttribService", "GetSampleTemplateCellFormatXmlString", "sampleTemplateID", id).Split('&')[1];
			string cell = Convert.ToBase64String(Encoding.UTF8.GetBytes("template cells"));
			string newStamp = browser.Soap("SampleAttribService", "UpdateSampleTemplateCellContent", "sampleTemplateID", id, "cellContent", cell, "templateStamp", stamp);
			Assert.Equal(cell + "&" + newStamp, browser.Soap("SampleAttribService", "GetSampleTemplateCellFormatXmlString", "sampleTemplateID", id));
			// Reusing the old stamp now fails, and this service reports that as text starting
			// "Exception&" instead of a SOAP fault.
			Assert.StartsWith("Exception&", browser.Soap("SampleAttribService", "UpdateSampleTemplateCellContent", "sampleTemplateID", id, "cellContent", cell, "templateStamp", stamp));
			// Saves a copy under another name, which the picker must then offer.
			Assert.Equal("true", browser.Soap("SampleAttribService", "InsertSampleTemplateData", "tName", "另存", "cellContent", cell, "firmCode", "S07"));

			// The picker leaves out the given template and hands back the chosen one.
			string picker = browser.Get("aspx/SampleTemplate/SelectSampleTemplate.aspx?TemplateID=" + id);
			// The template named in TemplateID is left out of the picker.
			Assert.DoesNotContain("模板二", picker);
			Assert.Contains("另存", picker);
			// Choosing row 1 answers with script that sets window.returnValue for the opener.
			Assert.Contains("window.returnValue", Click(browser, "aspx/SampleTemplate/SelectSampleTemplate.aspx", "SampleTemplateTable", 1, 0));

			// The system template (first row) is not deleted, the firm's own is.
			list = browser.Get("aspx/SampleTemplate/SampleTemplateList.aspx");
			Assert.Contains("模板二", list);
			// Row 1 is the system template, and its delete is refused.
			Assert.Contains("系统模板不能删除。", Click(browser, "aspx/SampleTemplate/SampleTemplateList.aspx", "SampleTemplateTable", 1, 0));
			Assert.DoesNotContain("模板二", Click(browser, "aspx/SampleTemplate/SampleTemplateList.aspx", "SampleTemplateTable", 2, 0));
			// There is still exactly one system template.
			Assert.Equal("1", Browser.Sql("select count(*) from HB_SampleTemplate where Type='S'"));
		}

		[Fact]
		public void TheGuideMakesTheFirstReportFromTheBuiltInTemplateOnce()
		{
			Browser browser = OnNewFirm("S08");
			browser.Get("aspx/Template/GuideChoice.aspx");
			Assert.Contains("已用内置模板建立并应用了样表。", browser.Post("aspx/Template/GuideChoice.aspx", "txtSampleName", "合并资产负债表", "lstType", "M",
				"txtDescribe", "", "BtnExcute", "建立样表"));
			string id = Id("S08", "合并资产负债表");
			Assert.Equal("T", Sample(id, "Apply"));
			// The built-in template brings three draft items and one formula.
			Assert.Equal("3", Browser.Sql("select count(*) from HB_DraftDefine where SampleID=" + id));
			Assert.Equal("资产合计=货币资金+应收账款", Browser.Sql("select Content from HB_SampleFormula where SampleAttribID=" + id));
			// A second visit finds that the firm already has a sample and shows the form disabled.
			Assert.Contains("本单位已有样表", browser.Get("aspx/Template/GuideChoice.aspx"));
			Assert.Contains("disabled=\"disabled\"", browser.Html);
		}
	}
}
