/*
 * Drives the purchase pages of the running site through a Browser session and checks each outcome
 * in the returned HTML and, through Browser.Sql, in the database. Each test works on a firm code
 * of its own, which OnNewFirm clears of purchases and signs into, so tests do not see each other's
 * rows and can be rerun. Add, RowButtons and Click turn form posts into one-line steps: RowButtons
 * reads the image-button names out of a listed row, and Click posts one back as an image click.
 * Each click's response becomes the next list that button names are read from.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>PUR-1, PUR-2 and the paged grid (GRID-1) through the running site.</summary>
	[Collection("site")]
	public class PurchaseTests
	{
		private readonly SiteFixture site;

		public PurchaseTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>A firm of its own for each test, with the demo user's session on it.</summary>
		private Browser OnNewFirm(string firmCode)
		{
			// Clearing the firm's purchases and inserting the firm only if it is missing lets a
			// test run again on a database that already holds its rows.
			Browser.Sql("delete from HB_Purchase where FirmCode='" + firmCode + "'; insert ignore into HB_Firm (FirmCode, FirmName) values ('" + firmCode + "', 'Firm " + firmCode + "')");
			Browser browser = new Browser(site);
			browser.SignInOn(firmCode);
			return browser;
		}

		/// <summary>
		/// Loads the add form, then posts the date and capitalization with fixed 2, 3 and 4 in the
		/// other three fields, plus the save button. It returns the page the save produced, where
		/// the tests look for the success or refusal message.
		/// </summary>
		private static string Add(Browser browser, string date, string capitalization)
		{
			browser.Get("aspx/Purchase/PurchaseAdd.aspx");
			return browser.Post("aspx/Purchase/PurchaseAdd.aspx", "PurchaseModuleAdd$txtDate", date, "PurchaseModuleAdd$txt1", capitalization,
				"PurchaseModuleAdd$txt2", "2", "PurchaseModuleAdd$txt3", "3", "PurchaseModuleAdd$txt4", "4", "BtnSave", "OK");
		}

		/// <summary>The names of the image buttons (delete, modify, apply) in the list row of a date.</summary>
		private static string[] RowButtons(string html, string date)
		{
			// Singleline lets . span line breaks, and (?:(?!</tr>).)* keeps the match inside one
			// row. For 2024-01-31 it takes the first <tr> whose content up to its own </tr> holds
			// that date, not a stretch across several rows.
			Match row = Regex.Match(html, "<tr[^>]*>(?:(?!</tr>).)*" + date + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
			Assert.True(row.Success, "no row for " + date);
			// Either attribute order is accepted. Only one of the two groups captures and the
			// other is empty, so joining both below yields the name. Names come in page order,
			// which the tests use as 0 delete, 1 modify and 2 apply.
			MatchCollection names = Regex.Matches(row.Value, "<input[^>]*type=\"image\"[^>]*name=\"([^\"]+)\"|<input[^>]*name=\"([^\"]+)\"[^>]*type=\"image\"");
			string[] result = new string[names.Count];
			for (int i = 0; i < names.Count; i++)
			{
				result[i] = names[i].Groups[1].Value + names[i].Groups[2].Value;
			}
			return result;
		}

		private static string Click(Browser browser, string button)
		{
			// An image input submits as name.x and name.y click coordinates, so posting both is
			// what the page takes as a press of that button.
			return browser.Post("aspx/Purchase/PurchaseList.aspx", button + ".x", "1", button + ".y", "1");
		}

		[Fact]
		public void AddModifyApplyAndDeletePurchases()
		{
			Browser browser = OnNewFirm("P01");
			Assert.Contains("保存成功。", Add(browser, "2024-01-31", "1000"));
			// A second record on a date that already has one is refused with the duplicate-date
			// message.
			Assert.Contains("该日期已有采购记录", Add(browser, "2024-01-31", "5"));
			Add(browser, "2024-02-29", "2000");

			string list = browser.Get("aspx/Purchase/PurchaseList.aspx");
			// The list formats amounts with digit grouping and two decimals, so 1000 shows as
			// 1,000.00.
			Assert.Contains("1,000.00", list);
			// Modify the first record through the list's modify button.
			browser.Post("aspx/Purchase/PurchaseList.aspx", RowButtons(list, "2024-01-31")[1] + ".x", "1", RowButtons(list, "2024-01-31")[1] + ".y", "1");
			// The modify form holds the stored amount with four decimals.
			Assert.Contains("value=\"1000.0000\"", browser.Html);
			// Posting to browser.Url sends the save to the page the modify click ended on.
			Assert.Contains("保存成功。", browser.Post(browser.Url, "PurchaseModuleModify$txtDate", "2024-01-31", "PurchaseModuleModify$txt1", "1500",
				"PurchaseModuleModify$txt2", "2", "PurchaseModuleModify$txt3", "3", "PurchaseModuleModify$txt4", "4", "BtnSave", "OK"));

			// Apply the first, then neither delete nor modify reaches it; delete the second.
			list = browser.Get("aspx/Purchase/PurchaseList.aspx");
			Assert.Contains("1,500.00", list);
			list = Click(browser, RowButtons(list, "2024-01-31")[2]);
			// Apply is seen in the table as State 1.
			Assert.Equal("1", Browser.Sql("select State from HB_Purchase where FirmCode='P01' and PurchaseDate='2024-01-31'"));
			// Delete (index 0) and then modify (index 1) on the applied row both leave it in the
			// list.
			list = Click(browser, RowButtons(list, "2024-01-31")[0]);
			Assert.Contains("2024-01-31", list);
			list = Click(browser, RowButtons(list, "2024-01-31")[1]);
			Assert.Contains("2024-01-31", list);
			// The unapplied second record can still be deleted, which leaves a single row for P01.
			list = Click(browser, RowButtons(list, "2024-02-29")[0]);
			Assert.DoesNotContain("2024-02-29", list);
			Assert.Equal("1", Browser.Sql("select count(*) from HB_Purchase where FirmCode='P01'"));
		}

		[Fact]
		public void AnEmptyPurchaseDateIsRefused()
		{
			Browser browser = OnNewFirm("P02");
			browser.Get("aspx/Purchase/PurchaseAdd.aspx");
			// An empty date yields the failure message and writes no row.
			Assert.Contains("保存失败", browser.Post("aspx/Purchase/PurchaseAdd.aspx", "PurchaseModuleAdd$txtDate", "", "PurchaseModuleAdd$txt1", "1",
				"PurchaseModuleAdd$txt2", "2", "PurchaseModuleAdd$txt3", "3", "PurchaseModuleAdd$txt4", "4", "BtnSave", "OK"));
			Assert.Equal("0", Browser.Sql("select count(*) from HB_Purchase where FirmCode='P02'"));
		}

		[Fact]
		public void TheListPagesAndKeepsItsBounds()
		{
			Browser browser = OnNewFirm("P03");
			Assert.Contains("没有数据。", browser.Get("aspx/Purchase/PurchaseList.aspx"));
			// seq_0_to_44 yields 0 to 44, so 45 rows are dated 2020-01-01 through 2020-02-14.
			Browser.Sql("insert into HB_Purchase (FirmCode, PurchaseDate, TimeStamp) select 'P03', date_add('2020-01-01', interval seq day), '1' from seq_0_to_44");
			string list = browser.Get("aspx/Purchase/PurchaseList.aspx");
			// The first page ends at 2020-01-20, the 20th date, so the list shows 20 rows a page
			// in date order.
			Assert.Contains("2020-01-20", list);
			Assert.DoesNotContain("2020-01-21", list);
			// ImageButton4 leads to the page holding 2020-02-14, the third and last of the three
			// pages: rows 41 to 45, 2020-02-10 to 2020-02-14.
			list = browser.Post("aspx/Purchase/PurchaseList.aspx", "TableControl$NavBarTop$ImageButton4.x", "1", "TableControl$NavBarTop$ImageButton4.y", "1");
			Assert.Contains("2020-02-14", list);
			Assert.DoesNotContain("2020-01-20", list);
			// Next on the last page stays there; a page number past the end is ignored.
			list = browser.Post("aspx/Purchase/PurchaseList.aspx", "TableControl$NavBarTop$ImageButton3.x", "1", "TableControl$NavBarTop$ImageButton3.y", "1");
			Assert.Contains("2020-02-14", list);
			// TextBox1 together with ImageButton5 goes to the typed page, and 9 lies beyond the
			// three pages.
			list = browser.Post("aspx/Purchase/PurchaseList.aspx", "TableControl$NavBarTop$TextBox1", "9", "TableControl$NavBarTop$ImageButton5.x", "1", "TableControl$NavBarTop$ImageButton5.y", "1");
			Assert.Contains("2020-02-14", list);
			// Page 2 holds rows 21 to 40, which are 2020-01-21 to 2020-02-09.
			list = browser.Post("aspx/Purchase/PurchaseList.aspx", "TableControl$NavBarTop$TextBox1", "2", "TableControl$NavBarTop$ImageButton5.x", "1", "TableControl$NavBarTop$ImageButton5.y", "1");
			Assert.Contains("2020-01-21", list);
			Assert.DoesNotContain("2020-02-14", list);
		}

		[Fact]
		public void BrowseAnotherFirmsPurchases()
		{
			Browser other = OnNewFirm("P04");
			Add(other, "2023-06-30", "777");
			Browser browser = OnNewFirm("P05");
			browser.Get("aspx/Purchase/PurchaseBrowse.aspx");
			// Setting __EVENTTARGET to the drop-down makes the post act as its change event. That
			// switches the view to P04's purchases, which P05's session can then read.
			string page = browser.Post("aspx/Purchase/PurchaseBrowse.aspx", "DropDownList1", "P04", "__EVENTTARGET", "DropDownList1");
			Assert.Contains("2023-06-30", page);
			Assert.Contains("777.00", page);
		}
	}
}
