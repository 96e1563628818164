/*
 * Runs the audit of a sample report for a chosen period, either on individual firms or on a
 * consolidated result. On first load, InitPage fills the sample list, preferring the sample
 * remembered in Session["AuditList_SampleID"], and sets the period control to that sample's type.
 * The two list handlers keep the period control and the consolidation category list in step with
 * the chosen sample and report type. btnAudit_Click checks the period. It then either hands over
 * to SelectFirms for report type "0" or runs the consolidated audit for the session firm at once.
 */
using System;
using System.Resources;
using System.Web.UI;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Audit
{
	public class ExecAudit : PageBase
	{
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label lblConSort;
        protected System.Web.UI.WebControls.TextBox txtCellContent;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.Button btnAudit;
        protected System.Web.UI.WebControls.DropDownList DDLSampleName;
        protected System.Web.UI.WebControls.DropDownList DDLReportType;
        protected System.Web.UI.WebControls.DropDownList DDLConSort;
        protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr; 
        private void Page_Load(object sender, System.EventArgs e)
        {

            // 在此处放置用户代码以初始化页面
            FunctionCode = "ExecAudit";
            if (!IsPostBack)
            {
                InitPage(null);
            }
        }
        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "ExecAudit";
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.DDLSampleName.SelectedIndexChanged += new System.EventHandler(this.DDLSampleName_SelectedIndexChanged);
            this.DDLReportType.SelectedIndexChanged += new System.EventHandler(this.DDLReportType_SelectedIndexChanged);
            this.btnAudit.Click += new System.EventHandler(this.btnAudit_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

		#region 审核操作
		private void btnAudit_Click(object sender, System.EventArgs e)
		{
			// An invalid year stops the audit with a message, while an empty period stops it
			// silently.
			if(!periodCtrl.IsRightYear())
			{
				MessageLabel.Text = "请输入正确的年份！";
				return;
			}
			
			string strSampleID = DDLSampleName.SelectedValue;

			string period = periodCtrl.ReturnPeriod;
			
			if (period.Equals(""))
			{
				return;
			}

			string strReportType = DDLReportType.SelectedValue;


			// Report type "0" moves on to SelectFirms.aspx to pick firms, carrying the sample,
			// period and report type in the query string.
			if (strReportType.Equals("0"))
			{
				Response.Redirect("SelectFirms.aspx?SampleID=" + strSampleID + "&Period=" + period + "&ReportType=" + strReportType);
			}
			else
			{
				// DDLConSort is filled only by the two selection handlers, not by InitPage. An
				// empty selection ends the audit here with a message.
				if (DDLConSort.SelectedValue == null || "".Equals(DDLConSort.SelectedValue))
				{
					MessageLabel.Text =  "未定义合并分类，无法进行合并结果审核！";
					return;
				}

				HBBB.BusinessFacade.AuditResultSystem auditResultSystem = new HBBB.BusinessFacade.AuditResultSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				
				string[] reportFirmCodeList = new string [] {GetSessionStringValue(PageBase.SESSION_FIRMCODE)};

				// The consolidated audit uses deal type "C" and the chosen category, and the
				// session firm is the only firm in the list.
				string result = auditResultSystem.ExecAudit( strSampleID, period, strReportType, reportFirmCodeList ,"C", DDLConSort.SelectedValue);
				// A null result means the audit finished, and "ConsolidateDataIsNull" means there
				// was no consolidated data for the period. Any other value leaves the message
				// unchanged.
				if (result == null)
				{
					MessageLabel.Text = "审核已完成，请到审核结果查询页面查看结果！";
				}
				else
				{
					if ("ConsolidateDataIsNull".Equals(result))
						MessageLabel.Text = "此期间无合并结果，故无法进行审核！";
				}
			}
			
		}
		#endregion

		#region 初始化页面
		private void InitPage(string period)
		{
			// 首次访问时, 初始化页面
			string strID = InitDDL();

		    // An empty ID means no usable sample was found for the firm, and the page fails with
		    // error 1302.
		    if(strID.Equals(""))
				throw new CommonException(1302);

		    HBBB.BusinessFacade.SampleAttribSystem sampleAttrib = new HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			HBBB.Common.Data.SampleAttribData data = new SampleAttribData();
			data = sampleAttrib.GetSampleAttribByID(Convert.ToInt32(strID));
		
			string stype = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]);
			// The sample's SType drives both the period control and the txtSampleType box, and the
			// label takes its text from the control's SampleTypeName.
			this.periodCtrl.SampleType = stype;
			txtSampleType.Text =stype;
			lblSampleType.Text = periodCtrl.SampleTypeName; 
		}
		
		//提取下拉表
		private string InitDDL()
		{
			string strFirmID = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
            HBBB.BusinessFacade.SampleAttribSystem sampleAttrib = new HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			HBBB.Common.Data.SampleAttribData data = new SampleAttribData();
			data = sampleAttrib.GetCanUsedSampleByFirmID(strFirmID);
			DDLSampleName.DataSource = data;
			DDLSampleName.DataTextField = "SName";
			DDLSampleName.DataValueField = "SampleAttribID";
			DDLSampleName.DataBind();
			
			string strID = null;
			// A sample saved in the session under AuditList_SampleID is reselected when it is
			// still in the bound list. Convert.ToString turns a missing session value into an
			// empty string, which matches only an item with an empty value.
			System.Web.UI.WebControls.ListItem savedItem = DDLSampleName.Items.FindByValue(Convert.ToString(Session["AuditList_SampleID"]));
			if ( savedItem != null)
			{
				strID = savedItem.Value;
				savedItem.Selected = true;
			} 
			else if(DDLSampleName.SelectedValue == null)
			{
				strID = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SampleAttribID"]);
			}
			else 
				strID = DDLSampleName.SelectedValue;

			// When the bound list is empty, DropDownList.SelectedValue is an empty string, so
			// InitPage receives "" and throws.
			return strID;

		}

		//提取合并分类下拉表 根据样表ID提取
		private void InitConSortDDL(string sampleID)
		{
			ConsolidateSortData data = new ConsolidateSortData();
			ConsolidateSortSystem sys = new ConsolidateSortSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			// Categories are looked up for the session firm and the given sample, showing SortName
			// and posting ID.
			data = sys.GetConsolidateSortListBySampleID(GetSessionStringValue(PageBase.SESSION_FIRMCODE),sampleID);
			DDLConSort.DataSource = data;
			DDLConSort.DataTextField = "SortName";
			DDLConSort.DataValueField = "ID";
			DDLConSort.DataBind();

		}

		#endregion

		#region 下拉列表选择
		private void DDLSampleName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clears any message left from an earlier action.
			MessageLabel.Text="";
			
			string period = periodCtrl.ReturnPeriod;

			HBBB.BusinessFacade.SampleAttribSystem sampleAttrib = new HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			HBBB.Common.Data.SampleAttribData data = new SampleAttribData();
			// The newly chosen sample's SType is pushed into the period control, and Refresh is
			// called after the type changes.
			data = sampleAttrib.GetSampleAttribByID(Convert.ToInt32(DDLSampleName.SelectedValue));
		
			string type = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]);
			this.periodCtrl.SampleType=type;
			this.periodCtrl.Refresh();
			txtSampleType.Text=type;
			lblSampleType.Text = periodCtrl.SampleTypeName;

			//根据样间ID加载合并分类
			InitConSortDDL(DDLSampleName.SelectedValue);
        
		}

		private void DDLReportType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Report type "0" audits firms chosen on the next page, so the category list is
			// disabled and the button reads "Next step". Other types enable the list, relabel the
			// button "Audit" and reload categories for the current sample.
			if (DDLReportType.SelectedValue.Equals("0"))
			{
				DDLConSort.Enabled = false;
				btnAudit.Text = "下一步";
				return;
			}
			else
			{
				DDLConSort.Enabled = true;
				btnAudit.Text = "审核";
			}
			//根据样间ID加载合并分类
			InitConSortDDL(DDLSampleName.SelectedValue);
		}
		#endregion 
	}
}
