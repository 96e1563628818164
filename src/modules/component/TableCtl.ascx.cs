/*
 * Wraps a DataGrid in a user control with top and bottom page navigation bars and a no-data
 * notice, and offers helpers that build template columns for it. Callers add columns through the
 * Add methods, set DataSource and DataMember, then call DataBind, which binds the grid and sets
 * the notice from the row count. While the grid binds, Table_ItemDataBound makes each row a
 * double-click target whose query string comes from the identity columns' shown text. The paging
 * methods raise the caller's events only when the page numbers held in the bar labels allow a
 * move, and grid item commands are forwarded to OnItemCommandHandler.
 */
using System;
using System.Data;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	/// TableCtl 通用数据表格
	///
	/// 外部操作
	///用Table.DataSource = new ?
	///用Table.DataBind()显示
	/// </summary>
	public abstract class TableCtl : ModuleBase
	{
		/// <summary>
		/// DataSource, DataMember and Columns all pass straight through to this grid.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid Table;
		/// <summary>
		/// Supplies the localized no-data message looked up under Info.TableNoData.
		/// </summary>
		private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		/// <summary>
		/// Both bars carry page number and page count labels; only the top bar is read back, and
		/// the bottom bar mirrors it.
		/// </summary>
		protected NavBar NavBarTop;
		protected System.Web.UI.WebControls.Label NoRowWarning;
		protected NavBar NavBarBottom;
		protected System.Web.UI.WebControls.Panel Panel1;

		#region Events Handlers

		/// <summary>
		/// Handler lists behind the public events below; they start null, and each raising method
		/// checks for null first.
		/// </summary>
		private PagingFirstHandler onPagingFirst;
		private PagingFrontHandler onPagingFront;
		private PagingNextHandler onPagingNext;
		private PagingLastHandler onPagingLast;
		private PagingTurnToHandler onPagingTurnTo;
		private ItemCommandHandler onItemCommand;

		public delegate void PagingFirstHandler(object sender, System.EventArgs e);
		public delegate void PagingFrontHandler(object sender, System.EventArgs e);
		public delegate void PagingNextHandler(object sender, System.EventArgs e);
		public delegate void PagingLastHandler(object sender, System.EventArgs e);
		public delegate void PagingTurnToHandler(object sender, System.EventArgs e);
		/// <summary>
		/// Matches the grid's ItemCommand signature, so grid events can be passed on unchanged.
		/// </summary>
		public delegate void ItemCommandHandler(object source, DataGridCommandEventArgs e);

		public event PagingFirstHandler OnPagingFirstHandler 
		{
			// Each accessor adds to or removes from the private field, so several handlers can
			// subscribe and all run in order.
			add { onPagingFirst += value; } 
			remove { onPagingFirst -= value; }
		}

		public event PagingFrontHandler OnPagingFrontHandler 
		{
			add { onPagingFront += value; } 
			remove { onPagingFront -= value; }
		}

		public event PagingNextHandler OnPagingNextHandler 
		{
			add { onPagingNext += value; } 
			remove { onPagingNext -= value; }
		}

		public event PagingLastHandler OnPagingLastHandler 
		{
			add { onPagingLast += value; } 
			remove { onPagingLast -= value; }
		}

		public event PagingTurnToHandler OnPagingTurnToHandler
		{
			add { onPagingTurnTo += value; } 
			remove { onPagingTurnTo -= value; }
		}

		public event ItemCommandHandler OnItemCommandHandler 
		{
			add { onItemCommand += value; } 
			remove { onItemCommand -= value; }
		}

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// 当前页数
		/// </summary>
		public int CurrentPageNo
		{
			get
			{
				int CurrentPageNo = 0;
				// The page number lives only as text in the top bar's label and is parsed back on
				// each read; the setter writes both bars so they agree.
				CurrentPageNo = HBBBString.GetInt(this.NavBarTop.PageNoLabel.Text);
				return CurrentPageNo;
			}
			set
			{
				NavBarTop.PageNoLabel.Text = value.ToString();
				NavBarBottom.PageNoLabel.Text = value.ToString();
			}
		}

		/// <summary>
		/// 顶部页面导航栏
		/// </summary>
		public NavBar NavigationBarTop
		{
			get
			{
				return this.NavBarTop;
			}
		}

		/// <summary>
		/// 底部页面导航栏
		/// </summary>
		public NavBar NavigationBarButtom
		{
			get
			{
				return this.NavBarBottom;
			}
		}
		
		/// <summary>
		/// 总页数
		/// </summary>
		public int PageCount
		{
			get
			{
				int PageCount = 0;
				// Read from the top bar only; the setter keeps both bars' labels equal, and Next
				// and Last compare against this value.
				PageCount = HBBBString.GetInt(this.NavBarTop.PageCountLabel.Text);
				return PageCount;
			}
			set
			{
				this.NavBarTop.PageCountLabel.Text = value.ToString();
				this.NavBarBottom.PageCountLabel.Text = value.ToString();
			}
		}

		#region 用户控件属性

		/// <summary>
		/// 辨认列名称
		/// </summary>
		private string identityColumnCaption = null;
		/// <summary>
		/// Names, by control ID, the row control whose shown text forms the double-click query; it
		/// takes priority over IdentityColumnCaptions.
		/// </summary>
		public System.String IdentityColumnCaption
		{
			get { return identityColumnCaption; }
			set { identityColumnCaption = value; }
		}

		/// <summary>
		/// 辨认列名称数组
		/// </summary>
		string[] identityColumnCaptions;
		/// <summary>
		/// Used only when IdentityColumnCaption is null. The first name must match a control in the
		/// row for any handler to be added, and every later name must match too, since its text is
		/// read without a check.
		/// </summary>
		public System.String[] IdentityColumnCaptions
		{
			get { return identityColumnCaptions; }
			set { identityColumnCaptions = value; }
		}

		/// <summary>
		/// 追加的参数
		/// </summary>
		string appendArgument = null;
		/// <summary>
		/// Appended as written after '&amp;' to the double-click query when an identity column is
		/// set.
		/// </summary>
		public System.String AppendArgument
		{
			get { return appendArgument; }
			set { appendArgument = value; }
		}

		#endregion

		/// <summary>
		/// 显示数据
		/// </summary>
		public void DataBind()
		{
			// The grid is bound before the row count is checked, so an error while binding leaves
			// the notice from the previous call.
			Table.DataBind();

			// A DataView, DataSet or DataTable source (typed sets included) sets the notice; any
			// other source leaves it as it was. A null DataSource throws here.
			if (this.DataSource is DataView)
			{
				if (((DataView)this.DataSource).Count == 0)
				{
					NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
				}
				else
				{
					NoRowWarning.Text = "";
				}
			}
			else if (this.DataSource is DataSet)
			{
				// The table is looked up by DataMember; an empty DataMember means the first table,
				// as the grid itself binds.
				DataSet aDataSet = (DataSet)this.DataSource;
				// A DataMember that names no table makes Tables return null, and the row count
				// check then throws, so the member must name an existing table.
				DataTable aTable = (this.DataMember == null || this.DataMember.Length == 0) ? aDataSet.Tables[0] : aDataSet.Tables[this.DataMember];
				if (aTable.Rows.Count == 0)
				{
					NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
				}
				else
				{
					NoRowWarning.Text = "";
				}
			}
			else if (this.DataSource is DataTable)
			{
				if (((DataTable)this.DataSource).Rows.Count == 0)
				{
					NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
				}
				else
				{
					NoRowWarning.Text = "";
				}
			}
		}

		/// <summary>
		/// 数据源
		/// </summary>
		public object DataSource
		{
			get
			{
				return this.Table.DataSource;
			}
			set
			{
				this.Table.DataSource = value;
			}
		}
		
		/// <summary>
		/// 数据源成员, 绑定数据集时使用
		/// </summary>
		public string DataMember
		{
			get
			{
				return this.Table.DataMember;
			}
			set
			{
				this.Table.DataMember = value;
			}
		}

		/// <summary>
		/// 表格列集合
		/// </summary>
		public DataGridColumnCollection Columns
		{
			get
			{
				return this.Table.Columns;
			}
		}

		/// <summary>
		/// 第一页
		/// </summary>
		public void First()
		{
			// Raised only when the current page is above 1 and a handler is attached; the sender
			// is a new object rather than this control. Front uses the same test.
			if ((this.CurrentPageNo > 1) && (onPagingFirst != null))
			{
				onPagingFirst(new object(), new System.EventArgs());
			}
		}

		/// <summary>
		/// 前一页
		/// </summary>
		public void Front()
		{
			if ((this.CurrentPageNo > 1) && (onPagingFront != null))
			{
				onPagingFront(new object(), new System.EventArgs());
			}
		}

		/// <summary>
		/// 后一页
		/// </summary>
		public void Next()
		{
			// Raised only while the current page is below PageCount, so with both labels at 3 of 3
			// nothing happens. Last uses the same test.
			if ((this.CurrentPageNo < this.PageCount) && (onPagingNext != null))
			{
				onPagingNext(new object(), new System.EventArgs());
			}
		}

		/// <summary>
		/// 最末页
		/// </summary>
		public void Last()
		{
			if ((this.CurrentPageNo < this.PageCount) && (onPagingLast != null))
			{
				onPagingLast(new object(), new System.EventArgs());
			}
		}

		/// <summary>
		/// 转到指定页
		/// </summary>
		public void To()
		{
			// No page check is made here, and any exception from the handlers is caught and
			// discarded without a message.
			if (onPagingTurnTo != null)
			{
				try
				{
					onPagingTurnTo(new object(), new System.EventArgs());
				}
				catch 
				{

				}

			}
		}

		/// <summary>
		/// 增加一个数据列
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <returns></returns>
		public TemplateColumn AddDataColumn(string columnName)
		{
			// Each Add method appends to the grid's columns in call order and returns the column,
			// so the caller can set header, style or template properties; this template's
			// BindColumnCaption must be set that way before binding.
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemTemplate = new DataColumnTemplate();
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个数据列（带数据转换）
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <param name="conversion">数据转换数组</param>
		/// <returns></returns>
		public TemplateColumn AddDataColumn(string columnName, string[] conversion)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemTemplate = new DataColumnTemplate(conversion);
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个数据列（带数据转换）
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <param name="conversions">数据转换数组</param>
		/// <returns></returns>
		public TemplateColumn AddData2Column(string columnName, Conversion[] conversions)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemTemplate = new DataColumnTemplate2(conversions);
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个超链接数据列
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <param name="NavigateUrl">跳转浏览器地址</param>
		/// <returns></returns>
		public TemplateColumn AddHyperLinkDataColumn(string columnName, string NavigateUrl)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemTemplate = new HyperLinkDataColumnTemplate(NavigateUrl);
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个超链接数据列
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <param name="NavigateUrl">跳转浏览器地址</param>
		/// <param name="conversion">数据转换数组</param>
		/// <returns></returns>
		public TemplateColumn AddHyperLinkDataColumn(string columnName, string NavigateUrl, string[] conversion)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			// The conversion array follows the same even and odd pair layout as the plain data
			// column.
			templateColumn.ItemTemplate = new HyperLinkDataColumnTemplate(NavigateUrl, conversion);
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个超链接数据列
		/// </summary>
		/// <param name="columnName">标题文本</param>
		/// <param name="NavigateUrl">跳转浏览器地址</param>
		/// <param name="conversions">数据转换数组</param>
		/// <returns></returns>
		public TemplateColumn AddHyperLinkData2Column(string columnName, string NavigateUrl, Conversion[] conversions)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemTemplate = new HyperLinkDataColumnTemplate2(NavigateUrl, conversions);
			templateColumn.HeaderText = columnName;
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个超链接图片列
		/// </summary>
		/// <param name="NavigateUrl">跳转浏览器地址</param>
		/// <param name="ImageUrl">图片路径</param>
		/// <param name="ToolTip">提示信息</param>
		/// <returns></returns>
		public TemplateColumn AddHyperLinkColumn(string NavigateUrl, string ImageUrl, string ToolTip)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			// Icon columns get a fixed 10-pixel width; the modify and delete column below gets 50
			// pixels.
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new HyperLinkColumnTemplate(NavigateUrl, ImageUrl, ToolTip);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个修改-删除-复位列
		/// </summary>
		/// <param name="NavigateUrl">跳转浏览器地址</param>
		/// <param name="ModidyImageUrl">修改图片路径</param>
		/// <param name="DeleteImageUrl">删除图片路径</param>
		/// <param name="CommandName">命令名称</param>
		/// <returns></returns>
		public TemplateColumn AddModifyDeleteColumn(string NavigateUrl, string ModidyImageUrl, string DeleteImageUrl, string CommandName)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(50);
			// Wrap is turned off so the modify and delete images stay on one line within that
			// width.
			templateColumn.ItemStyle.Wrap = false;
			templateColumn.ItemTemplate = new ModifyDeleteColumnTemplate(NavigateUrl, ModidyImageUrl, DeleteImageUrl, CommandName);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个命令按钮列（附带确认框）
		/// </summary>
		/// <param name="ImageUrl">路径</param>
		/// <param name="ToolTip">提示文本</param>
		/// <param name="confirmMsg">确认框显示文本</param>
		/// <param name="CommandName">命令名称</param>
		/// <returns></returns>
		public TemplateColumn AddImageButtonColumn(string ImageUrl, string ToolTip, string confirmMsg, string CommandName)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new ImageButtonColumnTemplate(ImageUrl, ToolTip, confirmMsg, CommandName);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个命令按钮列
		/// </summary>
		/// <param name="ImageUrl">路径</param>
		/// <param name="ToolTip">提示文本</param>
		/// <param name="CommandName">命令名称</param>
		/// <returns></returns>
		public TemplateColumn AddImageButtonColumn(string ImageUrl, string ToolTip, string CommandName)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new ImageButtonColumnTemplate(ImageUrl, ToolTip, CommandName);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个多态按钮列
		/// </summary>
		/// <param name="States">多态状态列表</param>
		/// <param name="CommandName">命令名称</param>
		/// <returns></returns>
		public TemplateColumn AddMultiStateColumn(ArrayList States, string CommandName)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new MultiStateColumnTemplate(States, CommandName);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		/// 增加一个多态按钮列, 为父多态用
		/// </summary>
		/// <param name="States">多态状态数组</param>
		/// <param name="CommandName">命令名称</param>
		/// <returns></returns>
		public TemplateColumn AddMultiState2Column(State[] States, string CommandName)
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new MultiStateColumnTemplate2(States, CommandName);
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		///复选框
		/// </summary>
		/// <returns></returns>
		public TemplateColumn AddCheckBoxColumn()
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new CheckBoxColumnTemplate();
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		/// <summary>
		///下拉列表框
		/// </summary>
		/// <returns></returns>
		public TemplateColumn AddDropDownListColumn()
		{
			TemplateColumn templateColumn = new TemplateColumn();
			templateColumn.ItemStyle.Width = Unit.Pixel(10);
			templateColumn.ItemTemplate = new DropDownListColumnTemplate();
			Table.Columns.Add(templateColumn);
			return templateColumn;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the grid's ItemCommand and
			// ItemDataBound handlers and the Load handler are wired before the base init work.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Table.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.Table_ItemCommand);
			this.Table.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.Table_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void Table_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Runs for every grid item, header and footer included, and each cell gets a nowrap
			// attribute.
			foreach (TableCell cell in e.Item.Cells)
			{
				cell.Attributes.Add("nowrap", "true");
			}

			TableRow aRow = null;
			string aString = null;

			if (IdentityColumnCaption != null)
			{
				// FindControl searches the item by the ID that the data templates give their Label
				// or HyperLink, which is their BindColumnCaption; items without that control, such
				// as the header, get no row handlers.
				Control aIdentity = e.Item.FindControl(IdentityColumnCaption);
			
				if (aIdentity != null)
				{
					// The found control sits in a TableCell inside the DataGridItem row, so two
					// Parent steps reach the row that gets the script attributes.
					aRow = (TableRow)aIdentity.Parent.Parent;
					// The shown text is HTML-decoded and then URL-encoded for the query string,
					// e.g. "A&amp;B" becomes "A%26B".
					aString = "?" + IdentityColumnCaption + "=" + System.Web.HttpUtility.UrlEncode(GetText(aIdentity));

					if (appendArgument != null)
					{
						aString = aString + "&" + appendArgument;
					}

					aRow.Attributes.Add("OnDblClick", "javascript:ShowDetails('" + EscapeScriptString(aString) + "')");
					aRow.Attributes.Add("OnMouseOver", "javascript:MouseOver(this)");
					aRow.Attributes.Add("OnMouseLeave", "javascript:MouseLeave(this)");
					aRow.Attributes.Add("Style", "CURSOR: hand;");
				}
			}
			else
			{
				if (IdentityColumnCaptions != null)
				{
					Control aIdentity = e.Item.FindControl(IdentityColumnCaptions[0]);
				
					if (aIdentity != null)
					{
						aRow = (TableRow)aIdentity.Parent.Parent;
						// Builds the same query as the single-name case: the first name with '?'
						// and later ones with '&', e.g. ?Id=5&Type=2.
						aString = "?" + IdentityColumnCaptions[0] + "=" + System.Web.HttpUtility.UrlEncode(GetText(aIdentity));

						for (int i = 1; i < IdentityColumnCaptions.Length; i++)
						{
							aIdentity = e.Item.FindControl(IdentityColumnCaptions[i]);
							aString = aString + "&" + IdentityColumnCaptions[i] + "=" + System.Web.HttpUtility.UrlEncode(GetText(aIdentity));
						}

						if (appendArgument != null)
						{
							aString = aString + "&" + appendArgument;
						}
						aRow.Attributes.Add("OnDblClick", "javascript:ShowDetails('" + EscapeScriptString(aString) + "')");
						aRow.Attributes.Add("OnMouseOver", "javascript:MouseOver(this)");
						aRow.Attributes.Add("OnMouseLeave", "javascript:MouseLeave(this)");
						aRow.Attributes.Add("Style", "CURSOR: hand;");
					}
				}
			}
		}

		string GetText(Control ctl)
		{
			string str = null;

			// The type is matched by exact name, so only Label and HyperLink give text. Any other
			// control, even a subclass of those, yields null, which the HTML and URL encoding pass
			// through, leaving an empty value in the query.
			if (ctl.GetType().Name == "Label")
			{
				str = ((Label)ctl).Text;
			}
			else 
			{
				if (ctl.GetType().Name == "HyperLink")
				{
					str = ((HyperLink)ctl).Text;
				}
			}

			// Decoding reverses the HTML encoding the data templates apply to shown text, so the
			// query carries the raw value.
			return System.Web.HttpUtility.HtmlDecode(str);
		}

		private static string EscapeScriptString(string value)
		{
			if (value == null)
			{
				return value;
			}
			System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '\\' || c == '\'' || c == '"' || c == '%' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
				{
					builder.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}

		private void Table_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// The grid's source and arguments are passed on unchanged; with no subscriber the
			// command is ignored.
			if (onItemCommand != null)
			{
				onItemCommand(source, e);
			}
		}

		#endregion
	}
}
