/*
 * Lets the user choose firms and assign a sample table to them with a report notice. The first
 * request records the ForwordPage the user came from. When that page is the assignment list, it
 * also stores the sample ID and the session firm code. It then fills the sample name and the firm
 * picker through InitControls. Saving checks the notice length and the firm selection and asks
 * ReportSystem.IsUsefulReport whether the sample is still usable. Only then does it call
 * CreateSampleAssign and report the result in MessageLabel.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Resources; 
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
	/// Summary description for CreateSampleAssign.
	/// </summary>
	public class CreateSampleAssign : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.TextBox  txtNotice;
		private const long ERRORSAVE = 3001; //保存失败
		protected System.Web.UI.WebControls.Label lblAllFirm;
		protected System.Web.UI.WebControls.Label lblSelectFirm;
		protected System.Web.UI.WebControls.Label lblReportNotic;
		protected System.Web.UI.WebControls.Label lblSample;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.CheckBox IsPass;
		/// <summary>
		/// Two-list picker: the left list and the tree offer the firms, and the right list holds
		/// the chosen firm codes read on save.
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect firmList;
		protected System.Web.UI.WebControls.Label lblIsAudit;
	    private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if(!this.Page.IsPostBack)
			{	
				
				string forwordPage="";
				forwordPage = Util.HBBBString.Trim(Request["ForwordPage"]);
				SetAssistantData("CreateSampleAssign",
					"ForwordPage",forwordPage);
				//从样表信息页面过来
				if(forwordPage.Equals("SampleList"))
				{
					
				}
				//从被委派报表信息简述页面过来
				else if(forwordPage.Equals("AssignStatDetailList"))
				{
					// Only this branch stores SampleID and AssignFirmCode; any other ForwordPage
					// value leaves them unset.
					string sampleID = SELSARO.HBBB.Common.Util.HBBBString.Trim(Request["SampleID"]);
					string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
					SetAssistantData("CreateSampleAssign",
						"SampleID",sampleID);
					SetAssistantData("CreateSampleAssign",
						"AssignFirmCode",firmcode);
				}
				// Runs whatever ForwordPage is, and takes SampleID straight from the request.
				InitControls();
			}
		}

		#region 初始化
		/// <summary>
		/// 页面初始化处理
		/// </summary>
		/// <param name="e">传入参数</param>
		protected override void OnInit(EventArgs e)
		{
			base.FunctionCode = "SampleList";
			InitializeComponent();
			base.OnInit(e);
		}

		#region Web Form 设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 页面初始化
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#endregion
		#region btnSave按钮单击事件处理
		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			//取得参数
			string isAudit = "Y";//是否需要审核
			// Audit is always requested ("Y"); only the pass flag comes from the form.
			string isPass = IsPass.Checked?"Y":"N" ;
			// The right list's values are the selected firm codes, passed twice below, as
			// assignFirmCodes and as selectNodes.
			string selectNodes = ((SELSARO.HBBB.WebControls.TreeListSelect)this.firmList).GetRightValues(); 
			string assignFirmCodes = selectNodes;
			// SampleID is read from the request on postback too, so the posted URL must still
			// carry it.
			string sampleID = SELSARO.HBBB.Common.Util.HBBBString.Trim(Request["SampleID"]);
			string reportNotice = txtNotice.Text;
			string firmCode = GetSessionStringValue(SESSION_FIRMCODE);
			string assignOperatorID = GetSessionStringValue(SESSION_USERCODE);
			
			
			//判断通知单录入的长度是否合法
			if( reportNotice.Length > 4000)
			{
				// A notice longer than 4000 characters is refused before anything is written.
				MessageLabel.Text = resMgr.GetString("Report.ReportNoticeError");
				return;
			}

			//还未选中报表企业
			if(SELSARO.HBBB.Common.Util.HBBBString.IsNull(selectNodes))
			{
				MessageLabel.Text = resMgr.GetString("Report.CreateError");
				return;
			}


			string newSample = "";
			ReportSystem rptSys = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			// IsUsefulReport fills newSample, which is handed on to CreateSampleAssign. Per the
			// messages below, "-5" means the sample is disabled and "-6" that it is deleted; any
			// other code, or null, lets the save go ahead.
			string backCode = rptSys.IsUsefulReport(sampleID,"",out newSample);
			if(backCode != null)
			{
				if(backCode.Equals("-5"))
				{
					MessageLabel.Text = "样表已停用，请返回并刷新列表页面！";
					return;
				}
				else if(backCode.Equals("-6"))
				{
					MessageLabel.Text = "样表已删除，请返回并刷新列表页面！";
					return;
				}
			}
			SampleAssignSystem sampleAssignSystem = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// On success Report.CreateOK is shown both in the label and as a page tip; on false,
			// Report.CreateNull is shown.
			bool flag = sampleAssignSystem.CreateSampleAssign(sampleID,isAudit,isPass,assignFirmCodes,selectNodes,reportNotice,firmCode,assignOperatorID,newSample);
			if(flag)
			{
				MessageLabel.Text = resMgr.GetString("Report.CreateOK");
				SetPageTip(resMgr.GetString("Report.CreateOK"));
			}
			else
			{
				MessageLabel.Text = resMgr.GetString("Report.CreateNull");
			}
		}
		#endregion

		#region 初始化控件，主要是下拉列表框
		private void InitControls()
		{
			string sampleid = SELSARO.HBBB.Common.Util.HBBBString.Trim(Request["SampleID"]);
					
			SampleAttribSystem  sys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Rows[0] requires the sample to exist, and Int32.Parse throws unless SampleID is a
			// valid integer.
			string sName = Util.HBBBString.ToString((sys.GetSampleAttribByID(Int32.Parse(sampleid))).Tables["SampleAttrib"].Rows[0]["SName"]);
			this.lblSample.Text = sName;	
			
			#region 取所有可用企业
			FirmSystem firms = new FirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			FirmData f = new FirmData();
			string cFirmCode = GetSessionStringValue(SESSION_FIRMCODE); 
			f = firms.GetAllFirms();

			// The left list shows each firm's abbreviated name and uses cComCode as its value.
			this.firmList.DataLeftListText="cComAbbName";
			this.firmList.DataLeftListValue="cComCode";
			this.firmList.DataSourceLeftList = f.Tables["Company"];
			//填充firms的树结构数据
			FirmSortSystem firmSorts = new FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The firm-sort nodes are matched against the Company rows on cComCode before the tree
			// is built from them.
			FirmSortData returnFirmSort = firmSorts.GetNodeInList(firmSorts.GetAllNodeIncludeOtherFirmList(),f,"cComCode");
			this.firmList.DataSourceTree= FirmSortSystem.GetFirmSortTreeViewBuilder(returnFirmSort);
			this.firmList.DataBind();
			#endregion 
		}
		#endregion
	}
}
