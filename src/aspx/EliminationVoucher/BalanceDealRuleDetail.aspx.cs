/*
 * Shows the balance handling rules of one report sample within one consolidation instance as a
 * grid. OnInit calls InitializeTable, which builds the grid columns and keeps the link column's
 * template in relateLink. Page_Load then acts on the first request only: it reads the sample,
 * instance and sort IDs from the query string, binds the rules and sets the link arguments on that
 * template. Because InitializeTable runs during OnInit, relateLink is set before Page_Load reads
 * it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
	/// <summary>
	/// BalanceDealRuleDetail 的摘要说明。
	/// </summary>
	public class BalanceDealRuleDetail : PageBase
	{
		protected TableCtlNoNavi BalanceDealRuleList;
		protected Label Label1;
		/// <summary>
		/// Link template of the relation-name column, saved by InitializeTable so that Page_Load
		/// can add per-request query arguments to it.
		/// </summary>
		private HyperLinkDataColumnTemplate relateLink;
		#region Resource
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#endregion
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Query values are read, data loaded and the grid bound only on the first request, not
			// on postbacks.
			if(!IsPostBack)
			{
				int SampleID =HBBBString.ToInt(Request.QueryString["SampleID"]);
				int InstanceID=HBBBString.ToInt(Request.QueryString["ID"]);
				int SortID=HBBBString.ToInt(Request.QueryString["SortID"]);
				string ConsolidateFirmCode=GetSessionStringValue(SESSION_FIRMCODE);
				BalanceDealRuleSystem dealRuleSys = new BalanceDealRuleSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				BalanceDealRuleData dealRuleData = dealRuleSys.GetBalanceDealRuleDataBySampleAndInstanceID(SampleID,InstanceID,ConsolidateFirmCode);
				// The period comes from the first row of the instance lookup, keyed by the raw ID
				// query value rather than the converted InstanceID; if the lookup returns no row,
				// Rows[0] throws.
				string period = HBBBString.ToString(new ConsolidateInstanceSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetConsolidateInstanceByID(ConsolidateFirmCode,
					Request.QueryString["ID"]).Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE].Rows[0]["During"]);
				// For example, InstanceID 7, SampleID 3 and period P give
				// "InstanceID=7&SampleID=3&Period=P", which the link column adds to
				// TradeResultItem.aspx.
				relateLink.AppendArgument = "InstanceID=" + InstanceID + "&SampleID=" + SampleID + "&Period=" + period;
				BalanceDealRuleList.DataSource = dealRuleData;
				// The grid reads the BalanceDealRule table of the returned data set.
				BalanceDealRuleList.DataMember = "BalanceDealRule";
				BalanceDealRuleList.DataBind();
				// SampleID and SortID are handed to SetAssistantData under the BalanceDealRule
				// group, converted back to strings.
				SetAssistantData("BalanceDealRule","SampleID",HBBBString.ToString(SampleID));
				SetAssistantData("BalanceDealRule","SortID",HBBBString.ToString(SortID));
			}
		}

		#region InitializeTable
		private void InitializeTable()
		{
			// The first column is hidden and carries RuleID, the same column set as the grid's
			// identity at the end of this method.
			TemplateColumn tc=BalanceDealRuleList.AddDataColumn("");
			tc.Visible = false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "RuleID";
			// The relation's name links its reconciliation result (TradeResultItem); Page_Load appends the instance, sample and period.
			tc = BalanceDealRuleList.AddHyperLinkDataColumn(resMgr.GetString("Content.EliminationRelateName"), "../../aspx/EliminationVoucher/TradeResultItem.aspx");
			relateLink = (HyperLinkDataColumnTemplate)tc.ItemTemplate;
			relateLink.BindColumnCaption = "EliminationRelateName";
			relateLink.IdentityColumnCaption = "EliminationRelateID";
			tc = BalanceDealRuleList.AddDataColumn(resMgr.GetString("Content.PriorityFirm"));
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "PriorityFirmName";
			// Pairs of stored code and caption: each code found in the BalanceRule column is shown
			// as the resource text that follows it.
			string[] arr1 = new string[]
			{ "N",resMgr.GetString("Content.NotDeal"),
			  "G",resMgr.GetString("Content.Max"),
			  "S",resMgr.GetString("Content.Min"),
			  "D",resMgr.GetString("Content.GetDebtor"),
			  "L",resMgr.GetString("Content.GetLender"),
			  "A",resMgr.GetString("Content.GetAverage")
			};
			tc = BalanceDealRuleList.AddDataColumn(resMgr.GetString("Content.BanlanceDeal"),arr1);
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "BalanceRule";
            
			// Same code-and-caption layout for IsInclude; the code F is shown with an empty
			// caption.
			string[] arr2 = new string[]
			{
				"Y",resMgr.GetString("Sort.Yes"),
				"T",resMgr.GetString("Sort.No"),
                "F",""
			};
			tc = BalanceDealRuleList.AddDataColumn(resMgr.GetString("Content.IsInclude"),arr2);
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "IsInclude";
			BalanceDealRuleList.IdentityColumnCaption = "RuleID";
		}	
		#endregion
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeTable runs before base.OnInit and before Load, so the columns and
			// relateLink exist when Page_Load binds data.
			InitializeTable();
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
	}
}
