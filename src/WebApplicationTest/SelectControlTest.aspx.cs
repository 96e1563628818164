/*
 * Test page for the two selection controls. On the first request Page_Load gives myList1 a
 * three-row item table and myTree1 a tree builder over a three-firm table; the button then writes
 * both controls' selections into txtResult.
 */
namespace WebApplicationTest
{
	using System;
	using System.Data;
	using SELSARO.HBBB.Common.Util;

	/// <summary>
	/// 列表选择控件（ListSelect.ascx）和树列表选择控件（TreeListSelect.ascx）的测试页。
	/// </summary>
	public class SelectControlTest : System.Web.UI.Page
	{
		// 定义控件
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox txtResult;
		protected SELSARO.HBBB.Web.modules.component.ListSelect myList1;
		protected SELSARO.HBBB.Web.modules.component.TreeListSelect myTree1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The controls read these in their own Load, which follows the page's.
			if (!IsPostBack)
			{
				DataSet items = new DataSet();
				items.Tables.Add("Item").Columns.Add("Code");
				items.Tables["Item"].Columns.Add("Name");
				items.Tables["Item"].Rows.Add("01", "现金");
				items.Tables["Item"].Rows.Add("02", "银行存款");
				items.Tables["Item"].Rows.Add("03", "应收账款");
				myList1.UCSelfName = "myList1";
				myList1.data = items;
				myList1.lListBoxName = "Name";
				myList1.lListBoxValue = "Code";

				DataTable firms = new DataTable();
				firms.Columns.Add("Code");
				firms.Columns.Add("Name");
				firms.Columns.Add("Parent");
				firms.Rows.Add("001", "示例集团", "");
				firms.Rows.Add("101", "示例子公司一", "001");
				firms.Rows.Add("102", "示例子公司二", "001");
				// Firms 101 and 102 name 001 in Parent, and 001's empty Parent matches no Code.
				TreeViewBuilderByDataSet builder = new TreeViewBuilderByDataSet();
				builder.DT = firms;
				builder.NodeIdColumn = "Code";
				builder.NodeTextColumn = new ShowManagerSimple("Name");
				builder.ParentNodeIdColumn = "Parent";
				myTree1.treeBuilder = builder;
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			// Each control's selection is joined with commas, the ListSelect part first.
			txtResult.Text = "ListSelect：" + string.Join(",", myList1.ListContent) + "；TreeListSelect：" + string.Join(",", myTree1.GetSelectedList());
		}
	}
}
