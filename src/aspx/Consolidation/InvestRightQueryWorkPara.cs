/*
 * Shows the user's consolidation work parameters read-only: sample name and type, category,
 * period, parent firm and the firms in the consolidation range. On the first request only,
 * Page_Load checks whether the work parameters are missing or changed. It fills the page through
 * FillPage when exactly one work-parameter row exists, and records the outcome as "T" or "F" under
 * the InvestRightQuery HasWorkPara assistant data. Postbacks do none of this.
 */
using System;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Exceptions;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Consolidation
{
	/// <summary>
	/// 投资和权益／合并资产负债表
	/// </summary>
	public class InvestRightQueryWorkPara : PageBase
	{
		/// <summary>
		/// 样表名称
		/// </summary>
		protected System.Web.UI.WebControls.TextBox	txtSampleName;		
		/// <summary>
		/// 样表类型
		/// </summary>
		protected System.Web.UI.WebControls.TextBox		txtSampleType;
		/// <summary>
		/// 类型名称
		/// </summary>
		protected System.Web.UI.WebControls.TextBox		txtSortName;
		/// <summary>
		/// 期间
		/// </summary>
		protected System.Web.UI.WebControls.TextBox		txtPeriod;
		/// <summary>
		/// 父单位名称
		/// </summary>
		protected System.Web.UI.WebControls.TextBox		txtFatherFirmName;
		/// <summary>
		/// 消息面板
		/// </summary>
		protected System.Web.UI.WebControls.Label		MessageLabel;
		/// <summary>
		/// 参与合并单位标题
		/// </summary>
		protected System.Web.UI.WebControls.Label		Label2;
		protected System.Web.UI.WebControls.Label Label3;
		/// <summary>
		/// 合并范围列表
		/// </summary>
		protected System.Web.UI.WebControls.ListBox ListBoxFirmRange;
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblSortName;
		protected System.Web.UI.WebControls.Label lblPeriod;
		protected System.Web.UI.WebControls.Label lblParentFirmName;


		private void Page_Load(object sender, System.EventArgs e)
		{
			//添加权限控制
			if(!IsPostBack)
			{
				//设置权限控制提示
				string url="";
				string userCode=this.GetSessionStringValue(PageBase.SESSION_USERCODE).ToString();

				//检查工作底稿是否发生变化
				InstanceEnum.WorkParaStatus workParaStatusEnum= new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).IsChangeWorkPara(GetSessionStringValue(PageBase.SESSION_FIRMCODE),userCode);
				// NoWorkPara, ChangeStrucutre and ChangeDevolve stop with a message and "F". Every
				// other status, ChangeData included, goes on to load the parameters.
				switch(workParaStatusEnum)
				{
					case InstanceEnum.WorkParaStatus.NoWorkPara:
						this.MessageLabel.Text=resMgr.GetString("Info.UserEliminationWorkParaIsNull");
						url="F";
						break;
					case InstanceEnum.WorkParaStatus.ChangeStrucutre:
						this.MessageLabel.Text=resMgr.GetString("Info.UserEliminationWorkParaIsModified");
						url="F";
						break;
					case InstanceEnum.WorkParaStatus.ChangeDevolve:
						this.MessageLabel.Text="合并范围中有公司已被取消了委托,如需改变合并参数，请重新定义合并实例";
						url="F";
						break;
					default:
						// ChangeData only adds a warning and the page is still filled. The message
						// stays unless the row-count check below replaces it.
						if(workParaStatusEnum==InstanceEnum.WorkParaStatus.ChangeData)
							this.MessageLabel.Text=resMgr.GetString("Info.UserEliminationWorkDataIsModified");

						ConsolidateWorkParaSystem consolidateWorkParaSystem=new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
						ConsolidateWorkParaData consolidateWorkParaData=new ConsolidateWorkParaData();
						consolidateWorkParaData=consolidateWorkParaSystem.GetConsolidateWorkParaByUserCode(userCode);
						DataTable mainTable=consolidateWorkParaData.Tables["ConsolidateWorkPara"];
						DataTable sonTable=consolidateWorkParaData.Tables["ConsolidateWorkParaSon"];
						// Exactly one main row is required; zero or several rows are treated the
						// same as no work parameters.
						if(mainTable.Rows.Count==1)
						{
							url="T";
							FillPage(mainTable,sonTable);
						}
						else
						{
							this.MessageLabel.Text=resMgr.GetString("Info.UserEliminationWorkParaIsNull");
							url="F";
						}
						break;
				}
				// Written on every first load whichever branch ran, so url is "T" or "F" here.
				SetAssistantData("InvestRightQuery","HasWorkPara",url);


			}
		}

		/// <summary>
		/// 填充页面
		/// </summary>
		/// <param name="mainTable">主表</param>
		/// <param name="sonTable">子表</param>
		private void FillPage(DataTable mainTable,DataTable sonTable)
		{
			//获取工作底稿主表数据
			string sampleName=HBBBString.ToString(mainTable.Rows[0]["SampleName"]);
			// FillPage reads only the first main row and adds one list entry per child row, in
			// table order. An empty child table leaves the list empty.
			string sampleType=HBBBString.ToString(mainTable.Rows[0]["SampleType"]);
			string sortName=HBBBString.ToString(mainTable.Rows[0]["SortName"]);
			string period=HBBBString.ToString(mainTable.Rows[0]["DuringInPage"]);
			string fatherFirmName=HBBBString.ToString(mainTable.Rows[0]["FatherFirmName"]);
			
			//显示页面上			
			this.txtSampleName.Text=sampleName;
			// The stored one-letter sample type is shown as localized text through DealSampleType.
			this.txtSampleType.Text=DealSampleType(sampleType);
			this.txtSortName.Text=sortName;
			this.txtPeriod.Text=period;
			this.txtFatherFirmName.Text=fatherFirmName;

			//填充合并范围
			int rowCount=sonTable.Rows.Count;

			for(int i=0;i<rowCount;i++)
			{
				string firmName=HBBBString.ToString(sonTable.Rows[i]["JoinFirmName"]);

				this.ListBoxFirmRange.Items.Add(firmName);
			}
		}


		/// <summary>
		///处理样表名称 
		/// </summary>
		/// <param name="sampleType"></param>
		/// <returns></returns>
		private string DealSampleType(string sampleType)
		{
			// Y, H, S and M map to the year, half-year, quarter and month texts. Any other code,
			// including an empty one, falls to the day text, so "Q" shows Sort.Day. A null code
			// throws on Equals.
			if(sampleType.Equals("Y"))
			{
				return resMgr.GetString("Sort.Year");
			}
			else if(sampleType.Equals("H"))
			{
				return resMgr.GetString("Sort.Half");
			}
			else if(sampleType.Equals("S"))
			{
				return resMgr.GetString("Sort.Quarter");
			}
			else if(sampleType.Equals("M"))
			{
				return resMgr.GetString("Sort.Month");
			}
			else
			{
				return resMgr.GetString("Sort.Day");
			}

		}

		/// <summary>
		/// Sets the same light grey background on the five text boxes that FillPage fills.
		/// </summary>
		private void SetPageColor()
		{
			//设置页面只读控件的颜色
            this.txtSampleName.BackColor = System.Drawing.Color.LightGray;
            this.txtSampleType.BackColor = System.Drawing.Color.LightGray;
            this.txtSortName.BackColor = System.Drawing.Color.LightGray;
            this.txtPeriod.BackColor = System.Drawing.Color.LightGray;
            this.txtFatherFirmName.BackColor = System.Drawing.Color.LightGray;

		}



		protected override void OnInit(EventArgs e)
		{
			//添加权限控制
			FunctionCode = "InvestAndRightQuery";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// No message styles are built here; this page writes MessageLabel without applying a
			// style.
			base.OnInit(e);
		}
		
		#region Web 窗体设计器生成的代码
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
