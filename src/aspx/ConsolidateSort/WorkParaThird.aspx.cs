/*
 * Third step of building a work plan: lists the consolidation instances for the chosen sort, lets
 * the user pick one row, and saves a new work plan from that instance. On the first request only,
 * Page_Load stores SampleID and SortID from the request in assistant data under "WorkParaThird"
 * and binds the instance list. InitializeTable is called from OnInit on every request; it defines
 * the grid columns and wires row commands to ItemCommand. ItemCommand records the chosen row's ID
 * in the same assistant data and enables Button1. Button1_Click reads SampleID and InstanceID
 * back, loads the instance with its member firms, copies them into a ConsolidateWorkParaData
 * header row plus child rows, saves it through ConsolidateWorkParaSystem, and shows a resource
 * message for success or failure.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Text;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	/// <summary>
	/// WorkParaThird 的摘要说明。
	/// </summary>
	public class WorkParaThird : PageBase
	{
		/// <summary>
		/// Error code raised through CommonException when the stored instance ID finds no row in
		/// the ConsolidateInstance table.
		/// </summary>
		private const long ERROR_NOTEXIST_INSTANCEID = 1087;	//选择组织结构错误:组织结构未找到
	
		public WorkParaThird()
		{
		}

		/// <summary>
		/// Resource lookup for the success and failure texts shown after saving the work plan.
		/// </summary>
		private ResourceManager resMgr=HBBBResources.HBBBRes().HBBBResMgr;

		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button Button1;
		/// <summary>
		/// Holds the DataSetIndex of the last chosen row as text, so the next Choose command can
		/// clear that row's highlight on a later postback.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtSelectIndex;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected TableCtlNoNavi InstanceModule;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (! IsPostBack)
			{
				//抵销分录按钮不可用
				Button1.Enabled = false;
				//从请求中取出抵销方案
				string sampleID=HBBBString.ToString(Request["SampleID"]);
				//从请求中取出选择的合并范围类型
				string sortID=HBBBString.ToString(Request["SortID"]);

				//保存到当前页辅助数据中...................
				SetAssistantData("WorkParaThird","SampleID",sampleID);
				//保存到当前页辅助数据中...................
				SetAssistantData("WorkParaThird","SortID",sortID);
				//抵销方案-----------------
				string dealFirmCode=HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
				//***********取出符合条件的组织结构实例数据,显示到前台中********************
				ConsolidateInstanceSystem consolidateInstance=new ConsolidateInstanceSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				// Instances are filtered by the session firm code and the SortID taken from the
				// query string; the columns built in InitializeTable bind to this table's columns
				// by caption.
				ConsolidateInstanceData consolidateInstanceData=consolidateInstance.GetConsolidateInstanceListBySortID(dealFirmCode,sortID);
				InstanceModule.DataSource=consolidateInstanceData;
				InstanceModule.DataMember=consolidateInstanceData.Tables["ConsolidateInstance"].TableName;
				this.InstanceModule.DataBind();
				//***********取出符合条件的组织结构实例数据,显示到前台中********************
			}
		}

		#region web动态生成表
		#region 初始化table
		/// <summary>
	/// 初始化表
	/// </summary>
	/// 
		private void InitializeTable()
		{
			// The handler and all columns are added during OnInit on every request, postbacks
			// included, so the dynamic columns and the Choose command exist when postback events
			// are raised.
			this.InstanceModule.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);
			//从请求中取出抵销方案
			string sampleID=HBBBString.ToString(Request["SampleID"]);
			//从请求中取出选择的合并范围类型
			string sortID=HBBBString.ToString(Request["SortID"]);
			//添加创建 "Choose" 按钮列模板
			TemplateColumn tmpTemplateColumn=this.InstanceModule.AddImageButtonColumn("../../../Image/hbbb/Table/share.gif","选择","Choose");
			//添加创建 查看合并范围 超链接按钮列模板
			tmpTemplateColumn=this.InstanceModule.AddHyperLinkColumn("../../aspx/ConsolidateSort/SeeConsolidateFirmRange.aspx","../../../Image/hbbb/Table/Audit.gif","查看合并范围");
			//设置查看合并范围连接页面的URL的可变参数
			((HyperLinkColumnTemplate)tmpTemplateColumn.ItemTemplate).AppendArgument="SampleID="+sampleID+"&SortID="+sortID+"&FrontPage=WorkPara";
			((HyperLinkColumnTemplate)tmpTemplateColumn.ItemTemplate).IdentityColumnCaption="ID";
			//添加数据模板(组织结构模板中的ID，不需显示到页面上,工作方案Guid,重要的参数)
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("");
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="ID";
			// ItemCommand finds this hidden ID column with FindControl("ID") to read the selected
			// instance ID, so it must stay bound even though it is not shown.
			tmpTemplateColumn.Visible=false;
			//添加数据模板(会计期间)
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("会计期间");
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="During";
			// During is bound but hidden; the visible period column below shows DuringInPage
			// instead.
			tmpTemplateColumn.Visible=false;
			//添加数据模板(会计期间)
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("会计期间");
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="DuringInPage";
			//添加数据模板(母公司名称)
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("合并母公司");
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="FatherFirmName";
			//添加数据模板(组织结构名称，不需显示到页面上,重要的参数)
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("");
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="SortName";
			// SortName is bound but hidden; Button1_Click reads the sort name again from the
			// database, not from this column.
			tmpTemplateColumn.Visible=false;
			//添加数据模板_是否已合并
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("是否已合并",new string[]{"Y","是","N","否"});
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="IfConsolidated";
			//添加数据模板_是否已经生成抵销分录
			tmpTemplateColumn=this.InstanceModule.AddDataColumn("是否已生成抵销分录",new string[]{"Y","是","N","否"});
			((DataColumnTemplate)tmpTemplateColumn.ItemTemplate).BindColumnCaption="IfEliminationRelate";
			
			//设置显示的列名
			this.InstanceModule.IdentityColumnCaption="ID";
		}
		#endregion
		#region ItemCommand
		/// <summary>
	/// 处理单项命令
	/// </summary>
	/// <param name="source">请求事件源</param>
	/// <param name="e">包含项目及其位置</param>
		private void ItemCommand(object source , DataGridCommandEventArgs e)
		{
			//单选 单行
			if(e.CommandName=="Choose")
			{
				//抵销分录按钮可用
				Button1.Enabled = true;

				// Empty on the first choice; afterwards it holds the index of the row chosen
				// before.
				string SelectedItem=HBBBString.ToString(this.txtSelectIndex.Text);
				if(!HBBBString.IsNull(SelectedItem))
				{
					// Clears the previous row's highlight; the grid is reached as the parent of
					// the item's parent container.
					int itmeindex=HBBBString.ToInt(SelectedItem);
					((DataGrid)e.Item.Parent.Parent).Items[itmeindex].BackColor = Color.Transparent ;
				}
				// Marks the chosen row with a dark blue back colour and light text.
				e.Item.BackColor = Color.FromArgb(70,102,159);
				e.Item.ForeColor = Color.FromArgb(225,225,225);
				this.txtSelectIndex.Text=HBBBString.ToString(e.Item.DataSetIndex);
				
				//保存选择的方案ID===================
				Label LabelID=(Label)e.Item.FindControl("ID");
				// This text becomes the InstanceID that Button1_Click reads; choosing another row
				// overwrites it.
				string instanceID=LabelID.Text;
				//保存到当前页辅助数据中...................
				SetAssistantData("WorkParaThird","InstanceID",instanceID);
			}
		}
		#endregion
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Registers the page under the WorkParaMain function code, the same code WorkParaTwo
			// uses; it is set before InitializeComponent and base.OnInit are called.
			this.FunctionCode="WorkParaMain";

			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Runs on every request, postbacks included, so the grid columns and the item command
			// handler are present before Load and postback events.
			this.InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
		
		//************************处理开始***************************

		/// <summary>
		/// 生成抵销分录前先保存工作方案
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			/** 场  景  ***********************
			 * 创建新的工作方案！
			 * 1.取出在Page_Load中保存的--工作底稿样表ID--信息
			 * 2.取出在ItemCommand中保存的--组织结构信息
			 * 3.创建新的工作方案（保存操作数据）
			 */

			//主要核心数据
			string UserCode="";		//操作员
			// All of these start empty; SortID, SortName, the parent firm fields and During come
			// only from the instance row, not from the request.
			string SampleID="";		//工作底稿ID
			string SortID="";		//合并范围类型ID
			string SortName="";		//合并范围类型名称
			string InstanceID="";		//选择的实例ID
			string FatherFirmCode="";	//母公司代码
			string FatherFirmName="";	//母公司名称
			string During="";		//期间

			//1>取出被操作员代码
			UserCode=HBBBString.ToString(GetSessionStringValue(SESSION_USERCODE));

			//2>从辅助数据中取出内容
			SampleID=GetAssistantData("WorkParaThird","SampleID");
			// InstanceID is set only by ItemCommand; SampleID was stored on the first page load.
			InstanceID=GetAssistantData("WorkParaThird","InstanceID");
			//抵销方案-----------------
			string dealFirmCode=HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));

			//从实例表中取出相应的数据
			ConsolidateInstanceSystem consolidateInstance=new ConsolidateInstanceSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The returned set carries the instance header in ConsolidateInstance and its member
			// firms in ConsolidateInstanceSon.
			ConsolidateInstanceData consolidateInstanceData=consolidateInstance.GetConsolidateInstanceByID(dealFirmCode,InstanceID);
			DataTable instanceTable=consolidateInstanceData.Tables["ConsolidateInstance"];
			DataTable instanceSonTable=consolidateInstanceData.Tables["ConsolidateInstanceSon"];

			// Only the first header row is read; when there is none, the ID matched nothing and
			// the save stops with error 1087 before anything is written.
			if(instanceTable.Rows.Count>0)
			{
				SortID=HBBBString.ToString(instanceTable.Rows[0]["SortID"]);
				SortName=HBBBString.ToString(instanceTable.Rows[0]["SortName"]);
				FatherFirmCode=HBBBString.ToString(instanceTable.Rows[0]["FatherFirmCode"]);
				FatherFirmName=HBBBString.ToString(instanceTable.Rows[0]["FatherFirmName"]);
				During=HBBBString.ToString(instanceTable.Rows[0]["During"]);
			}
			else
			{
				//组织结构实例不存在
				CommonException CEx = new CommonException(ERROR_NOTEXIST_INSTANCEID);
				throw CEx;
			}

			//3>由取出的内容创建新的工作方案信息
			//工作方案信息
			ConsolidateWorkParaData workParaData=new ConsolidateWorkParaData();
			DataTable workPara=workParaData.Tables["ConsolidateWorkPara"];
			DataTable workParaSon=workParaData.Tables["ConsolidateWorkParaSon"];
			
			// One header row per save, tagged with the current user's code and the instance's
			// sort, period and parent firm.
			DataRow newWorkPara=workPara.NewRow();
			newWorkPara["UserCode"]=UserCode;
			newWorkPara["SampleID"]=SampleID;
			newWorkPara["SortID"]=SortID;
			newWorkPara["SortName"]=SortName;
			newWorkPara["InstanceID"]=InstanceID;
			newWorkPara["During"]=During;
			newWorkPara["FatherFirmCode"]=FatherFirmCode;
			newWorkPara["FatherFirmName"]=FatherFirmName;
			workPara.Rows.Add(newWorkPara);

			//参与合并的单位
			int Count=instanceSonTable.Rows.Count;
			// Each member firm of the instance becomes one child row; for example, an instance
			// with three firms yields three ConsolidateWorkParaSon rows. With no firms, only the
			// header row is passed on.
			for(int i=0;i<Count;i++)
			{
				DataRow drPara=workParaSon.NewRow();
				drPara["UserCode"]=UserCode;
				drPara["JoinFirmCode"]=instanceSonTable.Rows[i]["JoinFirmCode"];
				drPara["JoinFirmName"]=instanceSonTable.Rows[i]["JoinFirmName"];
				drPara["ReportFirmStamp"]=instanceSonTable.Rows[i]["ReportFirmStamp"];
				workParaSon.Rows.Add(drPara);
			}

			ConsolidateWorkParaSystem cnsWorkParaSystem=new ConsolidateWorkParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The boolean result only decides which resource message is shown below.
			bool bRes = cnsWorkParaSystem.CreateConsolidateWorkPara(dealFirmCode,workParaData);

			if(bRes)
			{
				MessageLabel.Text=resMgr.GetString("Sort.WorkParaOk");
			}
			else
			{
				MessageLabel.Text=resMgr.GetString("Sort.WorkParaFail");
			}
		}
		//************************处理结束***************************
	}//PageClass
}//namespace
