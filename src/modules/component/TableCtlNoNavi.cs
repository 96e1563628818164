/*
 * Wraps a DataGrid named Table in a reusable module whose columns are built in code: each Add
 * method wraps one template object in a TemplateColumn and appends it to the grid. Callers set
 * DataSource and DataMember, add columns, then call DataBind, which binds the grid and then sets
 * or clears the NoRowWarning label depending on whether the bound source has rows. While the grid
 * binds, Table_ItemDataBound turns each row into a double-clickable row whose ShowDetails argument
 * is a query string built from the text of the controls named by IdentityColumnCaption or
 * IdentityColumnCaptions. Grid item commands are relayed unchanged to subscribers of
 * OnItemCommandHandler.
 */
namespace SELSARO.HBBB.Web.modules.component
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Resources;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Web.common;
    using SELSARO.HBBB.Common.Util;

    /// <summary>
    /// Table and NoRowWarning are only declared here, so a derived control must assign them before
    /// OnInit wires Table's events.
    /// </summary>
    public abstract class TableCtlNoNavi : ModuleBase
    {

        protected System.Web.UI.WebControls.DataGrid Table;
        /// <summary>
        /// Combined delegate behind OnItemCommandHandler; it stays null until the first
        /// subscription, which Table_ItemCommand checks before invoking.
        /// </summary>
        private ItemCommandHandler itemCommand;

        public event ItemCommandHandler OnItemCommandHandler
        {
            add
            {
                // Add and remove both lock on this control instance, so two concurrent
                // subscriptions cannot overwrite each other's update to the combined delegate.
                lock (this)
                {
                    itemCommand += value;
                }
            }
            remove
            {
                lock (this)
                {
                    itemCommand -= value;
                }
            }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {}

        /// <summary>
        /// Control ID looked up in each grid item to build a single-key query string; when it is
        /// set it takes precedence and IdentityColumnCaptions is ignored.
        /// </summary>
        private string identityColumnCaption;
        /// <summary>
        /// Ordered control IDs for a composite key; the first decides whether a row becomes
        /// clickable, and the rest are appended in array order.
        /// </summary>
        private string[] identityColumnCaptions;

        public string IdentityColumnCaption
        {
            get
            {
                return identityColumnCaption;
            }
            set
            {
                identityColumnCaption = value;
            }
        }

        public string[] IdentityColumnCaptions
        {
            get
            {
                return identityColumnCaptions;
            }
            set
            {
                identityColumnCaptions = value;
            }
        }


        // 为详细资料增加附加参数
        private string appendArgument;
        /// <summary>
        /// Must already be in query-string form, for example "type=1", because it is appended after
        /// an "&amp;" unchanged, with only the JavaScript escaping of the whole key string applied
        /// afterwards.
        /// </summary>
        public string AppendArgument
        {
            get
            {
                return appendArgument;
            }
            set
            {
                appendArgument = value;
            }
        }


        /// <summary>
        /// 绑定控件
        /// </summary>
        public void DataBind()
        {
            // The grid is bound first, so all rows and their ItemDataBound scripts exist before
            // the empty-data message is decided.
            Table.DataBind();

            // Typed sets derived from these types get the message too; a null DataSource throws
            // here, after binding has already run.
            if (DataSource is DataView)
                if (((DataView)DataSource).Count == 0)
                {
                    // An empty source shows the localized Info.TableNoData text, while a non-empty
                    // one clears the label, so a message left by an earlier bind of the same
                    // control does not persist.
                    NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
                    return;
                }
                else
                {
                    NoRowWarning.Text = "";
                    return;
                }

            // Only the table named by DataMember is counted, so DataMember must name a table that
            // exists in the set.
            if (DataSource is DataSet)
                if (((DataSet)DataSource).Tables[DataMember].Rows.Count == 0)
                {
                    NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
                    return;
                }
                else
                {
                    NoRowWarning.Text = "";
                    return;
                }

            // A source of any type other than DataView, DataSet or DataTable matches no branch and
            // leaves NoRowWarning with the text it already had.
            if (DataSource is DataTable)
                if (((DataTable)DataSource).Rows.Count == 0)
                {
                    NoRowWarning.Text = resMgr.GetString("Info.TableNoData");
                    return;
                }
                else
                {
                    NoRowWarning.Text = "";
                    return;
                }
        }

        /// <summary>
        /// Resource manager that supplies the Info.TableNoData text; it is set by the field
        /// initializer, so it is ready before DataBind can run.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;


        /// <summary>
        /// 数据源属性,指定要输出的数据集
        /// </summary>
        public Object DataSource
        {
            get
            {
                // DataSource and DataMember live on the grid itself, not in fields of this class,
                // so reading or setting them here is the same as doing so on Table.
                return ((BaseDataList)Table).DataSource;
            }
            set
            {
                ((BaseDataList)Table).DataSource = value;
            }
        }

        /// <summary>
        /// 数据成员名称属性,指定要输出的数据表名称
        /// </summary>
        public String DataMember
        {
            get
            {
                return ((BaseDataList)Table).DataMember;
            }
            set
            {
                ((BaseDataList)Table).DataMember = value;
            }
        }

        /// <summary>
        /// 列集合属性,继承用户可直接访问datagrid列
        /// </summary>
        public DataGridColumnCollection Columns
        {
            get
            {
                // Returns the grid's live collection, so columns changed through it are rendered
                // alongside those appended by the Add methods.
                return Table.Columns;
            }
        }

        /// <summary>
        /// 添加数据列
        /// </summary>
        /// <param name="columnName">列标题</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddDataColumn(String columnName)
        {
            // Columns are rendered in the order the Add methods are called, because each one
            // appends to the end of Table.Columns.
            TemplateColumn templateColumn = new TemplateColumn();

            //指定列的输出模板
            templateColumn.ItemTemplate = new DataColumnTemplate();
            // 设置列的标题
            templateColumn.HeaderText = columnName;
            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        /// <summary>
        /// 添加数据列,可对数据进行换算处理
        /// </summary>
        /// <param name="columnName">列标题</param>
        /// <param name="conversion">数据转换映射: 转换值1,映射结果1,转换值2,映射结果2…,默认值</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddDataColumn(String columnName, String[] conversion)
        {
            // The conversion array is handed unchanged to DataColumnTemplate, which applies the
            // pairs-then-default mapping to each cell's value.
            TemplateColumn templateColumn = new TemplateColumn();

            //指定列的输出模板
            templateColumn.ItemTemplate = new DataColumnTemplate(conversion);
            // 设置列的标题
            templateColumn.HeaderText = columnName;
            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        public TemplateColumn AddData2Column(string columnName, Conversion[] conversions)
        {
            // Counterpart of AddDataColumn that takes Conversion objects instead of a flat string
            // array; DataColumnTemplate2 applies them.
            TemplateColumn t = new TemplateColumn();
            t.ItemTemplate = new DataColumnTemplate2(conversions);
            t.HeaderText = columnName;
            Table.Columns.Add(t);
            return t;
        }
        /// <summary>
        /// 添加超连接列
        /// </summary>
        /// <param name="columnName">列标题</param>
        /// <param name="NavigateUrl">打开超链接指向的URL</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddHyperLinkDataColumn(String columnName, String NavigateUrl)
        {
            // NavigateUrl is passed to HyperLinkDataColumnTemplate, which builds each row's link;
            // apart from the template, only the header text is set.
            TemplateColumn templateColumn = new TemplateColumn();

            //指定列的输出模板
            templateColumn.ItemTemplate = new HyperLinkDataColumnTemplate(NavigateUrl);
            // 设置列的标题
            templateColumn.HeaderText = columnName;
            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        /// <summary>
        /// 添加超连接列,可对数据进行换算处理
        /// </summary>
        /// <param name="columnName">列标题</param>
        /// <param name="NavigateUrl">打开超链接指向的URL</param>
        /// <param name="conversion">数据转换映射: 转换值1,映射结果1,转换值2,映射结果2…,默认值</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddHyperLinkDataColumn(String columnName, String NavigateUrl, String[] conversion)
        {
            TemplateColumn templateColumn = new TemplateColumn();

            // 指定列的输出模板
            templateColumn.ItemTemplate = new HyperLinkDataColumnTemplate(NavigateUrl, conversion);
            // 设置列的标题
            templateColumn.HeaderText = columnName;
            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        public TemplateColumn AddHyperLinkData2Column(string columnName, string NavigateUrl, Conversion[] conversions)
        {
            // Counterpart of AddHyperLinkDataColumn that takes Conversion objects; both the link
            // and the displayed text come from HyperLinkDataColumnTemplate2.
            TemplateColumn t = new TemplateColumn();
            t.ItemTemplate = new HyperLinkDataColumnTemplate2(NavigateUrl, conversions);
            t.HeaderText = columnName;
            this.Table.Columns.Add(t);
            return t;
        }

        #region 列类型

        /// <summary>
        /// 添加超连接列,可定制超连接的显示图像,鼠标停留显示文字
        /// </summary>
        /// <param name="NavigateUrl">打开超链接指向的URL</param>
        /// <param name="ImageUrl">鼠标静止状态内容</param>
        /// <param name="ToolTip">鼠标停留显示文字</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddHyperLinkColumn(String NavigateUrl, String ImageUrl, String ToolTip)
        {
            // Icon columns get no header text and a fixed item width of 10 pixels, since new
            // Unit(int) measures in pixels.
            TemplateColumn templateColumn = new TemplateColumn();
            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);
            //指定列的输出模板
            templateColumn.ItemTemplate = new HyperLinkColumnTemplate(NavigateUrl, ImageUrl, ToolTip);

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        public TemplateColumn AddModifyDeleteColumn(String NavigateUrl, String ModidyImageUrl, String DeleteImageUrl, String CommandName)
        {
            // Widened to 50 pixels with wrapping turned off, so that the modify and delete images
            // stay on one line. CommandName is handed to the template, and commands raised inside
            // grid items reach OnItemCommandHandler subscribers through Table_ItemCommand.
            TemplateColumn templateColumn = new TemplateColumn();

            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(50);
            //为该列设置Wrap属性
            templateColumn.ItemStyle.Wrap = false;


            //指定列的输出模板
            templateColumn.ItemTemplate = new ModifyDeleteColumnTemplate(NavigateUrl, ModidyImageUrl, DeleteImageUrl, CommandName);

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        /// <summary>
        /// 添加按钮列，可定制显示图像,鼠标停留显示文字
        /// </summary>
        /// <param name="ImageUrl">鼠标静止状态内容</param>
        /// <param name="ToolTip">鼠标停留显示文字</param>
        /// <param name="CommandName">该按钮对应的操作命令</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddImageButtonColumn(String ImageUrl, String ToolTip, String CommandName)
        {
            // Same layout as AddHyperLinkColumn; the three strings are handed unchanged to
            // ImageButtonColumnTemplate.
            TemplateColumn templateColumn = new TemplateColumn();

            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);
            //指定列的输出模板
            templateColumn.ItemTemplate = new ImageButtonColumnTemplate(ImageUrl, ToolTip, CommandName);

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        public TemplateColumn AddImageButtonColumn(String ImageUrl, String ToolTip, String confirmMsg, String CommandName)
        {
            // In this overload confirmMsg comes before CommandName, so callers switching between
            // the three- and four-argument forms must keep the order straight.
            TemplateColumn templateColumn = new TemplateColumn();
            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);
            //指定列的输出模板
            templateColumn.ItemTemplate = new ImageButtonColumnTemplate(ImageUrl, ToolTip, confirmMsg, CommandName);
            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        /// <summary>
        /// 添加多状态按钮列,用于控制数据在多种状态之间循环切换，可以定制每种状态的按钮图像和鼠标停留显示文字
        /// </summary>
        /// <param name="CommandName">该按钮对应的操作命令</param>
        /// <returns>添加的列对象</returns>
        public TemplateColumn AddMultiStateColumn(System.Collections.ArrayList States, String CommandName)
        {
            // States is an untyped ArrayList handed straight to MultiStateColumnTemplate; its
            // elements must be of whatever type that template reads.
            TemplateColumn templateColumn = new TemplateColumn();

            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);

            //指定列的输出模板
            templateColumn.ItemTemplate = new MultiStateColumnTemplate(States, CommandName);

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }

        public TemplateColumn AddMultiState2Column(State[] States, String CommandName)
        {
            // Typed counterpart of AddMultiStateColumn that takes a State array.
            TemplateColumn t = new TemplateColumn();
            t.ItemStyle.Width = new Unit(10);
            t.ItemTemplate = new MultiStateColumnTemplate2(States, CommandName);
            this.Table.Columns.Add(t);
            return t;
        }

        /// <summary>
        /// 添加一个带复选框的列
        /// </summary>
        /// <returns>返回添加的列</returns>
        public TemplateColumn AddCheckBoxColumn()
        {
            // No header text and no data field are set here; what each check box shows depends
            // entirely on CheckBoxColumnTemplate.
            TemplateColumn templateColumn = new TemplateColumn();

            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);


            //指定列的输出模板
            templateColumn.ItemTemplate = new CheckBoxColumnTemplate();

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }


        /// <summary>
        /// 添加带选项的下拉列表列
        /// </summary>
        /// <returns>返回添加的列</returns>
        public TemplateColumn AddDropDownListColumn()
        {
            // Like AddCheckBoxColumn, this column carries no header; the list's options come from
            // DropDownListColumnTemplate.
            TemplateColumn templateColumn = new TemplateColumn();

            // 设置列的宽度
            templateColumn.ItemStyle.Width = new Unit(10);


            //指定列的输出模板
            templateColumn.ItemTemplate = new DropDownListColumnTemplate();

            // 将该列添加到DataGrid的列集合
            Table.Columns.Add(templateColumn);

            return templateColumn;
        }


        #endregion


        // 附属DataGrid的事件处理
        public delegate void ItemCommandHandler(object source, DataGridCommandEventArgs e);


        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load handler and the grid's
            // ItemCommand and ItemDataBound handlers are attached before any of those events can
            // fire.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Table.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.Table_ItemCommand);
            this.Table.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.Table_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Set by DataBind to the no-data text or cleared; like Table, it is only declared here.
        /// </summary>
        protected System.Web.UI.WebControls.Label NoRowWarning;

        private void Table_ItemDataBound(object sender, DataGridItemEventArgs e)
        {

            // ItemDataBound fires for header and footer items as well as data rows, so every cell
            // of each of them gets nowrap.
            foreach (TableCell tc in e.Item.Cells)
            {
                tc.Attributes.Add("nowrap", "true");
            }


            TableRow row = null;
            string keyString = null;
            // Only items where FindControl locates the named control become clickable; any other
            // item keeps just its nowrap cells.
            if (identityColumnCaption != null)
            {
                Control ctl = e.Item.FindControl(identityColumnCaption);
                if (ctl != null)
                {
                    // The control must sit directly in a cell: its parent is the TableCell and the
                    // cell's parent is the DataGridItem, which derives from TableRow, so deeper
                    // nesting would break this cast.
                    row = (TableRow)ctl.Parent.Parent;
                    // Example: with ID "AccountId" on a Label showing "42" and AppendArgument
                    // "type=1", the result is "?AccountId=42&type=1".
                    keyString = "?" + identityColumnCaption + "=" + GetText(ctl);
                    if (appendArgument != null)
                    {
                        keyString = keyString + "&" + appendArgument;
                    }

                    // The key string is escaped for a single-quoted JavaScript literal before
                    // being placed in the attribute; ShowDetails, MouseOver and MouseLeave must
                    // exist as script functions on the hosting page.
                    row.Attributes.Add("OnDblClick", "javascript:ShowDetails('" + EncodeJsString(keyString) + "')");
                    row.Attributes.Add("OnMouseOver", "javascript:MouseOver(this)");
                    row.Attributes.Add("OnMouseLeave", "javascript:MouseLeave(this)");
                    row.Attributes.Add("Style", "CURSOR: hand;");
                }
            }
            else
            {
                if (identityColumnCaptions != null)
                {
                    Control ctl = e.Item.FindControl(identityColumnCaptions[0]);
                    if (ctl != null)
                    {
                        row = (TableRow)ctl.Parent.Parent;
                        keyString = "?" + identityColumnCaptions[0] + "=" + GetText(ctl);
                        // The later IDs are not checked for null, so every listed ID must be
                        // present in any item that contains the first one. Example: with
                        // {"Code","Ver"} showing "A1" and "3", the result is "?Code=A1&Ver=3".
                        for (int i = 1; i < identityColumnCaptions.Length; i++)
                        {
                            ctl = e.Item.FindControl(identityColumnCaptions[i]);
                            keyString = keyString + "&" + identityColumnCaptions[i] + "=" + GetText(ctl);
                        }

                        if (appendArgument != null)
                        {
                            keyString = keyString + "&" + appendArgument;
                        }

                        row.Attributes.Add("OnDblClick", "javascript:ShowDetails('" + EncodeJsString(keyString) + "')");
                        row.Attributes.Add("OnMouseOver", "javascript:MouseOver(this)");
                        row.Attributes.Add("OnMouseLeave", "javascript:MouseLeave(this)");
                        row.Attributes.Add("Style", "CURSOR: hand;");
                    }
                }
            }
        }

        private String GetText(Control ctl)
        {
            String str = null;
            // Matches the exact runtime type name, so only classes named Label or HyperLink yield
            // text. Subclasses with other names and all other controls give null, which the string
            // concatenation turns into an empty value.
            if (ctl.GetType().Name == "Label")
            {
                str = ((Label)ctl).Text;
            }
            else
                if (ctl.GetType().Name == "HyperLink")
            {
                str = ((HyperLink)ctl).Text;
            }

            return str;
        }

        private static String EncodeJsString(String s)
        {
            // A null input is returned as null. Otherwise each character is copied, and only
            // backslash, both quote kinds, CR, LF, < and > are replaced. Example: "?n=O'Neil"
            // becomes "?n=O\'Neil"; < and > become \x3c and \x3e.
            if (s == null) return s;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '<': sb.Append("\\x3c"); break;
                    case '>': sb.Append("\\x3e"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private void Table_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // With no subscribers, grid commands are ignored; the delegate is read here without
            // the lock used by add and remove.
            if (itemCommand != null)
            {
                itemCommand(source, e);
            }
        }
    }
}
