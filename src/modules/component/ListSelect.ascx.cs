/*
 * Two-list picker. On first load, Select1 is filled from a DataSet, and the four buttons and
 * double-clicks call client-side functions that are given both lists and the text field TT1. Those
 * functions move items between Select1 and Select2. The host must set the data, the two field
 * names and UCSelfName before Load. After a postback, ListContent reads TT1 as a comma-separated
 * list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	///		ListSelect 的摘要说明。
	/// </summary>
	public abstract class ListSelect :  SELSARO.HBBB.Web.common.ModuleBase 
	{
		#region 控件声明
        protected System.Web.UI.WebControls.ListBox Select1;
        protected System.Web.UI.HtmlControls.HtmlSelect Select2;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button3;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button4;
        protected System.Web.UI.HtmlControls.HtmlInputText TT1;

        System.Data.DataSet ds;

        /// <summary>
        /// Column names used as each list item's display text and value when Select1 is bound.
        /// </summary>
        private string MoudleListBoxName;
        private string MoudleListBoxValue;
        private string MoudleTableName;
        /// <summary>
        /// Prefix that the client scripts put in front of element IDs; it is set through
        /// UCSelfName.
        /// </summary>
        private string MoudleListSelectName;

        private string[] MoudleListContent;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!this.Page.IsPostBack)
			{
				// The handlers name elements prefix_Select1, prefix_Select2 and prefix_TT1, so
				// UCSelfName must equal the prefix of these children's rendered client IDs. The
				// handlers are added only on first load. On postbacks, the attributes and the
				// bound items come back from view state.
				Select1.Attributes.Add("ondblclick","dblclickmoveitem("+MoudleListSelectName+"_Select1,"+MoudleListSelectName+"_Select2,"+MoudleListSelectName+"_TT1,1)"); 

				Select2.Attributes.Add("ondblclick","dblclickmoveitem("+MoudleListSelectName+"_Select2,"+MoudleListSelectName+"_Select1,"+MoudleListSelectName+"_TT1,0)"); 

                Button1.Attributes.Add("onclick", "moveSelected(" + MoudleListSelectName + "_Select1," + MoudleListSelectName + "_Select2," + MoudleListSelectName + "_TT1,1)");

                Button2.Attributes.Add("onclick", "moveAllItems(" + MoudleListSelectName + "_Select1," + MoudleListSelectName + "_Select2," + MoudleListSelectName + "_TT1,1)");

                Button3.Attributes.Add("onclick", "moveAllItems(" + MoudleListSelectName + "_Select2," + MoudleListSelectName + "_Select1," + MoudleListSelectName + "_TT1,0)");

                Button4.Attributes.Add("onclick", "moveSelected(" + MoudleListSelectName + "_Select2," + MoudleListSelectName + "_Select1," + MoudleListSelectName + "_TT1,0)");

				// ds, MoudleListBoxName and MoudleListBoxValue must already be set by the host, or
				// this binding has nothing to use.
				Select1.DataSource = ds;
				Select1.DataTextField = MoudleListBoxName;
                Select1.DataValueField = MoudleListBoxValue;
				Select1.DataBind();
            }
		}
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        public string[] ListContent
        {
            get
            {
                // Each read splits TT1 again, so the array reflects the value posted in the
                // current request.
                MoudleListContent = getData();
                return MoudleListContent;
            }
        }
        private string[] getData()
        {
            // Split(',') turns "A,B" into two entries and an empty value into one empty entry. If
            // Value is null, the previous array is returned, and it is null until a split has
            // happened.
            if (this.TT1.Value != null)
            {
                MoudleListContent = this.TT1.Value.Split(',');
            }
            return MoudleListContent;
        }
        public string lListBoxName
        {
            set
            {
                MoudleListBoxName = value;
            }
        }
        public string lListBoxValue
        {
            set
            {
                MoudleListBoxValue = value;
            }
        }
        public string tableName
        {
            set
            {
                MoudleTableName = value;
            }
        }
        public DataSet data
        {
            set
            {
                ds = value;
            }
        }
        public string UCSelfName
        {
            set
            {
                MoudleListSelectName = value;
            }
        }
    }
}
