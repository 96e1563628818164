/*
 * Drives the elimination features of the running site and checks them both in page output and in
 * the tables. Each test starts with Seed, which rebuilds firm T800's items, sample, reports,
 * instance, work parameters and relations in one SQL batch, and returns the ids the page URLs
 * need. On then picks T800 as the working firm through the firm selection page. Soap calls the
 * voucher web service, Click presses grid image buttons, and Hidden reads hidden fields. The
 * expected amounts all come from Seed's figures: a receivable of 100 against a payable of 90, plus
 * a sale of 50.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using SELSARO.HBBB.BusinessFacade;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>ELI-1 to ELI-11 through the running site: relations, templates, generating and entering vouchers, summaries, rules, reconciliation.</summary>
	[Collection("site")]
	public class EliminationTests
	{
		private readonly SiteFixture site;
		/// <summary>
		/// Prefix of the elimination voucher pages, joined to page names and to the relative links
		/// read from the pages.
		/// </summary>
		private const string E = "aspx/EliminationVoucher/";

		public EliminationTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>
		/// Firm T800 with items, an applied monthly sample assigned to T800-T802 whose March reports are submitted: T801 reports a receivable
		/// (1122) of 100 from T802 and a sale of 50 to it, T802 a payable (2202) of 90 to T801; an instance with the three and the demo user's
		/// work parameters on it; a relation 2202/1122 with the substitute 9001/9001 (applied) and one with an unused item. Returns "sample,instance,relation".
		/// </summary>
		private static string Seed()
		{
			// The batch depends on its order. The user variables @s, @i and @r carry the ids of
			// the sample, the instance and the first relation into the statements after them. Each
			// last_insert_id() refers to the insert just before it. The member stamps s0, s1 and
			// s2 equal the reports' STimeStamp values. Item 9002 is stored with Status 0 and is
			// used only by the third relation. The second relation is tied to the first through
			// ParentID.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T800','Group 8'),('T801','Firm 81'),('T802','Firm 82'); insert ignore into HB_UserFirm values ('demo','T800','0'); "
				+ "delete from HB_ConsolidateItem where FirmCode='T800'; insert into HB_ConsolidateItem (FirmCode, ConsolidateItemCode, ConsolidateItemName, ConsolidateItemType, Status, Stamp) values "
				+ "('T800','1122','应收账款','R','1','1'),('T800','2202','应付账款','R','1','1'),('T800','6001','营业收入','C','1','1'),('T800','6401','营业成本','C','1','1'),('T800','9001','往来差额','R','1','1'),('T800','9002','未用','R','0','1'); "
				+ "delete from HB_SampleAttrib where SName='ELI'; insert into HB_SampleAttrib (FirmCode, SName, SType, CreateTime, Apply, SampleGuid, SampleAttribStamp) values ('T800','ELI','M',now(),'T',uuid(),'1'); "
				+ "set @s = last_insert_id(); insert into HB_SampleOperate (SampleID, OperateType, AssignFirmCode, OwnerFirmCode, AssignTime, TableStamp) values (@s,'A','T800','T800',now(),'1'); "
				+ "insert into HB_SampleOperateFirm select last_insert_id(), FirmCode from HB_Firm where FirmCode between 'T800' and 'T802'; "
				+ "insert into HB_Report (SampleID, ReportFirmCode, Period, State, STimeStamp, IncidentData) values (@s,'T800','2024-03-01','3','s0',''),"
				+ "(@s,'T801','2024-03-01','3','s1','<NewDataSet><Trade><OtherFirmCode>T802</OtherFirmCode><ConsolidateItemCode>1122</ConsolidateItemCode><Money>100</Money></Trade><Sell><OtherFirmCode>T802</OtherFirmCode><Money>50</Money></Sell></NewDataSet>'),"
				+ "(@s,'T802','2024-03-01','3','s2','<NewDataSet><Trade><OtherFirmCode>T801</OtherFirmCode><ConsolidateItemCode>2202</ConsolidateItemCode><Money>90</Money></Trade></NewDataSet>'); "
				+ "insert into HB_ConsolidateSort (FirmCode, SampleID, SortName, SortStamp) values ('T800', @s, 'S8', '1'); "
				+ "insert into HB_ConsolidateInstance (FirmCode, SampleID, SortID, During, FatherFirmCode, FatherFirmName, InstanceStamp) values ('T800', @s, last_insert_id(), '2024-03-01', 'T800', 'Group 8', '1'); "
				+ "set @i = last_insert_id(); insert into HB_ConsolidateInstanceSon values (@i,'T800','Group 8','s0'),(@i,'T801','Firm 81','s1'),(@i,'T802','Firm 82','s2'); "
				+ "delete from HB_ConsolidateWorkPara where UserCode='demo'; delete from HB_ConsolidateWorkParaSon where UserCode='demo'; "
				+ "insert into HB_ConsolidateWorkPara select 'demo','T800',@s,SortID,'S8',@i,'2024-03-01','T800','Group 8' from HB_ConsolidateInstance where ID=@i; "
				+ "insert into HB_ConsolidateWorkParaSon values ('demo','T800','Group 8','s0'),('demo','T801','Firm 81','s1'),('demo','T802','Firm 82','s2'); "
				+ "delete from HB_EliminationRelate where FirmCode='T800'; insert into HB_EliminationRelate (FirmCode, EliminationRelateName, DebtorItemCode, LenderItemCode, State, TimeStamp) values ('T800','往来','2202','1122','1','1'); "
				+ "set @r = last_insert_id(); insert into HB_EliminationRelate (FirmCode, EliminationRelateName, DebtorItemCode, LenderItemCode, State, ParentID, TimeStamp) values ('T800','差额','9001','9001','0',@r,'1'); "
				+ "insert into HB_EliminationRelate (FirmCode, EliminationRelateName, DebtorItemCode, LenderItemCode, State, TimeStamp) values ('T800','未用关系','9002','1122','0','1')");
			// Takes T800's newest instance with its sample. The smallest relation id of T800 is
			// 往来, since the relations were deleted and then inserted with it first.
			return Browser.Sql("select concat(SampleID, ',', ID, ',', (select min(EliminationRelateID) from HB_EliminationRelate where FirmCode='T800')) from HB_ConsolidateInstance where FirmCode='T800' order by ID desc limit 1");
		}

		private Browser On()
		{
			Browser browser = new Browser(site);
			browser.SignIn();
			browser.Get("aspx/OperateFirmSelect/OperateFirmSelect.aspx");
			// The working firm is chosen by posting the firm selection page; Seed's HB_UserFirm
			// row links the demo user to T800, and every test calls Seed before On.
			browser.Post("aspx/OperateFirmSelect/OperateFirmSelect.aspx", "RadioFirmList", "T800", "BtnSave", "OK");
			return browser;
		}

		private static string Click(Browser b, string page, string grid, int row, int button)
		{
			// The same naming as elsewhere: grid, row and button numbers padded to two digits,
			// posted as image-button coordinates.
			string name = grid + "$Table$ctl" + row.ToString("00") + "$ctl" + button.ToString("00");
			return b.Post(page, name + ".x", "1", name + ".y", "1");
		}

		/// <summary>Calls a method of EliminationVoucherService in the browser's session and returns its result text.</summary>
		private static string Soap(Browser b, string method, params string[] args)
		{
			return b.Soap("EliminationVoucherService", method, args);
		}

		private static string Hidden(string html, string id)
		{
			// The pattern accepts the id before or after the value attribute. The decoded result
			// is the whole match with the id included, not only the captured value, so callers
			// search it with Contains. If nothing matches, the result is an empty string.
			return WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*id=\"" + id + "\"").Value);
		}

		/// <summary>
		/// {0} is the voucher id, {1} the name and {2} the stamp; an empty stamp is used when
		/// inserting.
		/// </summary>
		private const string Template = "<VoucherTemplateData><VoucherTemplate VoucherID=\"{0}\" VoucherCode=\"T8\" VoucherName=\"{1}\" FirmCode=\"T800\" Filler=\"u\" VoucherTimeStamp=\"{2}\"/></VoucherTemplateData>";
		/// <summary>
		/// Both lines carry the same amount {0}, one as debit to 2202 and one as credit to 1122, so
		/// every template built from this balances.
		/// </summary>
		private const string TemplateItems = "<VoucherItemTemplateData><VoucherItemTemplate Summary=\"s\" ConsolidateItemCode=\"2202\" DebtorMoney=\"{0}\" LenderMoney=\"0\"/>"
			+ "<VoucherItemTemplate Summary=\"s\" ConsolidateItemCode=\"1122\" DebtorMoney=\"0\" LenderMoney=\"{0}\"/></VoucherItemTemplateData>";

		/// <summary>A manual voucher's head (instance {0}) and lines as the manual voucher page sends them: item codes without names, Dr 6001 5, Cr 6401 {0}.</summary>
		private const string ManualHead = "<EliminationVoucherData><EliminationVoucher EliminationVoucherID=\"1\" ConsolidateInstanceID=\"{0}\" VoucherCode=\"\" Status=\"T\" Filler=\"u\" FirmCode=\"T800\" FirmName=\"g\"/></EliminationVoucherData>";
		/// <summary>
		/// With {0} = 5 the voucher balances: debit 5 against credit 5. With 4 it does not.
		/// </summary>
		private const string ManualItems = "<EliminationVoucherItemData><EliminationVoucherItem EliminationVoucherID=\"1\" ConsolidateItemCode=\"6001\" DebtorMoney=\"5\" LenderMoney=\"0\"/>"
			+ "<EliminationVoucherItem EliminationVoucherID=\"1\" ConsolidateItemCode=\"6401\" DebtorMoney=\"0\" LenderMoney=\"{0}\"/></EliminationVoucherItemData>";

		[Fact]
		public void RelationsAreCreatedAppliedEditedExportedAndDeletedUnlessInUse()
		{
			Seed();
			Browser b = On();
			// m prefixes every field of the relation module.
			string create = "aspx/EliminationRelate/CreateEliminationRelate.aspx", m = "EliminationRelateModule$";
			b.Get(create);
			// ELI-1: the form's required-field validators refuse an empty relation.
			Assert.DoesNotContain("保存成功。", b.Post(create, m + "txtNameC", "", m + "showDebtorC", "", m + "showLenderC", "", "BtnSave", "保存"));
			Assert.Equal("0", Browser.Sql("select count(*) from HB_EliminationRelate where FirmCode='T800' and EliminationRelateName=''"));
			Assert.Contains("保存成功。", b.Post(create, m + "txtNameC", "销售", m + "showDebtorC", "6001营业收入", m + "txtDebtorC", "6001", m + "showLenderC", "6401营业成本", m + "txtLenderC", "6401", "BtnSave", "保存"));
			// A second relation named 往来, a name Seed already used, is refused as a duplicate.
			Assert.Contains("名称重复", b.Post(create, m + "txtNameC", "往来", m + "showDebtorC", "6001", m + "txtDebtorC", "6001", m + "showLenderC", "6401", m + "txtLenderC", "6401", "BtnSave", "保存"));
			string list = "aspx/EliminationRelate/EliminationRelateList.aspx";
			Assert.Contains("应付账款", b.Get(list));
			// The grid rows are matched by position. Row 2's relation involves a disabled item, so
			// applying it fails. Row 3 is the new 销售, as the state check after its click confirms.
			Assert.Contains("相关的科目没有完全启用", Click(b, list, "TableControl", 2, 2));
			Click(b, list, "TableControl", 3, 2);
			Assert.Equal("1", Browser.Sql("select State from HB_EliminationRelate where EliminationRelateName='销售' and FirmCode='T800'"));
			Click(b, list, "TableControl", 1, 1);
			Assert.Contains("Flag=edit", b.Url);
			// Posting the relation with an empty substitute name removes the child relation 差额
			// from the table.
			Assert.Contains("保存成功。", b.Post(b.Url, m + "txtNameC", "往来二", m + "txtDebtorC", "2202", m + "txtLenderC", "1122", m + "txtNameR", "", "BtnSave", "保存"));
			Assert.Equal("0", Browser.Sql("select count(*) from HB_EliminationRelate where FirmCode='T800' and EliminationRelateName='差额'"));

			// The export answers with a script that opens the file; the URL is taken from
			// window.open and fetched with the same client.
			string file = Regex.Match(b.Post(list, "btnExportExcel", "导出"), "window.open\\(\"([^\"]*)\"").Groups[1].Value;
			Assert.Contains("营业收入", b.Client.GetStringAsync(file).Result);

			// A voucher that uses 往来二, and an instance flagged as consolidated, make that relation
			// count as in use.
			Browser.Sql("insert into HB_EliminationVoucher (SampleID, ConsolidateInstanceID, VoucherCode, VoucherSort, EliminationRelateID, FirmCode, VoucherTimeStamp) select SampleID, ID, '1', 'A', "
				+ "(select EliminationRelateID from HB_EliminationRelate where EliminationRelateName='往来二'), 'T800', '1' from HB_ConsolidateInstance where FirmCode='T800'; update HB_ConsolidateInstance set IfConsolidated='Y' where FirmCode='T800'");
			b.Get(list);
			// The used relation in row 1 cannot be deleted, but 销售 in row 3 can; the names are
			// checked sorted by the select's order by 1.
			Assert.DoesNotContain("删除成功", Click(b, list, "TableControl", 1, 0));
			Assert.Contains("删除成功", Click(b, list, "TableControl", 3, 0));
			Assert.Equal("往来二\n未用关系", Browser.Sql("select EliminationRelateName from HB_EliminationRelate where FirmCode='T800' order by 1"));
		}

		[Fact]
		public void TemplatesAreSavedByTheServiceListedPickedAndImportedAsManualVouchers()
		{
			string[] ids = Seed().Split(',');
			// Template lines are deleted through the join before their heads, so nothing refers to
			// a removed head.
			Browser.Sql("delete i from HB_VoucherItemTemplate i join HB_VoucherTemplate t using (VoucherID) where t.FirmCode='T800'; delete from HB_VoucherTemplate where FirmCode='T800'");
			Browser b = On();
			b.Get("aspx/VoucherTemplate/EditVoucherTemplate.aspx");
			// The insert answers with '&'-separated values. The test uses field 0 as the template
			// id and field 2 as its stamp.
			string[] saved = Soap(b, "InsertSingleVoucherTemplate", "firmCode", "T800", "voucherList", string.Format(Template, 0, "模板", ""), "voucherItemList", string.Format(TemplateItems, 30)).Split('&');
			// Inserting the same code T8 again is refused.
			Assert.Contains("模板编码重复", Soap(b, "InsertSingleVoucherTemplate", "firmCode", "T800", "voucherList", string.Format(Template, 0, "模板", ""), "voucherItemList", string.Format(TemplateItems, 30)));
			// An update that carries the current stamp succeeds and answers with the new stamp.
			// Sending the old stamp again is then refused as a change by another user.
			string stamp = Soap(b, "UpdateSingleVoucherTemplate", "firmCode", "T800", "voucherList", string.Format(Template, saved[0], "模板二", saved[2]), "voucherItemList", string.Format(TemplateItems, 40));
			Assert.Contains("已被其他用户修改", Soap(b, "UpdateSingleVoucherTemplate", "firmCode", "T800", "voucherList", string.Format(Template, saved[0], "x", saved[2]), "voucherItemList", string.Format(TemplateItems, 1)));
			string items = Soap(b, "GetSingleVoucherTemplateByVoucherID", "firmCode", "T800", "voucherID", saved[0]);
			// Read back, the lines have their item names filled in and amounts written with two
			// decimals, 40 from the update.
			Assert.Contains("ConsolidateItemCode=\"2202\" ConsolidateItemName=\"应付账款\" LenderMoney=\"0.00\" DebtorMoney=\"40.00\"", items);

			Assert.Contains("模板二", b.Get("aspx/VoucherTemplate/VoucherTemplateList.aspx"));
			Assert.Contains("value=\"模板二\"", b.Get("aspx/VoucherTemplate/EditVoucherTemplate.aspx?TemplateID=" + saved[0] + "&Stamp=" + stamp));
			// The edit page without a template id reports a missing argument.
			Assert.Contains("缺少参数", b.Get("aspx/VoucherTemplate/EditVoucherTemplate.aspx?Stamp=x"));
			Assert.Contains("T8 模板二", b.Get("aspx/VoucherTemplate/SaveAsVoucherTemplate.aspx"));
			b.Get("aspx/VoucherTemplate/SelectVoucherTemplate.aspx");
			// Picking a row in the selection page returns its template id to the opener as
			// MyReturnValue.
			Assert.Contains("MyReturnValue= '" + saved[0] + "'", Click(b, "aspx/VoucherTemplate/SelectVoucherTemplate.aspx", "VoucherTemplateTable", 1, 0));

			string batch = "aspx/VoucherTemplate/BatchSelectVoucherTemplate.aspx?ID=" + ids[1] + "&SortID=0&SampleID=" + ids[0];
			b.Get(batch);
			// Importing the template into the instance makes a manual voucher: code 1, sort M,
			// status T, and both totals 40.00.
			Assert.Contains("导入成功。", b.Post(batch, "txtVoucherIDs", saved[0], "btnImport", "导入"));
			Assert.Equal("1\tM\tT\t40.00\t40.00", Browser.Sql("select VoucherCode, VoucherSort, Status, sum(DebtorMoney), sum(LenderMoney) from HB_EliminationVoucher join HB_EliminationVoucherItem using (EliminationVoucherID) "
				+ "where ConsolidateInstanceID=" + ids[1] + " group by EliminationVoucherID"));
			b.Get("aspx/VoucherTemplate/VoucherTemplateList.aspx");
			// Button 0 on the template list's only row deletes it, and T800 is left with no
			// templates.
			Click(b, "aspx/VoucherTemplate/VoucherTemplateList.aspx", "VoucherTemplateTable", 1, 0);
			Assert.Equal("0", Browser.Sql("select count(*) from HB_VoucherTemplate where FirmCode='T800'"));
		}

		[Fact]
		public void GeneratedVouchersBalanceAndAreBrowsedSummedAndQueued()
		{
			string[] ids = Seed().Split(',');
			Browser b = On();
			Assert.Contains("Firm 82", b.Get(E + "SelectEliminationRelation.aspx"));
			string page = E + "GenerateEliminationVoucher.aspx";
			b.Get(page);
			// Generating with no elimination type ticked is refused, and so is a ticked type with
			// an empty ReturnValue; each attempt reloads the page first.
			Assert.Contains("请至少选择一种抵销类型", b.Post(page, "BtnExcute", "立即生成"));
			b.Get(page);
			Assert.Contains("没有选择抵销关系", b.Post(page, "CBNbwl", "on", "ReturnValue", "", "BtnExcute", "立即生成"));
			b.Get(page);
			// ReturnValue begins with the relation id, and its other comma-separated fields are
			// passed as the picker would send them.
			Assert.Contains("抵销分录生成成功！", b.Post(page, "CBNbwl", "on", "CBNbxs", "on", "ReturnValue", ids[2] + ",,N,Y", "BtnExcute", "立即生成"));
			// Dr payable 90, Cr receivable 100, the difference 10 debited to the substitute's item; the sale 50 to revenue and cost.
			Assert.Equal("1\t2202\t90.00\t0.00\n1\t1122\t0.00\t100.00\n1\t9001\t10.00\t0.00\n2\t6001\t50.00\t0.00\n2\t6401\t0.00\t50.00", Browser.Sql("select VoucherCode, ConsolidateItemCode, DebtorMoney, LenderMoney "
				+ "from HB_EliminationVoucher join HB_EliminationVoucherItem using (EliminationVoucherID) where ConsolidateInstanceID=" + ids[1] + " order by VoucherItemID"));
			// Generating sets the instance's IfEliminationRelate flag.
			Assert.Equal("Y", Browser.Sql("select IfEliminationRelate from HB_ConsolidateInstance where ID=" + ids[1]));

			Assert.Contains("HasWorkPara&quot;>T", b.Get(E + "EliminationVoucherWorkPara.aspx?Type=A"));
			Assert.Contains("缺少参数", b.Get(E + "EliminationVoucherWorkPara.aspx?Type=X"));
			Assert.Contains("value=\"S8\"", b.Get(E + "EliminationVoucherAuto.aspx"));
			// The service finds voucher 1 of sort A by instance and code. The "bottom" call
			// answers with the highest code, 2.
			Assert.Contains("ConsolidateItemCode=\"9001\"", Soap(b, "GetSingleEliminationVoucherBySortCodeAndInstance", "sampleID", ids[0], "instanceID", ids[1], "firmCode", "T800", "voucherSort", "A", "voucherCode", "1"));
			Assert.Contains("VoucherCode=\"2\"", Soap(b, "GetBottomEliminationVoucherByInstanceAndSort", "sampleID", ids[0], "instanceID", ids[1], "firmCode", "T800", "voucherSort", "A"));

			Assert.Contains("ConsolidateItemCode=\"1122\" ConsolidateItemName=\"应收账款\" LenderMoney=\"100.00\" DebtorMoney=\"0.00\" Direction=\"贷\"", Hidden(b.Get(E + "EliminationVoucherSum.aspx"), "txtXmlData"));
			// ELI-8: a manual voucher's lines join the generated ones' groups, one subtotal per item.
			Soap(b, "InsertSingleManualEliminationVoucher", "sampleID", ids[0], "voucherList", string.Format(ManualHead, ids[1]), "voucherItemList", string.Format(ManualItems, 5));
			string schedule = Hidden(b.Get(E + "EliminationVoucherSchedule.aspx"), "txtVoucherData");
			// One subtotal per item, in item-code order, as debit minus credit. 1122 is −100 and
			// 2202 is 90. 6001 is 50 + 5 = 55 and 6401 is −50 − 5 = −55. 9001 is 10. Their sum, 0,
			// is the grand total checked below.
			Assert.Equal("-100 90 55 -55 10", string.Join(" ", Regex.Matches(schedule, "ItemName=\"小计\" Debtor=\"([^\"]*)\"").Cast<Match>().Select(x => x.Groups[1].Value)));
			Assert.Contains("ItemName=\"合计\" Debtor=\"0\"", schedule);
			string rules = b.Get(E + "BalanceDealRuleDetail.aspx?ID=" + ids[1] + "&SortID=0&SampleID=" + ids[0]);
			// Without a stored rule, the relation shows the text for no handling.
			Assert.Contains("不处理", rules);
			// ELI-10: the relation's name links its reconciliation result.
			string trade = WebUtility.HtmlDecode(Regex.Match(rules, "href=\"(TradeResultItem.aspx[^\"]*)\">往来<").Groups[1].Value);
			Assert.Equal("TradeResultItem.aspx?EliminationRelateID=" + ids[2] + "&InstanceID=" + ids[1] + "&SampleID=" + ids[0] + "&Period=2024-03-01", trade);
			Assert.Contains("<DebtorFirmCode>T802</DebtorFirmCode>", WebUtility.HtmlDecode(b.Get(E + trade)));

			b.Get(page);
			// Submitting to the queue instead of generating at once stores a task whose arguments
			// contain the ReturnValue text.
			Assert.Contains("抵销分录提交成功！", b.Post(page, "CBNbwl", "on", "ReturnValue", ids[2] + ",T802,N,T", "TBMobil", "", "TBMail", "", "btnAddToQueue", "提交"));
			// The task is found by its arguments; the newest one has to name the SubmitToQueue
			// type, the method Execute and state W.
			Assert.Equal("SELSARO.HBBB.GenerateEliminationItem.SubmitToQueue\tExecute\tW", Browser.Sql("select TypeName, MethodName, State from UFSYSTEM.HB_Task where Arguments like '%>" + ids[2] + ",T802,N,T<%' order by TaskID desc limit 1"));
		}

		[Fact]
		public void ManualVouchersMustBalanceAndTheirStatusNeedsTheCurrentStamp()
		{
			string[] ids = Seed().Split(',');
			Browser b = On();
			// HasManualVoucher in the page data is F before the first manual voucher and T after
			// it.
			Assert.Contains("HasManualVoucher&quot;>F", b.Get(E + "EliminationVoucherManual.aspx"));
			string head = string.Format(ManualHead, ids[1]), items = ManualItems;
			// Debit 5 against credit 4 is refused because the totals differ.
			Assert.Contains("借方合计与贷方合计不相等", Soap(b, "InsertSingleManualEliminationVoucher", "sampleID", ids[0], "voucherList", head, "voucherItemList", string.Format(items, 4)));
			string saved = Soap(b, "InsertSingleManualEliminationVoucher", "sampleID", ids[0], "voucherList", head, "voucherItemList", string.Format(items, 5));
			// The saved voucher's id and stamp are read out of the returned XML for the status
			// calls below.
			string id = Regex.Match(saved, "EliminationVoucherID=\"(\\d+)\"").Groups[1].Value, stamp = Regex.Match(saved, "VoucherTimeStamp=\"(\\d+)\"").Groups[1].Value;
			// The first manual voucher of the instance gets code 1.
			Assert.Contains("VoucherCode=\"1\"", saved);
			// ELI-7: the lines are stored with the names of the sample firm's consolidation items (the page sends codes alone).
			Assert.Contains("ConsolidateItemCode=\"6401\" ConsolidateItemName=\"营业成本\"", Soap(b, "GetSingleEliminationVoucherBySortCodeAndInstance", "sampleID", ids[0], "instanceID", ids[1], "firmCode", "T800", "voucherSort", "M", "voucherCode", "1"));
			Assert.Contains("HasManualVoucher&quot;>T", b.Get(E + "EliminationVoucherManual.aspx"));
			// Changing the status with the current stamp answers with a new numeric stamp. Reusing
			// the old stamp is then refused, and the stored status stays F.
			string next = Soap(b, "UpdateSingleManualEliminationVoucherStatus", "sampleID", ids[0], "eliminationVoucherID", id, "status", "F", "voucherTimeStamp", stamp, "connectionString", "");
			Assert.Matches("^\\d+$", next);
			Assert.Contains("已被其他用户修改", Soap(b, "UpdateSingleManualEliminationVoucherStatus", "sampleID", ids[0], "eliminationVoucherID", id, "status", "T", "voucherTimeStamp", stamp, "connectionString", ""));
			Assert.Equal("F", Browser.Sql("select Status from HB_EliminationVoucher where EliminationVoucherID=" + id));
		}

		[Fact]
		public void TheTradeResultAndReconciliationCompareTwoFirmsAmounts()
		{
			string[] ids = Seed().Split(',');
			Browser b = On();
			string trade = E + "TradeResultItem.aspx?EliminationRelateID=" + ids[2] + "&InstanceID=" + ids[1] + "&SampleID=" + ids[0] + "&Period=2024-03-01";
			// Before any balance rule is stored, the trade result page shows 1307.
			Assert.Contains("1307", b.Get(trade));
			// A stored rule G for the relation makes the page show its name and the period as year
			// and month.
			Browser.Sql("insert into HB_BalanceDealRule (SampleID, InstanceID, FirmCode, EliminationRelateID, BalanceRule) values (" + ids[0] + "," + ids[1] + ",'T800'," + ids[2] + ",'G')");
			string html = b.Get(trade);
			Assert.Contains("取大", html);
			Assert.Contains("2024年03月", html);
			// The reconciliation data is embedded HTML-encoded, so only its lt and gt entities are
			// undone before searching.
			Assert.Contains("<DebtorFirmCode>T802</DebtorFirmCode>", html.Replace("&lt;", "<").Replace("&gt;", ">"));

			Assert.Contains("ELI", b.Get("aspx/Balance/SampleList.aspx"));
			string search = "aspx/Balance/BalanceSearch.aspx?SampleID=" + ids[0];
			b.Get(search);
			// Reconciling before an instance row is picked is refused; the click on row 1 marks
			// the choice.
			Assert.Contains("请选择一条抵销关系", b.Post(search, "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "drpBanlanceType", "SelfBalance", "Button1", "对账"));
			Assert.Contains("YesSelect", Click(b, search, "InstanceModule", 1, 0));
			// The result page address is taken from the window.open call with its leading ../../
			// removed, so it can be fetched relative to the site.
			string open = Regex.Match(b.Post(search, "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "drpBanlanceType", "SelfBalance", "Button1", "对账"), "window.open\\('../../([^']*)'").Groups[1].Value;
			Assert.EndsWith("FirmCodeList=T800&IsSelf=T", open);
			// Putting T801 in place of T800 in the self-balance address gives a cell content with
			// a debit of 90.
			Assert.Contains("<DebtorMoney>90</DebtorMoney>", Hidden(b.Get(open.Replace("T800", "T801")), "txtCellContent"));

			b.Get(search);
			Click(b, search, "InstanceModule", 1, 0);
			b.Post(search, "periodCtrl$txtYear", "2024", "periodCtrl$drpMonth", "03", "drpBanlanceType", "Balance", "Button1", "对账");
			// The cross-firm type leads to a relation page where firms are chosen. One firm is
			// refused; two are reconciled.
			Assert.Contains("BalanceRelation.aspx", b.Url);
			string relation = b.Url.Substring(b.Url.IndexOf("aspx/"));
			Assert.Contains("至少两个", b.Post(relation, "firmList", "T801=a", "Button1", "对账"));
			b.Get(relation);
			open = Regex.Match(b.Post(relation, "firmList", "T801=a&T802=b", "Button1", "对账"), "window.open\\('../../([^']*)'").Groups[1].Value;
			string result = Hidden(b.Get(open), "txtCellContent");
			Assert.Contains("<LenderMoney>100</LenderMoney>", result);
			// The difference is debit minus credit: 90 − 100 = −10.
			Assert.Contains("<Difference>-10</Difference>", result);
		}

		[Fact]
		public void BalanceDealRulesSettleTheDifference()
		{
			// With 90 and 100: N keeps both, G takes 100, S takes 90, D takes 90, L takes 100, and
			// A takes (90 + 100) / 2 = 95.
			Assert.Equal(new decimal[] { 90, 100 }, BalanceSystem.Deal("N", "", "A", "B", 90, 100));
			Assert.Equal(new decimal[] { 100, 100 }, BalanceSystem.Deal("G", "", "A", "B", 90, 100));
			Assert.Equal(new decimal[] { 90, 90 }, BalanceSystem.Deal("S", "", "A", "B", 90, 100));
			Assert.Equal(new decimal[] { 90, 90 }, BalanceSystem.Deal("D", "", "A", "B", 90, 100));
			Assert.Equal(new decimal[] { 100, 100 }, BalanceSystem.Deal("L", "", "A", "B", 90, 100));
			Assert.Equal(new decimal[] { 95, 95 }, BalanceSystem.Deal("A", "", "A", "B", 90, 100));
			// The same rule S with the second argument equal to the fourth ("B") takes 100 instead
			// of 90.
			Assert.Equal(new decimal[] { 100, 100 }, BalanceSystem.Deal("S", "B", "A", "B", 90, 100));
		}
	}
}
