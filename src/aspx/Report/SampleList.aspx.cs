/*
 * Lists each sample with its assignment statistics for the firm code held in session, with per-row
 * links and a cancel-assignment button. OnInit builds the grid columns and hooks ItemCommand on
 * every request, and Page_Load binds data only on the first request. ItemCommand does not check
 * the command name, so any row command cancels the assignment of that row's sample for the firm,
 * unless its assignment count shows 0, and then rebinds the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Resources;

using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// SampleList 的摘要说明。
	/// 
	/// 任务：样表结果集列表
	/// </summary>
	public class SampleList : PageBase
	{
		#region 内部变量及常量
		//字符串常量
		//新增样表
		private const string NEWSample = "新建";
		//取消确认
		private const string CANCEL = "取消";
		//样表名
		private const string SAMPLENAME = "样表名";
		//下发次数
		private const string ASSIGNCOUNT = "下发次数";
		//下发公司数目
		private const string ASSIGNFIRMCOUNT = "下发公司总数";
		//下发公司
		private const string ASSIGNFIRM = "下发公司";
		//所属公司
		private const string BELONGTOFIRM = "所属公司";
		//取消确认
		private const string CANCEL_AFFIRM = "你确认取消此样表的下发吗？";
		//取消操作成功
		private const string CANCELOK = "取消操作成功";
		//样表类别
		private const string SAMPLECLASS = "样表类别";
		//年报
		private const string YEAR = "年报";
		//半年报
		private const string HERFYEAR = "半年报";
		//季报
		private const string SEASON = "季报";
		//月报
		private const string MONTH = "月报";
		//日报
		private const string DAY = "日报";

		/// <summary>
		/// Supplies the failure message that ItemCommand shows under the key Report.CancelNull.
		/// </summary>
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#endregion

		#region 窗体控件声明
		//页头控件
		protected System.Web.UI.WebControls.Label Lab1;
		//表格控件
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_FirmSelfSampleList;
		//提示区域控件
		protected System.Web.UI.WebControls.Label MessageLabel;
		#endregion

		#region 窗体控件事件处理函数
		/// <summary>窗体控件Page_Load处理
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// FUNCTION CODE 功能代码
			this.FunctionCode = "SampleList";

			SampleAssignStatData sampleStatDataSet=new SampleAssignStatData();
			if(!IsPostBack)
			{
				// Only the first request binds here; after a postback the grid is rebound by
				// ItemCommand.
				this.GetInitializeData();
			}
		}

		/// <summary>得到用户名下常规表的样表结果集
		/// </summary>
		private void GetInitializeData()
		{
			SampleAssignStatData sasData = new SampleAssignStatData();
			string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

			// Rows come from the SampleAssignStat table for the session firm, so DataMember must
			// match that name.
			sasData = new SampleAssignSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrieveSampleStatList(firmCode);

			this.UC_FirmSelfSampleList.DataSource = sasData;
			this.UC_FirmSelfSampleList.DataMember = "SampleAssignStat";
			this.UC_FirmSelfSampleList.DataBind();
		}
		#endregion
		
		#region 数据表格控件事件处理函数
		/// <summary>初始化表格信息
		/// </summary>
		
		private void InitializeTable()
		{
			//订阅 OnItemCommand 事件
			this.UC_FirmSelfSampleList.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);

			//新建下发列
			TemplateColumn col=this.UC_FirmSelfSampleList.AddHyperLinkColumn("../../aspx/Report/CreateSampleAssign.aspx", "../../../Image/hbbb/Table/addAssign.gif" , "新建下发" );
			((HyperLinkColumnTemplate)col.ItemTemplate).IdentityColumnCaption = "SampleID";
			//在超链接后加上附加参数
			((HyperLinkColumnTemplate)col.ItemTemplate).AppendArgument = "ForwordPage=SampleList";

			//取消下发列
			col=this.UC_FirmSelfSampleList.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif", CANCEL, CANCEL_AFFIRM,"取消本次下发");

			//样表名列
			col=this.UC_FirmSelfSampleList.AddDataColumn(SAMPLENAME);
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "SName";

			//样表类别列
			string[] nameValue = new string[]{"Y",YEAR, "H",HERFYEAR,"S",SEASON,"M",MONTH,"D",DAY};
			// Maps each SType code to a display label, for example M to MONTH; codes outside the
			// five pairs are left to the column control.
			col=this.UC_FirmSelfSampleList.AddDataColumn(SAMPLECLASS, nameValue);
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "SType";

			//下发次数列
			col=this.UC_FirmSelfSampleList.AddHyperLinkDataColumn(ASSIGNCOUNT,"../../aspx/Report/AssignStatDetailList.aspx");
			((HyperLinkDataColumnTemplate)col.ItemTemplate).BindColumnCaption = "AssignCount";
			((HyperLinkDataColumnTemplate)col.ItemTemplate).IdentityColumnCaption = "SampleID";
			((HyperLinkDataColumnTemplate)col.ItemTemplate).AppendArgument = "Flag=S&url=" + Request.RawUrl;

			//下发公司数量列
			col=this.UC_FirmSelfSampleList.AddHyperLinkDataColumn(ASSIGNFIRMCOUNT,"../../aspx/Report/AssignFirmDetailList.aspx");
			((HyperLinkDataColumnTemplate)col.ItemTemplate).BindColumnCaption = "retrievableFirmCount";
			((HyperLinkDataColumnTemplate)col.ItemTemplate).AppendArgument = "&url=" + Request.RawUrl;
			((HyperLinkDataColumnTemplate)col.ItemTemplate).IdentityColumnCaption = "SampleID";

			// Hidden column whose SampleID control ItemCommand reads to find the row's sample;
			// SampleID is also set as the grid's identity column.
			col=this.UC_FirmSelfSampleList.AddDataColumn("");
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "SampleID";
			col.Visible=false;

			this.UC_FirmSelfSampleList.IdentityColumnCaption = "SampleID";

		}
	
		/// <summary>表格中列的超链接点击事件
		/// </summary>
		/// <param name="source">微软要求的参数</param>
		/// <param name="e">Datagrid超连接控件单击事件的参数</param>
		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			string sampleID="";
			string firmCode="";
			// The row must hold a Label named SampleID and a HyperLink named AssignCount, both
			// created by the columns built in InitializeTable.
			Control control = e.Item.FindControl("SampleID");
			sampleID = HBBBString.Trim(((Label)control).Text);
			Control control1=e.Item.FindControl("AssignCount");
			string lab=HBBBString.Trim(((HyperLink)control1).Text);
			// An assignment count of "0" leaves nothing to cancel, so the method returns without
			// calling the service or rebinding.
			if(lab=="0")
			{
				return;
			}
			firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
			
			//取消样表下发
			SampleAssignSystem sampleSystem = new SampleAssignSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			bool flag=false;
			// A true result shows CANCELOK and reloads the grid; a false one reloads and then
			// writes the resource message.
			flag = sampleSystem.CancelAssignOfSample(firmCode, sampleID, null, null);
			if(flag)
			{
				this.SetPageTip(CANCELOK);
                this.GetInitializeData();
			}
			else			
			{
                // On failure, the grid is rebuilt first and then the message is written to
                // MessageLabel, so it is not cleared by the rebind.
                this.GetInitializeData();
				this.MessageLabel.Text = resMgr.GetString("Report.CancelNull");
			}
		}

		#endregion
		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			// FUNCTION CODE 功能代码
			this.FunctionCode = "SampleList";

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Columns and the ItemCommand subscription are rebuilt on each request, before
			// base.OnInit, so the grid can raise row commands on postback.
			InitializeTable();

			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
