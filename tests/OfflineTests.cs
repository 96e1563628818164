using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>OFF-1 to OFF-4: export a sample for the offline client, import its upload, the client service, the template export.</summary>
	[Collection("site")]
	public class OfflineTests
	{
		/// <summary>
		/// Cell data of one report: {0} is the sample id and {1} the value of cell C5, named 货币资金
		/// like the alias Sample inserts.
		/// </summary>
		private const string Data = "<NewDataSet><CellData><SampleID>{0}</SampleID><SheetID>1</SheetID><CellCoor>C5</CellCoor><SName>货币资金</SName><Value>{1}</Value></CellData></NewDataSet>";
		private readonly SiteFixture site;
		/// <summary>
		/// Used here only as a codec: CompressString packs test uploads and UncompressString opens
		/// exported files and service replies.
		/// </summary>
		private readonly BinTransSvr.clsBinTransSvr bin = new BinTransSvr.clsBinTransSvr();

		public OfflineTests(SiteFixture site)
		{
			this.site = site;
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T120','Group 12'),('T121','Firm 121'),('T122','Firm 122')");
		}

		private Browser On(string firmCode)
		{
			Browser browser = new Browser(site);
			browser.SignInOn(firmCode);
			return browser;
		}

		/// <summary>A new applied monthly sample of T120 with a format, assigned to T121, whose March 2024 report holds the value; returns its number.</summary>
		private static string Sample(string name, string value)
		{
			// The script runs in one session, so @s keeps the new sample id while last_insert_id()
			// moves on: the firm row takes the id of the HB_SampleOperate row inserted just before
			// it. Passing "', @s, '" as {0} closes the SQL string inside Data, so concat splices
			// the id in: for sample 42 the stored XML holds <SampleID>42</SampleID>.
			Browser.Sql("delete from HB_SampleAttrib where SName='" + name + "'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) "
				+ "values ('T120', '" + name + "', 'M', now(), 'T', uuid(), '1'); set @s = last_insert_id(); insert into HB_CellContent values (@s, 'cell');"
				+ "insert into HB_SampleAlias (SampleAttribID, SName, CellCoor) values (@s, '货币资金', 'C5');"
				+ "insert into HB_SampleOperate (SampleID, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (@s, 'T120', 'T120', now(), '1');"
				+ "insert into HB_SampleOperateFirm values (last_insert_id(), 'T121');"
				+ "insert into HB_Report (SampleID, ReportFirmCode, Period, STimeStamp, ReportNote, SampleData) values (@s, 'T121', '2024-03-01', '1', 'March', concat('"
				+ string.Format(Data, "', @s, '", value) + "'))");
			return Browser.Sql("select SampleAttribID from HB_SampleAttrib where SName='" + name + "'");
		}

		private static string Report(string id, string firmCode)
		{
			// Note and data come as one string so a round trip compares both; with no row the
			// result is empty, which the refusal test checks.
			return Browser.Sql("select concat(ReportNote, ' ', SampleData) from HB_Report where SampleID=" + id + " and ReportFirmCode='" + firmCode + "' and Period='2024-03-01'");
		}

		/// <summary>Exports the sample with T121's March report through the page; returns the file's Base64 content.</summary>
		private string Export(Browser owner, string id)
		{
			string page = "aspx/OffLineClient/ExportFile.aspx";
			owner.Get(page);
			// The includeData checkbox first posts back as its own event target, before the export
			// post fills the firm and period fields.
			owner.Post(page, "__EVENTTARGET", "includeData", "DDLSample", id, "includeData", "on");
			HttpResponseMessage response = ExportResponse(owner, page, id);
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			// The export ends with the browser at the produced file under HBBBClient, fetched
			// again for its raw bytes.
			Assert.Matches("/HBBB/HBBBClient/[^/]+$", response.RequestMessage.RequestUri.ToString());
			return Convert.ToBase64String(response.Content.ReadAsByteArrayAsync().Result);
		}

		private static HttpResponseMessage ExportResponse(Browser owner, string page, string id)
		{
			owner.Post(page, "DDLSample", id, "includeData", "on", "DDLDataFirm", "T121", "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "Button1", "导出");
			// owner.Url is the address the export post ended at, the file's location.
			return owner.Client.GetAsync(owner.Url).Result;
		}

		private static string Import(Browser owner, string fileData)
		{
			owner.Get("aspx/OffLineClient/Import.aspx");
			owner.Post("aspx/OffLineClient/Import.aspx", "txtFileData", fileData, "btnTrans", "导入");
			// The page reports its outcome in the TextBox1 text area; the text is HTML-decoded so
			// messages compare as written.
			return WebUtility.HtmlDecode(Regex.Match(owner.Html, "name=\"TextBox1\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value).Trim();
		}

		private string Compress(string text)
		{
			// The starting value is not used: CompressString sets length to the UTF-8 byte count.
			int length = text.Length;
			return Convert.ToBase64String((byte[])bin.CompressString(text, ref length));
		}

		private static string Soap(Browser browser, string method, params string[] args)
		{
			return browser.Soap("HBBBClient", method, args);
		}

		private static string Login(string account)
		{
			return "<r><FetchAppServer>127.0.0.1</FetchAppServer><OptDate>2024-03-31</OptDate><DataSourceName>default</DataSourceName><AccountID>" + account + "</AccountID></r>";
		}

		[Fact]
		public void ExportsASampleWithItsFormatAndReport()
		{
			string id = Sample("OFF1", "1200.50");
			// 1000000 bytes is the largest result accepted; a larger or unreadable one comes back
			// empty and the asserts fail.
			string file = bin.UncompressString(Export(On("T120"), id), 1000000);
			Assert.Contains("<SampleTable SampleID=\"" + id + "\" SampleName=\"OFF1\">", file);
			Assert.Contains("<SName>货币资金</SName>", file);
			Assert.Contains("<Workbook", file);
			Assert.Contains("<FirmCode>T121</FirmCode>", file);
			Assert.Contains("<Value>1200.50</Value>", file);
		}

		[Fact]
		public void AnExportReadBackByImportGivesTheSameData()
		{
			string id = Sample("OFF2", "77");
			Browser owner = On("T120");
			string before = Report(id, "T121");
			string file = Export(owner, id);
			// Only the report rows go; the import must rebuild T121's row with the same note and
			// data.
			Browser.Sql("delete from HB_Report where SampleID=" + id);
			Assert.Contains("数据已保存。", Import(owner, file));
			Assert.Equal(before, Report(id, "T121"));
		}

		[Fact]
		public void AnUploadForAFirmTheSampleIsNotAssignedToIsRefused()
		{
			string id = Sample("OFF3", "5");
			Browser owner = On("T120");
			// The upload is moved to T122, a firm the sample was not assigned to, and packed
			// again.
			string upload = bin.UncompressString(Export(owner, id), 1000000).Replace("<FirmCode>T121</FirmCode>", "<FirmCode>T122</FirmCode>");
			Assert.Contains("该单位没有收到这个样表或已封存，不能上报。", Import(owner, Compress(upload)));
			Assert.Equal("", Report(id, "T122"));
		}

		[Fact]
		public void ImportRefusesWhatIsNotAnUploadOfTheFirm()
		{
			string other = Sample("OFF4", "5");
			Browser.Sql("update HB_SampleAttrib set FirmCode='T122' where SampleAttribID=" + other);
			Browser owner = On("T120");
			// Four bad inputs, each with its own message: text that is no file, Base64 the import
			// cannot open, a sample id that does not exist, and a sample of another firm.
			Assert.Contains("处理文件出错", Import(owner, "null"));
			Assert.Contains("文件格式错误", Import(owner, "bm90IGNvbXByZXNzZWQ="));
			Assert.Contains("数据内容不正确", Import(owner, Compress("<UFReport><ReportData><SampleID>999999</SampleID></ReportData></UFReport>")));
			Assert.Contains("不包含为本公司上报的数据", Import(owner, Compress("<UFReport><ReportData><SampleID>" + other + "</SampleID></ReportData></UFReport>")));
		}

		[Fact]
		public void TheClientServiceGivesRelationsFormatsAndTakesData()
		{
			string id = Sample("OFF5", "9");
			Browser client = new Browser(site);
			// Substring(5) strips the HBBB_ prefix the sign-in adds back.
			string login = Login(SiteFixture.Account.Substring(5));
			Assert.Contains("<FirmCode>T121</FirmCode><FirmName>Firm 121</FirmName>", bin.UncompressString(Soap(client, "GetRelationData", "username", "", "loginXml", login), 1000000));

			string sample = "<r><FirmSampleTable><FirmCode>T121</FirmCode><FirmName>Firm 121</FirmName><SampleGuid>g</SampleGuid><SampleID>" + id + "</SampleID><SampleType>M</SampleType>"
				+ "<SampleName>OFF5</SampleName><AsignFirmCode>T120</AsignFirmCode><AsignFirmName>Group 12</AsignFirmName><StartPeriod>2024-01-01</StartPeriod><EndPeriod>2024-04-01</EndPeriod></FirmSampleTable></r>";
			string formats = bin.UncompressString(Soap(client, "GetSampleFormatlist", "xmlData", sample, "loginXml", login), 1000000);
			Assert.Contains("<SampleTable SampleID=\"" + id + "\" SampleName=\"OFF5\">", formats);
			// The March report lies between StartPeriod and EndPeriod, so the format list carries
			// it.
			Assert.Contains("<Period>2024-03-01</Period>", formats);

			string upload = "<UFReport><ReportData><SampleID>" + id + "</SampleID><FirmCode>T121</FirmCode><Period>2024-04-01</Period><ReportNote>April</ReportNote><SampleData>"
				+ string.Format(Data, id, "10") + "</SampleData></ReportData></UFReport>";
			Assert.Contains("数据已保存。", Soap(client, "GetDataFromClient", "reportBase64Data", Compress(upload), "loginXml", login));
			// Browser.Sql joins the two columns with a tab: the April upload is stored with state
			// 1 and its note.
			Assert.Equal("1\tApril", Browser.Sql("select State, ReportNote from HB_Report where SampleID=" + id + " and Period='2024-04-01'"));
		}

		[Fact]
		public void TheClientServiceNeedsASignInToAnAccount()
		{
			Browser client = new Browser(site);
			// NOSUCH names no database, so the sign-in is refused; the relation reply still
			// arrives compressed with the error inside, while GetDataFromClient answers in plain
			// text, here after a date that does not parse.
			Assert.Contains("<ErrorMessage>服务器帐套链接出错", bin.UncompressString(Soap(client, "GetRelationData", "username", "", "loginXml", Login("NOSUCH")), 1000000));
			Assert.Contains("服务器帐套链接出错", Soap(client, "GetDataFromClient", "reportBase64Data", "", "loginXml", Login(SiteFixture.Account.Substring(5)).Replace("2024-03-31", "x")));
		}

		[Fact]
		public void AConsolidationSampleNeedsAppliedTradeItemsBeforeExport()
		{
			string id = Sample("OFF6", "5");
			// A draft definition row makes this a consolidation sample, whose export needs applied
			// trade items the owner does not have.
			Browser.Sql("insert into HB_DraftDefine (SampleID, DraftItemName) values (" + id + ", 'x')");
			Browser owner = On("T120");
			owner.Get("aspx/OffLineClient/ExportFile.aspx");
			owner.Post("aspx/OffLineClient/ExportFile.aspx", "DDLSample", id, "Button1", "导出");
			Assert.Contains("本公司没有已应用的往来类科目", owner.Html);

			ReportFirmListData firms = new ReportFirmListData();
			firms.Tables[0].Rows.Add("T121", "Firm 121");
			ConsolidateItemData items = new ConsolidateItemData();
			DataRow item = items.Tables[0].NewRow();
			item["ConsolidateItemCode"] = "1131";
			item["ConsolidateItemName"] = "应收账款";
			items.Tables[0].Rows.Add(item);
			XmlDocument workbook = new XmlDocument();
			workbook.LoadXml("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet /></Workbook>");
			AdditionalSheet sheets = new AdditionalSheet(workbook, firms, items);
			// The workbook's one sheet plus the three named sheets makes four.
			Assert.Equal(4, sheets.AddAdditionalSheets("invest", "sell", "trade").DocumentElement.ChildNodes.Count);
			// The trade sheet gets a reference per firm and item; with one of each it lands in
			// cell C2.
			Assert.Contains("<AdditionalRef Sheet=\"trade\" CellCoor=\"C2\" FirmCode=\"T121\" Item=\"1131\" />", sheets.GetAdditionalRefXml("invest", "sell", "trade"));
		}

		[Fact]
		public void ExportsTheTemplateDataFile()
		{
			string id = Sample("OFF7", "5");
			Browser owner = On("T120");
			// ExportTemplate.aspx sits under /Tmp/ beside the HBBB application, so it is fetched
			// by a relative path and posted to an absolute URL built from BaseUrl.
			string page = owner.BaseUrl.Replace("/HBBB/", "/Tmp/ExportTemplate.aspx?sampleID=" + id);
			owner.Get("../Tmp/ExportTemplate.aspx?sampleID=" + id);
			Assert.Contains("<option selected=\"selected\" value=\"" + id + "\">OFF7</option>", owner.Html);
			Assert.Contains("导出成功", owner.Post(page, "drpSample", id, "Btn_Export", "导出"));
			XmlDocument file = new XmlDocument();
			// The page writes new.xml into the application's Tmp folder, read here from the test
			// run's copy of the application.
			file.Load(Path.Combine(site.Root, ".run-test", "app", "Tmp", "new.xml"));
			string sections = "";
			foreach (XmlNode section in file.DocumentElement.ChildNodes)
			{
				sections += section.Name + " ";
			}
			Assert.Equal("SampleEditData DraftDefineData ConsolidateItem EliminationRelate ", sections);
			Assert.Equal(id, file.SelectSingleNode("/root/SampleEditData/*/SampleAlias/SampleAttribID").InnerText);
		}
	}
}
