/*
 * Exercises the consolidation run end to end, through the running site and directly through the
 * business facade and queue classes, on rows that Seed writes into the account and system
 * databases. Each fact calls Seed first, which rebuilds the RUN sample with a fresh sort, instance
 * and voucher, and then signs in on T950. Value and Assistant pull cell values and page assistant
 * data out of the XML and HTML that come back. The queue fact clears waiting tasks and time
 * windows in the shared system database, so it relies on the site collection keeping these tests
 * from running alongside each other.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.QueueSystem;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>RUN-1 to RUN-10: the consolidation run and its queries, totals, the task queue, its order and time windows.</summary>
	[Collection("site")]
	public class RunTests
	{
		private readonly SiteFixture site;
		/// <summary>
		/// Path prefix of the consolidation pages, relative to the site root.
		/// </summary>
		private const string C = "aspx/Consolidation/";
		/// <summary>
		/// Connection strings for the fixture's account database and for the system database that
		/// holds the task queue. ConsolidateSystem, TaskManageSystem and TaskQueue are built on
		/// them directly, beside the site.
		/// </summary>
		private static readonly string Acc = "server=127.0.0.1;User ID=sa;Password=HBBBSA;database=" + SiteFixture.Account + ";Connection Reset=FALSE";
		private const string Sys = "server=127.0.0.1;User ID=sa;Password=HBBBSA;database=UFSYSTEM;Connection Reset=FALSE";

		public RunTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>
		/// Firms T950-T952, a monthly sample with sheet BS whose draft gives C5 (应收账款) item 1122 debit and C6 (应付账款) item 2202 credit;
		/// April reports: T951 C5 100, T952 C5 30 and C6 90, T950 C5 5 (C7 合计=应收账款+应付账款 their sum); an instance of the three with the demo user's work parameters and a
		/// valid voucher Dr 2202 90 / Cr 1122 90. Returns "sample,instance,sort".
		/// </summary>
		private static string Seed()
		{
			// The XML is spliced into concat('...') in the report inserts. Each ', @b, ' piece
			// closes the SQL literal and inserts the session variable @b, the new sheet's ID. C7
			// is the sum of C5 and C6: for T952, 30 + 90 gives 120.
			Func<string, string, string> cells = (c5, c6) => "<NewDataSet><CellData><SheetID>' , @b, '</SheetID><CellCoor>C5</CellCoor><SName>应收账款</SName><Value>" + c5
				+ "</Value></CellData><CellData><SheetID>', @b, '</SheetID><CellCoor>C6</CellCoor><SName>应付账款</SName><Value>" + c6
				+ "</Value></CellData><CellData><SheetID>', @b, '</SheetID><CellCoor>C7</CellCoor><SName>合计</SName><Value>" + (int.Parse(c5) + int.Parse(c6)) + "</Value></CellData></NewDataSet>";
			// One batch, in which order matters. The old RUN sample is deleted first, and each new
			// ID is captured into @s, @b, @c or @i right after its insert so later rows can point
			// at it. The demo user's work parameters are replaced so the consolidation page opens
			// on this instance.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T950','Group 9'),('T951','Firm 91'),('T952','Firm 92'); insert ignore into HB_UserFirm values ('demo','T950','0'); "
				+ "delete from HB_SampleAttrib where SName='RUN'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) values ('T950','RUN','M',now(),'T',uuid(),'1'); "
				+ "set @s = last_insert_id(); insert into HB_SheetAttrib (SampleAttribID, SName, SOrder) values (@s, 'BS', 1); set @b = last_insert_id(); "
				+ "insert into HB_DraftDefine (SampleID, DraftItemName, AliasName, SName, CellCoor, ColidateItemCode, ColidateItemName, ColidateDirection) values "
				+ "(@s,'应收账款','应收账款','BS','C5','1122','应收账款','J'),(@s,'应付账款','应付账款','BS','C6','2202','应付账款','D'); "
				+ "insert into HB_SampleAlias (SampleAttribID, SName, CellCoor) values (@s,'应收账款','C5'),(@s,'应付账款','C6'),(@s,'合计','C7'); "
				+ "insert into HB_SampleFormula (SampleAttribID, FType, Content) values (@s,'A','合计=应收账款+应付账款'); "
				+ "insert into HB_SampleOperate (SampleID, OperateType, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (@s,'A','T950','T950',now(),'1'); "
				+ "insert into HB_SampleOperateFirm select last_insert_id(), FirmCode from HB_Firm where FirmCode between 'T950' and 'T952'; "
				+ "insert into HB_Report (SampleID, ReportFirmCode, Period, State, STimeStamp, SampleData) values (@s,'T950','2024-04-01','3','s0',concat('" + cells("5", "0") + "')),"
				+ "(@s,'T951','2024-04-01','3','s1',concat('" + cells("100", "0") + "')),(@s,'T952','2024-04-01','3','s2',concat('" + cells("30", "90") + "')); "
				+ "insert into HB_ConsolidateSort (FirmCode, SampleID, SortName, SortStamp) values ('T950', @s, 'S9', '1'); set @c = last_insert_id(); "
				+ "insert into HB_ConsolidateInstance (FirmCode, SampleID, SortID, During, FatherFirmCode, FatherFirmName, InstanceStamp) values ('T950', @s, @c, '2024-04-01', 'T950', 'Group 9', '1'); "
				+ "set @i = last_insert_id(); insert into HB_ConsolidateInstanceSon values (@i,'T950','Group 9','s0'),(@i,'T951','Firm 91','s1'),(@i,'T952','Firm 92','s2'); "
				+ "delete from HB_ConsolidateWorkPara where UserCode='demo'; delete from HB_ConsolidateWorkParaSon where UserCode='demo'; "
				+ "insert into HB_ConsolidateWorkPara values ('demo','T950',@s,@c,'S9',@i,'2024-04-01','T950','Group 9'); "
				+ "insert into HB_ConsolidateWorkParaSon values ('demo','T950','Group 9','s0'),('demo','T951','Firm 91','s1'),('demo','T952','Firm 92','s2'); "
				+ "insert into HB_EliminationVoucher (SampleID, ConsolidateInstanceID, VoucherCode, VoucherSort, FirmCode, VoucherTimeStamp) values (@s, @i, '1', 'M', 'T950', '1'); "
				+ "insert into HB_EliminationVoucherItem (EliminationVoucherID, ConsolidateItemCode, DebtorMoney, LenderMoney) values (last_insert_id(),'2202',90,0),(last_insert_id(),'1122',0,90)");
			// Picks the newest T950 instance, which is the one just inserted, even when instances
			// from earlier runs remain.
			return Browser.Sql("select concat(SampleID, ',', ID, ',', SortID) from HB_ConsolidateInstance where FirmCode='T950' order by ID desc limit 1");
		}

		/// <summary>
		/// Takes the text between the first &lt;Value&gt; after the cell's coordinate and the next
		/// &lt;/Value&gt;. For C5 of the consolidated report this gives "45".
		/// </summary>
		private static string Value(string xml, string coor)
		{
			int i = xml.IndexOf("<CellCoor>" + coor + "</CellCoor>");
			int v = xml.IndexOf("<Value>", i) + 7;
			return i < 0 ? null : xml.Substring(v, xml.IndexOf("</Value>", v) - v);
		}

		/// <summary>A value the page keeps in its assistant data (PageBase's hidden field), as the page's script reads it.</summary>
		private static string Assistant(string html, string key)
		{
			// The hidden field sits HTML-encoded in the page, so the pattern matches encoded
			// quotes and takes the value up to the next encoded '<', then decodes it.
			return WebUtility.HtmlDecode(Regex.Match(html, "Key=&quot;" + key + "&quot;>(.*?)&lt;").Groups[1].Value);
		}


		[Fact]
		public void TheConsolidationSumsTheFirmsLessEliminationsAndIsQueriedDraftedAndChecked()
		{
			string[] ids = Seed().Split(',');
			Browser b = new Browser(site);
			b.SignInOn("T950");
			string page = b.Get(C + "Consolidation.aspx");
			Assert.Contains("Firm 92", page);
			// Pressing the consolidate button with calculation type 0 runs the consolidation at
			// once; the page then reports completion.
			Assert.Contains("合并计算完成", b.Post(C + "Consolidation.aspx", "RadCalcType", "0", "btnConsolidate", "立即合并"));
			// Receivables 5+100+30 less the credit 90; payables 90 less the debit 90; the adjustment table holds the changes only.
			string report = new ConsolidateSystem(Acc).GetConsolidateString("2024-04-01", ids[0], "", "", "C" + ids[2]);
			// C5 is 5 + 100 + 30 = 135, less the credit of 90, which gives 45. C6 is 90 less the
			// debit of 90, which gives 0.
			Assert.Equal("45", Value(report, "C5"));
			Assert.Equal("0", Value(report, "C6"));
			// The formula cell 合计 is recalculated from the eliminated cells, not summed (5+100+120).
			Assert.Equal("45", Value(report, "C7"));
			// The version prefix picks the table: "C" plus the sort ID is the consolidated report,
			// and "A" plus the sort ID is the adjustment table, where C5 holds only the -90
			// change.
			Assert.Equal("-90", Value(new ConsolidateSystem(Acc).GetConsolidateString("2024-04-01", ids[0], "", "", "A" + ids[2]), "C5"));

			// The result window frames CellForm with its query; CellForm's script shows the cells the service gives for the values it keeps.
			foreach (string[] style in new string[][] { new string[] { "合并报表", "C", "45" }, new string[] { "调整表", "A", "-90" } })
			{
				Assert.Contains(">BS<", b.Get(C + "ConsolidateQuery.aspx"));
				// The sheet list posts the sheet's ID joined to its name.
				string query = b.Post(C + "ConsolidateQuery.aspx", "rptList", Browser.Sql("select SheetAttribID from HB_SheetAttrib where SampleAttribID=" + ids[0]) + "=BS", "drpRptStyle", style[0], "btnAccept", "查询");
				// Follows the window.open URL in the query answer to the result page, then takes
				// the src of its CellForm frame.
				string frame = Regex.Match(b.Get(C + Regex.Match(query, "window.open\\(\"(ConsolidateResult.aspx[^\"]*)").Groups[1].Value), "src=\"(CellForm.aspx[^\"]*)").Groups[1].Value;
				// The frame's src is HTML-encoded in the markup, with &amp; between parameters, so
				// it is decoded before the request.
				string cellForm = b.Get(C + WebUtility.HtmlDecode(frame));
				Assert.Equal(style[1] + ids[2], Assistant(cellForm, "Version"));
				// Calls the service with exactly the period, sample, sheet, alias and version that
				// CellForm keeps, as its script would. An empty connection string is passed.
				Assert.Equal(style[2], Value(b.Soap("ReportService", "GetConsolidateString", "period", Assistant(cellForm, "Period"), "sampleID", Assistant(cellForm, "SampleID"),
					"sheetIDString", Assistant(cellForm, "SheetID"), "aliaString", Assistant(cellForm, "Alias"), "version", Assistant(cellForm, "Version"), "strConnString", ""), "C5"));
			}
			// The draft query page links to the complete draft of the demo user.
			Assert.Contains("DraftRpt.aspx?UserCode=demo&amp;Type=Complete", b.Get(C + "DraftQuery.aspx"));
			string draft = b.Get(C + "DraftRpt.aspx?Type=Complete");
			Assert.Contains("&lt;Name>Firm 91&lt;/Name>&lt;Value>100&lt;/Value>", draft);
			// The draft row for C5: a total of 135 (5 + 100 + 30), a debit of 0, a credit of 90
			// and a consolidated value of 45.
			Assert.Contains("&lt;Total>135&lt;/Total>&lt;Debtor>0&lt;/Debtor>&lt;Lender>90&lt;/Lender>&lt;Consolidate>45", draft);
			// The investment fetch names item 1122 by code only: its column is headed by the firm's consolidation item name.
			Browser.Sql("insert ignore into HB_ConsolidateItem (FirmCode, ConsolidateItemCode, ConsolidateItemName, ConsolidateItemType, Stamp) values ('T950','1122','应收账款','C','1'); "
				+ "insert into HB_InvestFetch (SampleID, ConsolidateItemCode, AliasName, CellCoor, Type) values (" + ids[0] + ",'1122','应收账款','C5','1')");
			Assert.Contains("&lt;col>长期投资帐面值&lt;/col>&lt;col>应收账款&lt;/col>", b.Get(C + "InvestRightTableQuery.aspx"));
		}

		/// <summary>
		/// Removing the draft definition rows leaves the sample without consolidation properties,
		/// so the run answers with error 7001 and its message instead of a result.
		/// </summary>
		[Fact]
		public void ASampleWithoutDraftStopsTheConsolidationWithItsOwnError()
		{
			Browser.Sql("delete from HB_DraftDefine where SampleID=" + Seed().Split(',')[0]);
			Browser b = new Browser(site);
			b.SignInOn("T950");
			b.Get(C + "Consolidation.aspx");
			string error = b.Post(C + "Consolidation.aspx", "RadCalcType", "0", "btnConsolidate", "立即合并");
			Assert.Contains("7001", error);
			Assert.Contains("此样表不包含合并属性！", error);
		}

		/// <summary>
		/// The queue runs in another process, so this fact polls the task states through SQL and
		/// waits rather than calling the run directly.
		/// </summary>
		[Fact]
		public void AQueuedConsolidationRunsInTheSetOrderInsideATimeWindowUnlessDeleted()
		{
			string[] ids = Seed().Split(',');
			Browser b = new Browser(site);
			b.SignInOn("T950");
			// Only this test's tasks wait in the queue (earlier runs and other tests may have left some).
			Browser.Sql("delete from UFSYSTEM.HB_QueueTimeSpan; delete from UFSYSTEM.HB_Task where State = 'W'");
			b.Get("aspx/TaskManage/QueueAdd.aspx");
			int hour = DateTime.Now.Hour;
			// A window that has just ended keeps the queue waiting.
			Assert.Contains("增加时间段成功", b.Post("aspx/TaskManage/QueueAdd.aspx", "operAdd$txtStartTime", "00:00:00", "operAdd$txtEndTime", DateTime.Now.AddMinutes(-1).ToString("HH:mm:ss"), "operAdd$txtDescription", "past", "btnSave", "保存"));
			Assert.Contains("past", b.Get("aspx/TaskManage/QueueManage.aspx"));
			b.Get(C + "Consolidation.aspx");
			// Two tasks are submitted from two fresh page loads; only the first answer is checked.
			Assert.Contains("任务已提交到合并队列", b.Post(C + "Consolidation.aspx", "RadCalcType", "0", "txtMobil", "", "txtEmail", "", "btnSubmmit", "提交到队列"));
			b.Get(C + "Consolidation.aspx");
			b.Post(C + "Consolidation.aspx", "RadCalcType", "0", "txtMobil", "", "txtEmail", "", "btnSubmmit", "提交到队列");
			// The two newest waiting tasks of this account, newest first: tasks[0] is the second
			// submission.
			string[] tasks = Browser.Sql("select TaskGuid from UFSYSTEM.HB_Task where State='W' and AccConnStr like '%" + SiteFixture.Account + "%' order by TaskID desc limit 2").Split('\n');
			Assert.Contains("等待", b.Get("aspx/TaskManage/TaskList.aspx"));
			// Four seconds give the queue time to act; the task must still wait because no window
			// is open.
			Thread.Sleep(4000);
			Assert.Equal("W", Browser.Sql("select State from UFSYSTEM.HB_Task where TaskGuid='" + tasks[0] + "'"));

			// The newer task moved first; the older one deleted never runs.
			b.Get("aspx/TaskManage/TaskAdjust.aspx");
			// The image button posts click coordinates; the chosen member is the newer task, moved
			// up.
			b.Post("aspx/TaskManage/TaskAdjust.aspx", "lstQueueMembers", tasks[0], "imgUp.x", "1", "imgUp.y", "1");
			// The waiting tasks are ordered as the queue orders them: set priorities first in
			// ascending order, unset ones last, then by task ID. The newer task must now come
			// first.
			Assert.Equal(tasks[0], Browser.Sql("select TaskId from (select TaskGuid as TaskId, Priority, TaskID as n from UFSYSTEM.HB_Task where State='W' and TaskGuid in ('" + tasks[0] + "','" + tasks[1] + "')) t order by Priority is null, Priority, n limit 1"));
			Assert.True(new TaskManageSystem(Sys).RemoveTask(tasks[1]));
			// Asked for a time after the window's end, at the current hour and the next minute
			// with 59 seconds, the queue has nothing to run. At 10:30:20 the window ends at
			// 10:29:20 and the call asks for 10:31:59.
			Assert.Null(new TaskQueue(Sys, SiteFixture.Account).RunNext(DateTime.Today.AddMinutes(hour * 60 + DateTime.Now.Minute + 1).AddSeconds(59)));
			string window = Browser.Sql("select TimeSpanID from UFSYSTEM.HB_QueueTimeSpan");
			b.Get("aspx/TaskManage/QueueModify.aspx?TimeSpanId=" + window);
			// Widening the window to the whole day lets the queue service pick up the remaining
			// task.
			Assert.Contains("修改时间段成功", b.Post("aspx/TaskManage/QueueModify.aspx?TimeSpanId=" + window, "operModify$txtStartTime", "00:00:00", "operModify$txtEndTime", "23:59:59", "operModify$txtDescription", "day", "btnSave", "保存"));
			// Polls for up to about twenty seconds until the task reaches state F.
			for (int i = 0; i < 20 && Browser.Sql("select State from UFSYSTEM.HB_Task where TaskGuid='" + tasks[0] + "'") != "F"; i++)
			{
				Thread.Sleep(1000);
			}
			Assert.Equal("F", Browser.Sql("select State from UFSYSTEM.HB_Task where TaskGuid='" + tasks[0] + "'"));
			// The removed task has no row left, so the query returns an empty string.
			Assert.Equal("", Browser.Sql("select State from UFSYSTEM.HB_Task where TaskGuid='" + tasks[1] + "'"));
			Assert.Equal("Y", Browser.Sql("select IfConsolidated from HB_ConsolidateInstance where ID=" + ids[1]));
			// The time window is removed so later tests and runs start without one.
			Browser.Sql("delete from UFSYSTEM.HB_QueueTimeSpan");
		}

		/// <summary>
		/// The total scheme covers T951 and T952 only, so C5 is 100 + 30 = 130; T950's 5 is left
		/// out.
		/// </summary>
		[Fact]
		public void ATotalSchemeOverAFirmSortSumsAndExpandsItsFirms()
		{
			string[] ids = Seed().Split(',');
			Browser b = new Browser(site);
			b.SignInOn("T950");
			Assert.Contains("RUN", b.Get("aspx/Total/TotalSort.aspx?SampleID=" + ids[0]));
			string create = "aspx/Total/TotalSortCreat.aspx?SampleID=" + ids[0] + "&Type=S";
			Assert.Contains("Firm 92", b.Get(create));
			// The tree selection posts each chosen firm as code=name, form-encoded.
			Assert.Contains("保存成功", b.Post(create, "txtTotalSortName", "T9", "TreeListSelect1", "T951=Firm+91&T952=Firm+92", "btnAdd", "保存"));
			string id = Browser.Sql("select max(ID) from HB_TotalSort where SampleID=" + ids[0]);
			string para = b.Get("aspx/Total/DefineTotalPara.aspx?ID=" + id);
			Assert.Contains("Firm 91", para);
			// The query script's period: the year typed (2024) with the value of the month chosen in the period control (4月).
			string period = "2024-" + Regex.Match(para, "id=\"periodCtrl_drpMonth\"[\\s\\S]*?value=\"([0-9]+)\">4月<").Groups[1].Value + "-01";
			string sheet = Browser.Sql("select SheetAttribID from HB_SheetAttrib where SampleAttribID=" + ids[0]);
			// SelectSheet names the sheet as name:ID, and Period is the date built from the page's
			// own month value.
			string total = b.Get("aspx/Total/QueryTotal.aspx?SampleID=" + ids[0] + "&TotalSortID=" + id + "&SampleType=M&SelectSheet=BS:" + sheet + "&Period=" + period);
			Assert.Equal("2024年04月", Assistant(total, "ChinesePeriod"));
			// An empty list means no firm of the scheme was left out of the total.
			Assert.Equal("", Assistant(total, "CancelFirmList"));
			// The service is called with the scheme ID and period the page keeps, as the page's
			// script would.
			Assert.Equal("130", Value(b.Soap("ReportService", "GetTotalString", "totalSortID", Assistant(total, "TotalSortID"), "period", Assistant(total, "Period")), "C5"));
			// The expanded query lists basic indexes, so one on C5 is added for it to show.
			Browser.Sql("insert into HB_BasicIndex (SampleID, SheetID, BasicIndexName, BasicIndexCellCoor, BasicIndexAlias) values (" + ids[0] + "," + sheet + ",'应收','C5','应收账款')");
			string expand = b.Get("aspx/Total/QueryExpandTotal.aspx?SampleID=" + ids[0] + "&TotalSortID=" + id + "&SampleType=M&SelectSheet=BS:" + sheet + "&Period=" + period);
			// The expanded view shows T952's 30 for the index beside the scheme total of 130.
			Assert.Contains("IndexValue=&quot;30", expand);
			Assert.Contains("TotalValue=&quot;130", expand);
		}
	}
}
