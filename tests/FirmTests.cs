/*
 * Drives the firm-sort page, the firm picker, the private-database pages and the analysis-firm
 * pages of the running site through Browser posts, and checks each outcome both in the returned
 * HTML and directly in the database with Browser.Sql. Most firm-sort tests start from OnNewRoot,
 * which removes any earlier tree of the same name, adds a fresh root and selects it, so that tree
 * index "0" means that root in later Add calls. Tree positions are dotted child indexes counted
 * from the shown root. The last test works TreeListSelect without a request, through a subclass
 * that hosts it in a new Page.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.WebControls;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>FIRM-1 to FIRM-6 through the running site, and the selection controls library.</summary>
	[Collection("site")]
	public class FirmTests
	{
		private const string FirmSort = "aspx/FirmSort/FirmSort.aspx";
		private readonly SiteFixture site;

		public FirmTests(SiteFixture site)
		{
			this.site = site;
			// xUnit makes a new instance for each test, so the five firms are inserted with insert
			// ignore: rows left by an earlier test or run stay and are not duplicated.
			Browser.Sql("insert ignore into HB_Firm (FirmCode, FirmName) values ('T401','Firm 1'),('T402','Firm 2'),('T403','Firm 3'),('T404','Firm 4'),('T405','Firm 5')");
		}

		private Browser SignedIn()
		{
			Browser browser = new Browser(site);
			browser.SignIn();
			return browser;
		}

		/// <summary>Adds a node under the selected position ("0" is the shown root).</summary>
		private static string Add(Browser browser, string index, string property, string code, string name)
		{
			// The code is sent both as the typed code and as the chosen firm of the drop-down, so
			// one helper serves sort nodes (R, S) and firm nodes (E), for which the name stays
			// empty.
			return browser.Post(FirmSort, "EventArgs", "Add", "TreeViewFirmSort_index", index, "RadioProperty", property,
				"TxtAddCode", code, "TxtAddName", name, "DropDownFirmListAdd", code, "BtnEvent", "OK");
		}

		private static string NodeID(string name)
		{
			// Looks a node up by name alone, so each root and group in these tests has a name no
			// other tree uses.
			return Browser.Sql("select NodeID from HB_FirmSort where NodeName='" + name + "'");
		}

		/// <summary>A new root, shown alone in the tree.</summary>
		private Browser OnNewRoot(string name)
		{
			// The root id is read through a derived table because MySQL and MariaDB refuse a
			// delete whose subquery reads the deleted table directly; deleting by RootID removes
			// the whole earlier tree, root included, since a root's RootID is its own NodeID.
			Browser.Sql("delete from HB_FirmSort where RootID in (select NodeID from (select NodeID from HB_FirmSort where NodeName='" + name + "') t)");
			Browser browser = SignedIn();
			browser.Get(FirmSort);
			Assert.Contains("增加成功！", Add(browser, "0", "R", "", name));
			// Choosing the new root in LstRoot, with LstRoot as the event target, shows that tree
			// alone, which is what lets later Add calls address it as index 0.
			browser.Post(FirmSort, "LstRoot", NodeID(name), "__EVENTTARGET", "LstRoot");
			return browser;
		}

		[Fact]
		public void BuildMoveAndDeleteAFirmTree()
		{
			// The tree built here: 0 is TreeA, 0.0 is Group A1 holding T401 and T402, 0.1 is Group
			// A2 holding T403 and T404.
			Browser browser = OnNewRoot("TreeA");
			Add(browser, "0", "S", "TA1", "Group A1");
			Add(browser, "0", "S", "TA2", "Group A2");
			Add(browser, "0.0", "E", "T401", "");
			Add(browser, "0.0", "E", "T402", "");
			Add(browser, "0.1", "E", "T403", "");
			Assert.Contains("增加成功！", Add(browser, "0.1", "E", "T404", ""));
			// A firm may appear only once in a tree and a sort code only once too; neither refused
			// add is stored.
			Assert.Contains("alert('这棵树中已经有这个单位。')", Add(browser, "0.1", "E", "T401", ""));
			Assert.Contains("alert('已经有相同编码的分类。')", Add(browser, "0", "S", "TA1", "Other name"));
			// Seven nodes: the root, two groups and four firms.
			Assert.Equal("7", Browser.Sql("select count(*) from HB_FirmSort where RootID=" + NodeID("TreeA")));

			// A root renamed with an '&' keeps its property, so it saves again.
			Assert.Contains("保存成功！", browser.Post(FirmSort, "EventArgs", "Save", "TreeViewFirmSort_index", "0", "TxtCurrentName", "TreeA R&D", "BtnEvent", "OK"));
			Assert.Contains("保存成功！", browser.Post(FirmSort, "EventArgs", "Save", "TreeViewFirmSort_index", "0", "TxtCurrentName", "TreeA", "BtnEvent", "OK"));

			// Move T404 (the second firm of group A2) to group A1.
			Assert.Contains("保存成功！", browser.Post(FirmSort, "EventArgs", "Save", "TreeViewFirmSort_index", "0.1.1", "DropDownFirmListEdit", "T404",
				"TxtCurrentFatherID", NodeID("Group A1"), "BtnEvent", "OK"));
			// Index 0.1.1 was T404, the second child of Group A2; only its father changes, so it
			// stays in TreeA.
			Assert.Equal(NodeID("Group A1"), Browser.Sql("select FatherID from HB_FirmSort where NodeCode='T404' and RootID=" + NodeID("TreeA")));
			// After the move T404 follows T401 and T402 under Group A1, so it is rendered as that
			// group's third child, index 0.0.2.
			Assert.Contains("data-index=\"0.0.2\" data-id=\"" + Browser.Sql("select NodeID from HB_FirmSort where NodeCode='T404' and RootID=" + NodeID("TreeA")), browser.Html);

			// Deleting group A1 takes its three firms with it.
			Assert.Contains("删除成功！", browser.Post(FirmSort, "EventArgs", "Del", "TreeViewFirmSort_index", "0.0", "BtnEvent", "OK"));
			// Seven nodes minus Group A1 and its three firms leaves three: the root, Group A2 and
			// T403.
			Assert.Equal("3", Browser.Sql("select count(*) from HB_FirmSort where RootID=" + NodeID("TreeA")));
			// Node data begins with the node's code, so no rendered node is T401 any more.
			Assert.DoesNotContain("data-nodedata=\"T401", browser.Html);
		}

		[Fact]
		public void AMoveNeverLeavesItsTree()
		{
			// TreeC is made first and TreeB second, so the browser shows TreeB while the move
			// below names TreeC's root as the new father.
			OnNewRoot("TreeC");
			Browser browser = OnNewRoot("TreeB");
			Add(browser, "0", "S", "TB1", "Group B1");
			Add(browser, "0.0", "E", "T401", "");
			string other = NodeID("TreeC");
			browser.Post(FirmSort, "EventArgs", "Save", "TreeViewFirmSort_index", "0.0.0", "DropDownFirmListEdit", "T401", "TxtCurrentFatherID", other, "BtnEvent", "OK");
			// The father is unchanged: a father from another tree is not taken.
			Assert.Equal(NodeID("Group B1"), Browser.Sql("select FatherID from HB_FirmSort where NodeCode='T401' and RootID=" + NodeID("TreeB")));
		}

		[Fact]
		public void ThePickerShowsTreesListsAndOtherFirms()
		{
			Browser browser = OnNewRoot("TreeD");
			Add(browser, "0", "E", "T402", "");
			// Func=AL with ShowType=T shows the trees plus a group of other firms; T405 is in none
			// of the trees these tests build and appears as code, name and kind E, with '&'
			// escaped as &amp;.
			string page = browser.Get("aspx/Ref/FirmSortRef.aspx?Func=AL&ShowType=T");
			Assert.Contains("其他单位", page);
			Assert.Contains("function tv_ondbclick()", page);
			Assert.Contains("data-nodedata=\"T405&amp;Firm 5&amp;E\"", page);
			string node = NodeID("TreeD");
			// Func=F on the root's own id gives the no-firm message, while on T402's node id it
			// shows the tree, whose root carries an empty code, the name TreeD and kind R.
			Assert.Contains("对不起，您没有可以选择的公司！", browser.Get("aspx/Ref/FirmSortRef.aspx?Func=F&NodeID=" + node));
			page = browser.Get("aspx/Ref/FirmSortRef.aspx?Func=F&ShowType=T&NodeID=" + Browser.Sql("select NodeID from HB_FirmSort where NodeCode='T402' and RootID=" + node));
			Assert.Contains("data-nodedata=\"&amp;TreeD&amp;R\"", page);
		}

		/// <summary>The private-database form of the add page with the given database and password.</summary>
		private static string[] DbForm(string code, string db, string pwd, string button)
		{
			return new string[] { "DBParasOperAdd$txtDBCode", code, "DBParasOperAdd$txtComputer", "localhost", "DBParasOperAdd$txtInstance", "",
				"DBParasOperAdd$txtDBName", db, "DBParasOperAdd$txtUserID", "sa", "DBParasOperAdd$txtPassword", pwd, "DBParasOperAdd$txtDescription", "", button, "OK" };
		}

		[Fact]
		public void RegisterAndCreatePrivateDatabases()
		{
			// Drops the database and registrations an earlier run left, so the steps below start
			// from a missing database.
			Browser.Sql("drop database if exists t4_prv_a; delete from HB_DbRegister where DbRegisterCode like 'T4%'");
			Browser browser = SignedIn();
			string add = "aspx/PrivateDB/PrivateDBAdd.aspx";
			browser.Get(add);
			Assert.Contains("保存失败，请检查计算机名、实例名、用户名、口令是否正确。", browser.Post(add, DbForm("T4A", "t4_prv_a", "wrong", "btnConnTest")));
			// The order matters: the connection test reports the database missing until
			// btnCreateDB creates it, and btnSave registers it afterwards.
			Assert.Contains("该数据库不存在请创建", browser.Post(add, DbForm("T4A", "t4_prv_a", "HBBBSA", "btnConnTest")));
			Assert.Contains("创建数据库成功！", browser.Post(add, DbForm("T4A", "t4_prv_a", "HBBBSA", "btnCreateDB")));
			Assert.Contains("私有数据库注册成功。", browser.Post(add, DbForm("T4A", "t4_prv_a", "HBBBSA", "btnSave")));
			// Creation leaves a ConsolidateItem table in the new database, the table the next save
			// looks for.
			Assert.Equal("1", Browser.Sql("select count(*) from information_schema.tables where table_schema='t4_prv_a' and table_name='ConsolidateItem'"));
			// The account database has no ConsolidateItem table: it is not a private database.
			Assert.Contains("该数据库不是合并报表的私有数据库", browser.Post(add, DbForm("T4B", SiteFixture.Account, "HBBBSA", "btnSave")));
			// Only T4A is registered; the refused T4B left no row.
			Assert.Equal("1", Browser.Sql("select count(*) from HB_DbRegister where DbRegisterCode like 'T4%'"));

			// Modify: a wrong password fails the connection test with the server's reason; the caption stays.
			string id = Browser.Sql("select DbRegisterID from HB_DbRegister where DbRegisterCode='T4A'");
			browser.Get("aspx/PrivateDB/PrivateDBModify.aspx?DbRegisterID=" + id);
			// The form is posted back to the page's own URL, which carries the DbRegisterID.
			string page = browser.Post(browser.Url, "DBParasOperModify$txtComputer", "localhost", "DBParasOperModify$txtInstance", "", "DBParasOperModify$txtDBName", "t4_prv_a",
				"DBParasOperModify$txtUserID", "sa", "DBParasOperModify$txtPassword", "wrong", "DBParasOperModify$txtDescription", "x", "btnConnTest", "OK");
			Assert.Contains("连接测试失败：", page);
			Assert.Contains("修改私有数据库", page);

			// An unused registration is deleted from the list.
			page = browser.Get("aspx/PrivateDB/PrivateDBList.aspx");
			// Grid link buttons render as __doPostBack calls with HTML-encoded quotes; the group
			// captures the event target of the delete link in the row whose code is T4A.
			Match delete = Regex.Match(page, "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>删除</a></td><td>T4A<");
			Assert.True(delete.Success);
			browser.Post("aspx/PrivateDB/PrivateDBList.aspx", "__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", "");
			Assert.Equal("0", Browser.Sql("select count(*) from HB_DbRegister where DbRegisterCode='T4A'"));
		}

		[Fact]
		public void LinkStartStopAndDeleteAnAnalysisFirm()
		{
			// The private database and its registration are made with SQL; the database needs only
			// a ConsolidateItem table.
			Browser.Sql("create database if not exists t4_prv_b; create table if not exists t4_prv_b.ConsolidateItem (ConsolidateItemCode varchar(50)); "
				+ "delete from HB_FirmDB where FirmCode='T403'; delete from HB_DbRegister where DbRegisterCode='T4PB'; "
				+ "insert into HB_DbRegister (DbRegisterCode, Computer, DBName, DbUser, Pwd) values ('T4PB', 'localhost', 't4_prv_b', 'sa', 'HBBBSA')");
			Browser browser = SignedIn();
			browser.Get("aspx/AnalyseFirm/AnalyseFirmAdd.aspx");
			browser.Post(browser.Url, "AnalyseFirmParasAdd$drpFrim", "T403", "AnalyseFirmParasAdd$drpDb", "T4PB", "AnalyseFirmParasAdd$drpStauts", "F", "btnSave", "OK");
			// A successful save redirects, so Save=Success shows in the URL the browser ended at.
			Assert.Contains("Save=Success", browser.Url);
			Assert.Equal("F", Browser.Sql("select Status from HB_FirmDB where FirmCode='T403' and DbRegisterCode='T4PB'"));

			string list = "aspx/AnalyseFirm/AnalyseFirmList.aspx";
			string page = browser.Get(list);
			// The tempered pattern keeps the match inside one table row, the one holding T403.
			string row = Regex.Match(page, "<tr[^>]*>(?:(?!</tr>).)*T403(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
			// In that row the first postback link toggles start and stop and the second deletes,
			// as the status checks below show.
			string[] links = Regex.Matches(row, "__doPostBack\\(&#39;([^&]+)&#39;").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
			browser.Post(list, "__EVENTTARGET", links[0], "__EVENTARGUMENT", "");
			Assert.Equal("O", Browser.Sql("select Status from HB_FirmDB where FirmCode='T403'"));
			page = browser.Get("aspx/AnalyseFirm/AnalyseFirmResDetail.aspx?FirmID=T403");
			Assert.Contains("t4_prv_b", page);
			Assert.Contains("分析模板", page);
			Assert.Contains("T403", browser.Get("aspx/AnalyseFirm/AnalyseFirmResList.aspx"));

			// In use it cannot be deleted; stopped it can.
			browser.Get(list);
			browser.Post(list, "__EVENTTARGET", links[1], "__EVENTARGUMENT", "");
			// A delete while the status is O is refused and the row stays.
			Assert.Equal("1", Browser.Sql("select count(*) from HB_FirmDB where FirmCode='T403'"));
			browser.Get(list);
			browser.Post(list, "__EVENTTARGET", links[0], "__EVENTARGUMENT", "");
			browser.Get(list);
			browser.Post(list, "__EVENTTARGET", links[1], "__EVENTARGUMENT", "");
			Assert.Equal("0", Browser.Sql("select count(*) from HB_FirmDB where FirmCode='T403'"));
		}

		/// <summary>
		/// OnInit is protected, so the subclass exposes it: Start gives the control a parent Page
		/// and runs its init step as a page would, with no request behind it.
		/// </summary>
		private class TestTreeListSelect : TreeListSelect
		{
			public void Start()
			{
				Page page = new Page();
				page.Controls.Add(this);
				OnInit(EventArgs.Empty);
			}
		}

		[Fact]
		public void TreeListSelectReturnsThePostedChoice()
		{
			FirmSortData data = new FirmSortData();
			// One root and one firm node under it, whose name holds an '&' to check escaping in
			// node data and in posted values.
			data.Tables["FirmSort"].Rows.Add(1, "", "Root", DBNull.Value, 1, "R", 0L);
			data.Tables["FirmSort"].Rows.Add(2, "F1", "Firm & one", 1, 1, "E", 0L);
			FirmData firms = new FirmData();
			firms.Tables["Company"].Rows.Add("F1", "Firm & one");
			firms.Tables["Company"].Rows.Add("F2", "Firm two");
			TestTreeListSelect control = new TestTreeListSelect();
			control.ID = "firmList";
			control.Start();
			control.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(data);
			control.DataLeftListText = "cComAbbName";
			control.DataLeftListValue = "cComCode";
			control.DataSourceLeftList = firms.Tables["Company"];
			control.DataBind();
			StringWriter html = new StringWriter();
			control.RenderControl(new HtmlTextWriter(html));
			Assert.Contains("data-mode=\"firm\"", html.ToString());
			Assert.Contains("data-nodedata=\"F1&amp;Firm &amp; one&amp;E\"", html.ToString());
			Assert.Contains("<option value=\"F2\">Firm two</option>", html.ToString());

			NameValueCollection form = new NameValueCollection();
			// The posted value is URL-encoded code=name pairs joined by '&': %26 and '+' decode to
			// '&' and a space, so the first pair is F1 named "Firm & one".
			form["firmList"] = "F1=Firm+%26+one&F2=Firm+two";
			control.LoadPostData("firmList", form);
			Assert.Equal("F1,F2", control.GetRightValues());
			string[,] chosen = control.GetSelectedDataArray();
			// One row per chosen firm; column 1 holds the decoded name.
			Assert.Equal(2, chosen.GetLength(0));
			Assert.Equal("Firm & one", chosen[0, 1]);
		}
	}
}
