/*
 * Lists the sample attributes of the session's firm in a paged TableCtl and handles the row
 * actions on it. OnInit builds the columns and wires the paging and item-command handlers on every
 * request, so postback events can reach them, while Page_Load fills the first page only on the
 * initial request. The paging handlers refetch one page with GetSampleAttribList, whose third
 * argument is a zero-based page index, while CurrentPageNo counts from 1. Row commands change or
 * delete a record through the business systems, then InitializePage reloads page one and the
 * caller binds the table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.modules;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Const;
using System.Resources; 
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Sample
{
	public class SampleAttribList : SELSARO.HBBB.Web.common.PageBase
	{
		protected SELSARO.HBBB.Web.modules.component.TableCtl SampleAttribTable;
		private const int ERROR_EDITOPRATIONFORBIDDEN = 2049;
		/// <summary>
		/// Holds the last fetched page. Each handler overwrites it before binding.
		/// </summary>
		private SampleAttribData sampleAttribData = null;
        private ResourceManager resMgr= HBBBResources.HBBBRes().HBBBResMgr;
		/// <summary>
		/// Connection string taken from the session. Page_Load refreshes it on every request,
		/// before the postback handlers that use it run.
		/// </summary>
		string strCnn="";
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label2;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.FunctionCode = "SampleAttribList";
			strCnn = this.GetSessionStringValue(SESSION_ACCCONNSTR);
			 
			// Only the first request loads data here. On postback the event handlers do their own
			// fetch and bind.
			if (!IsPostBack)
			{
				SampleAttribSystem attribSystem = new SampleAttribSystem(strCnn);
				int rowCount = 0;

				string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
				// Page index 0 fetches the first page. rowCount comes back as the row count that
				// the page count is computed from.
				this.sampleAttribData = attribSystem.GetSampleAttribList(firmcode,out rowCount,0);
				//更新通用用表格控件的数据源
				SampleAttribTable.DataSource = sampleAttribData;
				SampleAttribTable.DataMember = "SampleAttrib";

				InitIndex(rowCount);
				//通用表格控件绑定数据
				SampleAttribTable.DataBind();
			}
		}

		/// <summary>
		/// Builds the table's columns in display order and hooks its events. It runs from OnInit on
		/// each request. The hidden ID and stamp columns give ItemCommand the row's key and stamp,
		/// through controls whose IDs match their bind captions.
		/// </summary>
		private void InitializeTable()
		{
			#region (1)初始化事件处理函数
			SampleAttribTable.OnPagingFirstHandler+=new TableCtl.PagingFirstHandler(this.First);
			SampleAttribTable.OnPagingFrontHandler+=new TableCtl.PagingFrontHandler(this.Front);
			SampleAttribTable.OnPagingNextHandler+=new TableCtl.PagingNextHandler(this.Next);
			SampleAttribTable.OnPagingLastHandler+=new TableCtl.PagingLastHandler(this.Last);
			SampleAttribTable.OnPagingTurnToHandler+=new TableCtl.PagingTurnToHandler(this.GoTo);
			SampleAttribTable.OnItemCommandHandler+=new TableCtl.ItemCommandHandler(this.ItemCommand);

			#endregion
			#region (1)生成ID专用数据列
			// Hidden column holding the row key that ItemCommand reads back and that the modify
			// and delete column identifies rows by.
			TemplateColumn SampleAttribIDColumn = SampleAttribTable.AddDataColumn("");
			SampleAttribIDColumn.Visible=false;
			((DataColumnTemplate)SampleAttribIDColumn.ItemTemplate).BindColumnCaption="SampleAttribID";
			#endregion

			#region (2)生成Stamp专用数据列
			// Hidden stamp column. The stamp is passed along with the ID to the apply, cease,
			// employ and delete calls.
			TemplateColumn SampleAttribStampColumn = SampleAttribTable.AddDataColumn("");
			SampleAttribStampColumn.Visible = false;
			((DataColumnTemplate)SampleAttribStampColumn.ItemTemplate).BindColumnCaption = "SampleAttribStamp";
			#endregion

			#region (3)生成删除列
			// Modify links go to ModifySampleAttrib.aspx, and the delete button raises the Delete
			// command. The current RawUrl is appended as a url argument.
			TemplateColumn delCol=SampleAttribTable.AddModifyDeleteColumn("../../aspx/sample/ModifySampleAttrib.aspx","../../../image/hbbb/table/modify.gif","../../../image/hbbb/table/delete.gif","Delete");
			((ModifyDeleteColumnTemplate)delCol.ItemTemplate).IdentityColumnCaption="SampleAttribID";
			((ModifyDeleteColumnTemplate)delCol.ItemTemplate).AppendArgument="url="+Request.RawUrl;
			#endregion

			#region (4)生成编辑列
			// One entry per Apply value. F opens SampleCell.aspx for editing with the row's ID and
			// type, while T and U both open SampleBrowse.aspx for preview. The SampleAttribID and
			// SampleType query names match what those pages read.
			State[] states=new State[3];
			states[0].Value = "F";
			states[0].Enabled=true;
			states[0].ToolTip = resMgr.GetString("Content.SampleEdit");
			states[0].ImageUrl = "../../../image/hbbb/table/edit.gif";
			states[0].EventName="OnClick";
			states[0].ScriptBlock="{window.open('../../aspx/Sample/SampleCell.aspx?SampleAttribID=%SampleAttribID%&SampleType=%SType%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;}";
		
			states[1].Value = "T";
			states[1].Enabled=true;
			states[1].ToolTip = resMgr.GetString("Content.SamplePreview");
			states[1].ImageUrl = "../../../image/hbbb/table/preview.gif";
			states[1].EventName="OnClick";
			states[1].ScriptBlock="{window.open('../../aspx/Sample/SampleBrowse.aspx?SampleAttribID=%SampleAttribID%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;}";
		
			states[2].Value = "U";
			states[2].Enabled=true;
			states[2].ToolTip = resMgr.GetString("Content.SamplePreview");
			states[2].ImageUrl = "../../../image/hbbb/table/preview.gif";
			states[2].EventName="OnClick";
			states[2].ScriptBlock="{window.open('../../aspx/Sample/SampleBrowse.aspx?SampleAttribID=%SampleAttribID%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;}";

			TemplateColumn editCol = SampleAttribTable.AddMultiState2Column(states,"Edit");
			((MultiStateColumnTemplate2)editCol.ItemTemplate).BindColumnCaption = "Apply";
			#endregion

			#region (5)生成状态切换列
			// Flat list in runs of four per Apply value: the value, its image, its label and its
			// prompt text. U shows the employ label, F the apply label and T the cease label,
			// matching the action SampleApply takes for each state.
			ArrayList states2=new ArrayList();
			states2.Add("U");
			states2.Add("../../../image/hbbb/table/Cease.gif");
			states2.Add(resMgr.GetString("Content.SampleEmploy"));
			states2.Add(resMgr.GetString("Info.IfSampleEmploy"));
			states2.Add("F");
			states2.Add("../../../image/hbbb/table/apply.gif");
			states2.Add(resMgr.GetString("Content.SampleApply"));
			states2.Add(resMgr.GetString("Info.IfSampleApply"));
			states2.Add("T");
			states2.Add("../../../image/hbbb/table/Employ.gif");
			states2.Add(resMgr.GetString("Content.SampleCease"));
			states2.Add(resMgr.GetString("Info.IfSampleCease"));

			TemplateColumn applyCol=SampleAttribTable.AddMultiStateColumn(states2,"Apply");
			((MultiStateColumnTemplate)applyCol.ItemTemplate).BindColumnCaption="Apply";
			#endregion

			#region (5)生成模板名列
			TemplateColumn templateNameCol=SampleAttribTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderName"));
			((DataColumnTemplate)templateNameCol.ItemTemplate).BindColumnCaption="SName";
			#endregion

			#region (6)生成模板类型
			// Code and label pairs for the SType column: O, Y, H, S, M and D are each paired with
			// a localized type name.
			string [] typeSource=new string[12]{"O",resMgr.GetString("Content.SampleTypeOnce"),"Y",resMgr.GetString("Content.SampleTypeYear"),"H",resMgr.GetString("Content.SampleTypeHalfYear"),"S",resMgr.GetString("Content.SampleTypeSeason"),"M",resMgr.GetString("Content.SampleTypeMonth"),"D",resMgr.GetString("Content.SampleTypeDay")};
			TemplateColumn templateTypeCol=SampleAttribTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderType"),typeSource);
			((DataColumnTemplate)templateTypeCol.ItemTemplate).BindColumnCaption="SType";
			#endregion

			#region (6)生成模板创建日期
			TemplateColumn templateDateCol=SampleAttribTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
			((DataColumnTemplate)templateDateCol.ItemTemplate).BindColumnCaption="CreateTime";
			#endregion

			#region (5)生成状态切换绑定列
			// Same pairing for the Apply state: F is unused, T is used and U is ceased.
			// ItemCommand and SampleApply compare against these localized labels, not the codes.
			string [] stateSource = new string[6]{"F",resMgr.GetString("Content.SampleStateUnUsed"),"T",resMgr.GetString("Content.SampleStateUsed"),"U",resMgr.GetString("Content.SampleStateCease") };

			TemplateColumn applyStateCol=SampleAttribTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderApplyState"),stateSource);
			((DataColumnTemplate)applyStateCol.ItemTemplate).BindColumnCaption="Apply";
			#endregion

			#region (6)关键字
			// Identity column for the table as a whole, the same key that the hidden column binds.
			SampleAttribTable.IdentityColumnCaption="SampleAttribID";
			#endregion

		}

		#region 事件处理函数
		/// <summary>
		/// 双击事件处理函数
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void ItemCommand(object source, DataGridCommandEventArgs e)		
		{
			//取出当前行的ID
			Control conSampleAttribID=e.Item.FindControl("SampleAttribID");
			// Each row's hidden values are read from controls found by ID, and each cast takes the
			// control to be a Label.
			string SampleAttribID=((Label)conSampleAttribID).Text;
			Control conStamp=e.Item.FindControl("SampleAttribStamp");
			string SampleAttribStamp=((Label)conStamp).Text;
			Control conApply=e.Item.FindControl("Apply");
			string Apply=((Label)conApply).Text;
			// Apply changes the row's state through SampleApply. Delete is refused with an alert
			// when the state is used or ceased, so only rows in any other state reach
			// SampleDelete.
			if (e.CommandName == "Apply")
				this.SampleApply(SampleAttribID,Apply,SampleAttribStamp);
			else if (e.CommandName == "Delete")
			{
				// The text is trimmed before comparing, unlike the Apply branch, which passes the
				// raw label text.
				string state = HBBBString.Trim(((Label)conApply).Text);
				string strAlert="";
				if (state==this.resMgr.GetString("Content.SampleStateUsed"))
				{
					strAlert=this.resMgr.GetString("Content.DeleteUsedSample");
					this.Response.Write("<script language=\"javascript\">alert(\""+strAlert+"\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
				}
				else if (state==this.resMgr.GetString("Content.SampleStateCease"))
				{
					strAlert=this.resMgr.GetString("Content.DeleteUnUsedSample");
					this.Response.Write("<script language=\"javascript\">alert(\""+strAlert+"\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
				}	
				else 
					this.SampleDelete(SampleAttribID,SampleAttribStamp);
			}
		}
		#endregion

		#region 事件处理的相关函数
        /// <summary>
        /// 模板本身应用处理
        /// 将模板应用,弃用或启用
        /// </summary>
        /// <param name="SampleAttribID"></param>
        /// <param name="State"></param>
        /// <param name="SampleStamp"></param>
		private void SampleApply(string SampleAttribID,string State,string SampleStamp)
		{
			// The state label picks the action: unused calls SampleApply on SampleEditSystem, used
			// calls SampleCease, and any other text calls SampleEmploy. Every branch then reloads
			// page one and rebinds, and none of them looks at a result from the call.
			int SampleAttribIDTemp = HBBBString.GetInt(SampleAttribID);
			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
            SampleEditSystem sampleEditSystem = new SampleEditSystem(strCnn);
			if (State == this.resMgr.GetString("Content.SampleStateUnUsed"))
			{
                sampleEditSystem.SampleApply(SampleAttribIDTemp,SampleStamp);
                this.InitializePage();
				SampleAttribTable.DataBind();
			}
			else if (State == this.resMgr.GetString("Content.SampleStateUsed"))
			{
				sampleSystem.SampleCease(SampleAttribIDTemp,SampleStamp);
				this.InitializePage();
				SampleAttribTable.DataBind();
			}
			else
			{
				sampleSystem.SampleEmploy(SampleAttribIDTemp,SampleStamp);
				this.InitializePage();
				SampleAttribTable.DataBind();
			}
		}

		/// <summary>
		/// 删除行处理
		/// </summary>
		/// <param name="SampleAttribID"></param>
		/// <param name="SampleAttribStamp"></param>
		private void SampleDelete(string SampleAttribID,string SampleAttribStamp)
		{
			// Only a true result shows the success message. The list is reloaded and rebound
			// either way.
			int SampleAttribIDTemp = HBBBString.GetInt(SampleAttribID);
			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
			if( sampleSystem.DeleteSampleAttrib(SampleAttribIDTemp,SampleAttribStamp) == true)
			{
				lblMessage.Text=this.resMgr.GetString("Info.UnapplySampleDeleteSuccess");
			}
			this.InitializePage();
			SampleAttribTable.DataBind();
		}

		#endregion

		/// <summary>
		/// 重新查询数据
		/// </summary>
		private void InitializePage()
		{
			// Refetches page index 0 and resets the navigation through InitIndex, so after any row
			// action the table returns to page one. It does not bind; each caller calls DataBind
			// afterwards.
			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
			int rowCount = 0;

			string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
			this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,0);
			//更新通用用表格控件的数据源
			SampleAttribTable.DataSource = this.sampleAttribData;
			SampleAttribTable.DataMember = "SampleAttrib";

			InitIndex(rowCount);
		}

		#region 界面控制
		/// <summary>
		/// 根据记录数初始化导航信息
		/// </summary>
		/// <param name="RowCount">记录数</param>
		private void InitIndex(int RowCount)
		{
			// Zero rows give zero pages and page number 0. Otherwise the table starts at page 1.
			int nPageCount=SetPageCount(RowCount);
			if (nPageCount==0)
			{
				SetPageNo(0);
			}
			else
			{
				SetPageNo(1);
			}
		}

		/// <summary>
		/// 根据记录条数决定总页数
		/// </summary>
		/// <param name="nRowCount">记录条数</param>
		/// <returns></returns>
		private int SetPageCount(int nRowCount)
		{
			// The page count is rows divided by the configured lines per page, rounded up. At 10
			// lines per page, 25 rows give 3 pages, 20 rows give 2, and 0 rows give 0.
			int nLinesCount=new HBBBSysParaSystem(this.strCnn).LineNumPerPage;
			int nPageCount=(int)Math.Ceiling((double)nRowCount/(double)nLinesCount);
			SampleAttribTable.PageCount = nPageCount;
			return nPageCount;
		}

		/// <summary>
		/// 设置当前页码
		/// </summary>
		/// <param name="CurrentNo">当前页码</param>
		private void SetPageNo(int CurrentNo)
		{
			SampleAttribTable.CurrentPageNo = CurrentNo;
		}
		
		/// <summary>
		/// 首页事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void First(object sender, System.EventArgs e)
		{
			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
			int rowCount = 0;

			string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
			// Zero-based index 0 is page one, so CurrentPageNo is set to 1.
			this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,0);
			SetPageCount(rowCount);
			this.SampleAttribTable.CurrentPageNo=1;
			//更新通用用表格控件的数据源
			this.SampleAttribTable.DataSource = this.sampleAttribData;
			this.SampleAttribTable.DataMember = "SampleAttrib";
			//通用表格控件绑定数据
			this.SampleAttribTable.DataBind();
		}

		/// <summary>
		/// 尾页事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Last(object sender, System.EventArgs e)
		{
			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
			int rowCount = 0;

			string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
			// The index is PageCount - 1, using the count the table holds when the event fires.
			// SetPageCount then recomputes PageCount from the new rowCount before CurrentPageNo is
			// set to it.
			this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,this.SampleAttribTable.PageCount-1);
			SetPageCount(rowCount);
			this.SampleAttribTable.CurrentPageNo=this.SampleAttribTable.PageCount;
			//更新通用用表格控件的数据源
			this.SampleAttribTable.DataSource = this.sampleAttribData; 
			this.SampleAttribTable.DataMember = "SampleAttrib";
			//通用表格控件绑定数据
			this.SampleAttribTable.DataBind();
		}

		/// <summary>
		/// 上一页事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Front(object sender, System.EventArgs e)
		{
			// Nothing happens on page 1 or below.
			if (this.SampleAttribTable.CurrentPageNo > 1)
			{
				SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
				int rowCount = 0;

				string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
				// The prefix decrement moves CurrentPageNo back first, then 1 is subtracted for
				// the zero-based index. From page 3 it becomes 2 and fetches index 1.
				this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,--this.SampleAttribTable.CurrentPageNo - 1);
				SetPageCount(rowCount);
				//更新通用用表格控件的数据源
				this.SampleAttribTable.DataSource = this.sampleAttribData;
				this.SampleAttribTable.DataMember = "SampleAttrib";
				//通用表格控件绑定数据
				this.SampleAttribTable.DataBind();				
			}	
		}

		/// <summary>
		/// 下一页事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Next(object sender, System.EventArgs e)
		{
			// Nothing happens on the last page, or when there are no pages (0 < 0 is false).
			if (this.SampleAttribTable.CurrentPageNo < this.SampleAttribTable.PageCount)
			{
				SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
				int rowCount = 0;

				string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
				// The prefix increment advances CurrentPageNo first. From page 2 it becomes 3 and
				// fetches index 2.
				this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,++this.SampleAttribTable.CurrentPageNo - 1);
				SetPageCount(rowCount);
				//更新通用用表格控件的数据源
				this.SampleAttribTable.DataSource = this.sampleAttribData;
				this.SampleAttribTable.DataMember = "SampleAttrib";
				//通用表格控件绑定数据
				this.SampleAttribTable.DataBind();
			}
		}

		/// <summary>
		/// 按页事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GoTo(object sender, System.EventArgs e)
		{
			// Both navigation bars carry a goto index. The larger one wins, and a tie goes to the
			// bottom bar. With top 4 and bottom 0, page 4 is fetched as index 3.
			int GotoIndexTop = this.SampleAttribTable.NavigationBarTop.GotoIndex;
			int GotoIndexBottom = this.SampleAttribTable.NavigationBarButtom.GotoIndex;

			SampleAttribSystem sampleSystem = new SampleAttribSystem(this.strCnn);
			if (GotoIndexTop > GotoIndexBottom)
			{
				// Numbers outside 1 through PageCount are ignored, and the table is not rebound.
				if ((GotoIndexTop > 0) && (GotoIndexTop <= this.SampleAttribTable.PageCount))
				{
					int rowCount = 0;

					string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
					this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,GotoIndexTop-1);
					SetPageCount(rowCount);
					this.SampleAttribTable.CurrentPageNo = GotoIndexTop;
					//更新通用用表格控件的数据源
					this.SampleAttribTable.DataSource = this.sampleAttribData;
					this.SampleAttribTable.DataMember = "SampleAttrib";
					//通用表格控件绑定数据
					this.SampleAttribTable.DataBind();
				}
			}
			else
			{
				if ((GotoIndexBottom > 0) && (GotoIndexBottom <= this.SampleAttribTable.PageCount))
				{
					int rowCount = 0;

					string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
					this.sampleAttribData = sampleSystem.GetSampleAttribList(firmcode,out rowCount,GotoIndexBottom-1);
					SetPageCount(rowCount);
					this.SampleAttribTable.CurrentPageNo = GotoIndexBottom;
					//更新通用用表格控件的数据源
					this.SampleAttribTable.DataSource = this.sampleAttribData;
					this.SampleAttribTable.DataMember = "SampleAttrib";
					//通用表格控件绑定数据
					this.SampleAttribTable.DataBind();
				}
			}
		}

		#endregion


		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.InitializeComponent();
			// Columns and handlers are built before base.OnInit and on every request, so postback
			// commands and paging events find their handlers.
			this.InitializeTable();
			this.FunctionCode = "SampleAttribList";
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
