/*
 * Lists the assignment operations recorded for one sample table and lets the user page through
 * them or cancel one. On the first request Page_Load checks that the sample exists and that its
 * Apply flag is "T", throwing a CommonException otherwise. It then stores the sample ID, name and
 * session firm code as assistant data and binds the first page. OnInit builds the grid columns and
 * attaches the paging and item-command handlers on every request, so postbacks reach First, Front,
 * Next, Last, GoTo and ItemCommand. Each handler refetches one page through
 * RetrieveAssignStatListBySampleID, which takes a zero-based page index while the grid's
 * CurrentPageNo is one-based, and rebinds the SampleOperate table.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Resources; 
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using Util = SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.aspx;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// Summary description for AssignStatDetailList.
	/// </summary>
	public class AssignStatDetailList : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblSample;
		/// <summary>
		/// Grid that shows the SampleOperate rows; its CurrentPageNo and PageCount hold the paging
		/// state that every handler reads and updates.
		/// </summary>
		protected SELSARO.HBBB.Web.modules.component.TableCtl UC_AssignStatDetailList;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label lblSampleName;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			base.FunctionCode = "AssignStatDetailList";

			//定义公共变量，对参数的合法性进行判断
			SampleAssignData samAssData = new SampleAssignData();
			
			// The checks and the first bind run only on the first request; on postbacks the event
			// handlers do the work and read the sample ID back from assistant data.
			if(!IsPostBack)
			{
				string sampleID = SELSARO.HBBB.Common.Util.HBBBString.Trim(Request["SampleID"]);

				//对样表属性进行判断,存在性，有效性
				SampleAttribSystem sampleAttribSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));		
				SampleAttribData sampleAttribData = new SampleAttribData();
				// Int32.Parse throws unless the trimmed SampleID from the request is a valid
				// integer, so the page needs a numeric SampleID.
				sampleAttribData=sampleAttribSys.GetSampleAttribByID(Int32.Parse(sampleID));
			
				
				// No row means the sample does not exist; error 4002 is raised as an exception
				// instead of being shown on the page.
				if(sampleAttribData.Tables[0].Rows.Count==0)
				{
					CommonException e0 = new CommonException();
					e0.FindErrorByNumber(4002);
					throw e0;	
				}
				
				//取Table:SampleAttrib中\Apply\不是\T\ 错误
				if(Util.HBBBString.ToString(sampleAttribData.Tables["SampleAttrib"].Rows[0]["Apply"]) != "T")
				{
					// Reached when Apply is anything other than exactly "T"; error 4003 stops the
					// page the same way.
					CommonException e0 = new CommonException();
					e0.FindErrorByNumber(4003);
					throw e0;
				}
				
				//样表的名称
				string sName = Util.HBBBString.ToString(sampleAttribData.Tables["SampleAttrib"].Rows[0]["SName"]);
				string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				//前进页面的参数值
				SetAssistantData("AssignStatDetailList","SampleID",sampleID);
				SetAssistantData("AssignStatDetailList","SampleName",sName);
				SetAssistantData("AssignStatDetailList","FirmOfAssignID",assignFirmCode);

				lblSample.Text = sName;
				GetInitializeData(sampleID,assignFirmCode);
			}
			
		}

		#region "TableCtrl分页"
		/// <summary>
		/// Always fetches page index 0 and, through InitIndex and SetPageCount, recomputes the page
		/// count and sets the grid to page 1 (0 when there are no rows). Both the first load and a
		/// cancel therefore land on the first page.
		/// </summary>
		private void GetInitializeData(string sampleID,string assignFirmCode)
		{
			int iRow=0;
			SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// iRow is used as the total row count over all pages, which SetPageCount divides into
			// pages.
			SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,0,out iRow);
			InitIndex(iRow);
			UC_AssignStatDetailList.DataSource = assignStatInfo;
			UC_AssignStatDetailList.DataMember = "SampleOperate";
			UC_AssignStatDetailList.DataBind();
		}

		/// <summary>
		///初始化列，赋列头，设置列类型
		/// </summary>
		private void InitializeTable()
		{
			// Read from the request on every request, postbacks included, because the modify and
			// firm-count link columns embed it in their URLs together with the encoded RawUrl as
			// url.
			string sampleID = SELSARO.HBBB.Common.Util.HBBBString.Trim(Request["SampleID"]);
			//TableCtrl上的事件
			this.UC_AssignStatDetailList.OnPagingFirstHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFirstHandler(First);
			this.UC_AssignStatDetailList.OnPagingFrontHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFrontHandler(Front);
			this.UC_AssignStatDetailList.OnPagingNextHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingNextHandler(Next);
			this.UC_AssignStatDetailList.OnPagingLastHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingLastHandler(Last);
			this.UC_AssignStatDetailList.OnPagingTurnToHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingTurnToHandler(GoTo);
			// The image button column added below is given the command name "Cancel", the value
			// ItemCommand checks for.
			this.UC_AssignStatDetailList.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.ItemCommandHandler(ItemCommand);


			//取消委派设计每一项[基本信息行]
			TemplateColumn imageButtonColumn = UC_AssignStatDetailList.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif", resMgr.GetString("Report.Cancel"), resMgr.GetString("Report.CancelConfirm"),"Cancel");

			//修改委派
			TemplateColumn hyperLinkColumn = UC_AssignStatDetailList.AddHyperLinkColumn("../../aspx/Report/UpdateSampleAssign.aspx","../../../Image/hbbb/Table/Modify.gif",resMgr.GetString("Report.UpdateAssign"));
			((modules.component.HyperLinkColumnTemplate)hyperLinkColumn.ItemTemplate).IdentityColumnCaption = "SampleOperateID";
			((modules.component.HyperLinkColumnTemplate)hyperLinkColumn.ItemTemplate).AppendArgument ="SampleID="+HttpUtility.UrlEncode(sampleID)+"&url="+HttpUtility.UrlEncode(Request.RawUrl);

			// The data columns bind SampleOperateID, AssignTime and OperatorID; the firm-count
			// column links to AssignFirmDetailList.aspx and, like the modify link, identifies each
			// row by SampleOperateID.
			TemplateColumn dataColumn;
			//委派编号
			dataColumn = UC_AssignStatDetailList.AddDataColumn(resMgr.GetString("Report.AssignID"));
			((modules.component.DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption ="SampleOperateID";
			//委派时间
			dataColumn = UC_AssignStatDetailList.AddDataColumn(resMgr.GetString("Report.AssignTime"));
			((modules.component.DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption ="AssignTime";
			//操作员
			dataColumn = UC_AssignStatDetailList.AddDataColumn(resMgr.GetString("Report.Oper"));
			((modules.component.DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption ="OperatorID";
			//被委派企业的个数
			dataColumn = UC_AssignStatDetailList.AddHyperLinkDataColumn(resMgr.GetString("Report.AssignFirmCount"),"../../aspx/Report/AssignFirmDetailList.aspx");
			((modules.component.HyperLinkDataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption ="FirmCount";
			((modules.component.HyperLinkDataColumnTemplate)dataColumn.ItemTemplate).AppendArgument ="SampleID="+HttpUtility.UrlEncode(sampleID)+"&url="+HttpUtility.UrlEncode(Request.RawUrl);
			((modules.component.HyperLinkDataColumnTemplate)dataColumn.ItemTemplate).IdentityColumnCaption = "SampleOperateID";

			//标示列
			UC_AssignStatDetailList.IdentityColumnCaption="SampleOperateID";
		}
		
		//数据项中点后面的按钮操作
		private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) 
		{
			//点击数据项最右边的头图片
			if (e.CommandName == "Cancel")
			{
				// Looks up the control named SampleOperateID in the clicked row; the cast requires
				// that control to be a Label.
				System.Web.UI.Control lbl = e.Item.FindControl("SampleOperateID");
				string sampleOperateID = Util.HBBBString.Trim(((System.Web.UI.WebControls.Label)lbl).Text);

				// The sample ID comes from assistant data saved on the first load, while the firm
				// code is read fresh from the session.
				string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
				string firmCode = GetSessionStringValue(SESSION_FIRMCODE);
				int start = Util.HBBBString.GetInt(sampleID);
				SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				

				//取消委派
				bool iSDelete = false;
				// A true result means the cancel took effect. In both branches the list is
				// reloaded from the first page. Success is reported through SetPageTip and failure
				// through MessageLabel.
				iSDelete=sadSys.CancelAssignOfSample(firmCode,sampleID,sampleOperateID,null);
				if(iSDelete == true)
				{
					SetPageTip(resMgr.GetString("Report.CancelOK"));
					GetInitializeData(sampleID,firmCode);
					return;
				}
				else
				{
					GetInitializeData(sampleID,firmCode);

					MessageLabel.Text = resMgr.GetString("Report.CancelNull");
					return;
				}
			}
		}

		/// <summary>
		/// 首页
		/// </summary> 
		private void First(object sender, System.EventArgs e)
		{
			// Refetches index 0. SetPageCount already selects page 1 when rows exist, and the
			// explicit assignment below keeps page 1 even when the count is 0.
			SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int iRow=0;
			
			string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
			string assignFirmCode = Util.HBBBString.ToString(Util.HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE)));
			SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,0,out iRow);
			
			SetPageCount(iRow);		
			//设置当前页
			UC_AssignStatDetailList.CurrentPageNo =1;
			//数据源
			UC_AssignStatDetailList.DataSource = assignStatInfo;
			UC_AssignStatDetailList.DataMember = "SampleOperate";
			UC_AssignStatDetailList.DataBind();
		}

		/// <summary>
		/// 前一页
		/// </summary>
		private void Front(object sender, System.EventArgs e)
		{
			// Does nothing when the grid is already on page 1.
			if (UC_AssignStatDetailList.CurrentPageNo > 1)
			{
				SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				int iRow=0;
				
				string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
				string assignFirmCode = Util.HBBBString.ToString(Util.HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE)));
				// The pre-decrement moves the grid back before the fetch and the -1 makes the
				// index zero-based: from page 3 the grid becomes 2 and index 1 is requested.
				SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,(--UC_AssignStatDetailList.CurrentPageNo)-1,out iRow);
				// Saved before SetPageCount, which resets the grid to page 1, so that SetPageNo
				// can restore it afterwards.
				int currentPageNo = UC_AssignStatDetailList.CurrentPageNo;
			
				SetPageCount(iRow);
				SetPageNo(currentPageNo);
				UC_AssignStatDetailList.DataSource = assignStatInfo;
				UC_AssignStatDetailList.DataMember = "SampleOperate";
				UC_AssignStatDetailList.DataBind();
			}
		}

		/// <summary>
		/// 后一页
		/// </summary>
		private void Next(object sender, System.EventArgs e)
		{
			SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			//定义变量
			int iRow=0;
			
			// Acts only when a later page exists, judged by the PageCount from the previous fetch.
			if (UC_AssignStatDetailList.CurrentPageNo < UC_AssignStatDetailList.PageCount)
			{
				//查询数据库数据
				string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
				string assignFirmCode = Util.HBBBString.ToString(Util.HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE)));
				// From page 2 of 5 the grid moves to 3 and index 2 is fetched. As in Front, the
				// page number is saved before SetPageCount resets it.
				SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,(++UC_AssignStatDetailList.CurrentPageNo)-1,out iRow);
				int currentPageNo = UC_AssignStatDetailList.CurrentPageNo;
				SetPageCount(iRow);
				SetPageNo(currentPageNo);
				UC_AssignStatDetailList.DataSource = assignStatInfo;
				UC_AssignStatDetailList.DataMember = "SampleOperate";
				UC_AssignStatDetailList.DataBind();
			}
		}

		/// <summary>
		///末页 
		/// </summary>
		private void Last(object sender, System.EventArgs e)
		{
			SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int iRow=0;
			
			string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
			string assignFirmCode = Util.HBBBString.ToString(Util.HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE)));
			// Fetches the last page using the PageCount from the previous fetch, then recomputes
			// the count from iRow and moves the grid to that count.
			SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,UC_AssignStatDetailList.PageCount-1,out iRow);
					
			SetPageCount(iRow);										
			UC_AssignStatDetailList.CurrentPageNo = UC_AssignStatDetailList.PageCount;
			UC_AssignStatDetailList.DataSource = assignStatInfo;
			UC_AssignStatDetailList.DataMember = "SampleOperate";
			UC_AssignStatDetailList.DataBind();
		}

		/// <summary>
		/// 转到
		/// </summary>
		private void GoTo(object sender, System.EventArgs e)
		{
			// Each navigation bar has its own go-to value. The larger one is used, and on a tie
			// the bottom bar's value is taken.
			int topIndex =UC_AssignStatDetailList.NavigationBarTop.GotoIndex;
			int buttomIndex=UC_AssignStatDetailList.NavigationBarButtom.GotoIndex; 
			
			SampleAssignSystem sadSys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int iRow=0;
			
			string sampleID  = GetAssistantData("AssignStatDetailList","SampleID");
			string assignFirmCode = Util.HBBBString.ToString(Util.HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE)));
			if(topIndex > buttomIndex)
			{
				// Values below 1 or above PageCount are ignored: nothing is fetched or rebound.
				if (topIndex > 0 && topIndex <= UC_AssignStatDetailList.PageCount)
				{
					SampleAssignData assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,topIndex-1,out iRow);
					SetPageCount(iRow);										
					UC_AssignStatDetailList.CurrentPageNo = topIndex;
					UC_AssignStatDetailList.DataSource = assignStatInfo;
					UC_AssignStatDetailList.DataMember = "SampleOperate";
					UC_AssignStatDetailList.DataBind();
				}
			}
			else
			{
				if (buttomIndex > 0 && buttomIndex <= UC_AssignStatDetailList.PageCount)
				{
					SampleAssignData  assignStatInfo = sadSys.RetrieveAssignStatListBySampleID(sampleID,assignFirmCode,buttomIndex-1,out iRow);			
					SetPageCount(iRow);										
					UC_AssignStatDetailList.CurrentPageNo = buttomIndex;
					UC_AssignStatDetailList.DataSource = assignStatInfo;
					UC_AssignStatDetailList.DataMember = "SampleOperate";
					UC_AssignStatDetailList.DataBind();
				}
			}
		}
		
		/// <summary>
		/// 初始化页面
		/// </summary>
		private void InitIndex(int RowCount)
		{
						
			SetPageCount(RowCount);
		}

		/// <summary>
		/// 得到总页数
		/// </summary>
		private void SetPageCount(int RowCount)
		{
			// The rows-per-page setting is read from the system parameters on every call.
			int lineNumPerPage = new SELSARO.HBBB.BusinessFacade.HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).LineNumPerPage;//获得每页显示的行数
			
			// Rounds up so that a partial page counts: 23 rows at 10 per page give 3 pages, and 0
			// rows give 0.
			int iPageCount =  (int)Math.Ceiling((Convert.ToDouble(RowCount))/(Convert.ToDouble(lineNumPerPage)));
			UC_AssignStatDetailList.PageCount = iPageCount;
			// Sets the current page to 0 when there are no rows and to 1 otherwise. Callers that
			// want another page must set it after this call.
			if(iPageCount == 0)
			{
				SetPageNo(0);
				return;
			}
			SetPageNo(1);
		}

		/// <summary>
		/// 设置当前页
		/// </summary>
		private void SetPageNo(int CurrentNo)
		{
			UC_AssignStatDetailList.CurrentPageNo = CurrentNo;
		}
		#endregion
		
	    /// <summary>
	    /// Field initialisers run in the constructor, before OnInit, so resMgr is ready when
	    /// InitializeTable looks up the column captions.
	    /// </summary>
	    private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        /// <summary>
		/// 页面初始化处理
		/// </summary>
		/// <param name="e">传入参数</param>
		protected override void OnInit(EventArgs e)
		{
			// base.OnInit runs with FunctionCode "SampleList"; Page_Load later replaces it with
			// "AssignStatDetailList" for the rest of the request.
			base.FunctionCode = "SampleList";
			InitializeComponent();
			InitializeTable();
			base.OnInit(e);
		}

		#region Web Form 设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			// 页面初始化
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
