/*
 * Shows a tree of consolidation items to pick from. The query values Type, Status and SelectType
 * default to "A", "1" and "REFTREE", and SampleBelongFirmCode defaults to the session firm code.
 * ConsolidateItemSystem fetches the items, which are bound to the tree through their code, name
 * and parent-code columns.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common.Const;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;


namespace SELSARO.HBBB.Web.aspx.Ref
{
	/// <summary>
	/// ConsolidateItemRef 的摘要说明。
	/// </summary>
	public class ConsolidateItemRef : PageBase
	{
		#region 页面控件

		protected System.Web.UI.WebControls.Label lblMessage;
		protected SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl ConsolidateItemRefTree;
		#endregion

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{

			string itemtype = "A";
			string itemstatus = "1";			
			string type = "REFTREE";


			if (Request.QueryString["Type"] != null)
				itemtype = Request.QueryString["Type"];
			if (Request.QueryString["Status"] != null)
				itemstatus = Request.QueryString["Status"];
			// SelectType is upper-cased, so "leaftree" and "LeafTree" both select LeafTree; any
			// value not listed in the switch falls back to RefTree.
			if( Request.QueryString["SelectType"]!=null)
				type=Request.QueryString["SelectType"].ToUpper();


			SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType treeType;
			switch(type)
			{
				case "LEAFTREE":
					treeType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType.LeafTree; break;
				case "REFTREE":
					treeType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType.RefTree; break;
				case "UNLEAFTREE":
					treeType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType.UnLeafTree; break;
				case "URLTREE":
					treeType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType.UrlTree; break;
				default:
					treeType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeType.RefTree; break;
			}

            
			string SampleFirmCode;
			// A firm code taken from the query is upper-cased; the session firm code is used as
			// stored.
			if(Request.QueryString["SampleBelongFirmCode"]!=null)
				SampleFirmCode=Request.QueryString["SampleBelongFirmCode"].ToUpper();
			else
				SampleFirmCode=HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));

			ConsolidateItemSystem consSystem = new ConsolidateItemSystem(SampleFirmCode,GetSessionStringValue(SESSION_ACCCONNSTR));
			ConsolidateItemData consData = new ConsolidateItemData();
			// This result replaces the empty ConsolidateItemData built on the line above.
			consData = consSystem.RetrieveConsolidateItemByType(itemtype,itemstatus);

			//无对应的合并科目可供选择
			if ( consData.Tables["ConsolidateItem"].Rows.Count == 0)
			{
				// With no items the message is shown, but the tree is still bound, to the empty
				// table.
				lblMessage.Visible = true;
				lblMessage.Text = "对不起，您没有可以选择的合并科目！";
			}


			ConsolidateItemRefTree.DT = consData.Tables["ConsolidateItem"];
			ConsolidateItemRefTree.NodeIdColumn	= "ConsolidateItemCode";
			ConsolidateItemRefTree.NodeNameColumn = "ConsolidateItemName";
			// FatherCode links each node to its parent's ConsolidateItemCode; RootTag is null and
			// RateName fills the node's custom value.
			ConsolidateItemRefTree.ParentNodeIdColumn = "FatherCode";
			ConsolidateItemRefTree.CustomValueColumn  = "RateName";
			ConsolidateItemRefTree.RootTag = null;
			ConsolidateItemRefTree.Type	= treeType;
			ConsolidateItemRefTree.ShowType = SELSARO.HBBB.Web.modules.component.WebTreeViewCtrl.TreeShowType.ShowCodeName;
		}

		#endregion

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "ConsolidateItemRef";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
