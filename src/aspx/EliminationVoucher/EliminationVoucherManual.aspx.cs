/*
 * Prepares the manual elimination voucher page on the first request. It reads the user's single
 * row of consolidation work parameters, looks up the firm that owns the report sample and checks
 * whether a voucher already exists for the sample, instance and firm. All of this goes to
 * SetAssistantData under the EliminationVoucher group. A missing parameter row, an empty SampleID
 * or an empty sample firm code ends in a CommonException with a resource message.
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
using System.Web.UI;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
	/// <summary>
	/// EliminationVoucherManual 的摘要说明。
	/// </summary>
	public class EliminationVoucherManual : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.TextBox txtCreateDate;
		protected System.Web.UI.WebControls.TextBox txtVoucherCode;
		protected System.Web.UI.WebControls.TextBox txtVoucherSort;
		protected System.Web.UI.WebControls.TextBox txtPeriod;
		protected System.Web.UI.WebControls.TextBox txtFirm;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.TextBox txtUser;
		protected System.Web.UI.HtmlControls.HtmlForm CellForm;
		protected System.Web.UI.WebControls.TextBox txtStatus;
		protected System.Web.UI.WebControls.TextBox txtSortName;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.Label Label14;
		#region SystemManager
		ResourceManager rm = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				ConsolidateWorkParaData conData = new ConsolidateWorkParaData();
				EliminationVoucherData eliData = new EliminationVoucherData();
				string connstr = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				string USER_CODE =GetSessionStringValue(PageBase.SESSION_USERCODE);
				string USER_NAME = GetSessionStringValue(PageBase.SESSION_USERNAME);
				string FIRM_NAME = GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				string FIRM_CODE = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				
				
				ConsolidateWorkParaSystem conSys = new ConsolidateWorkParaSystem(connstr);
				conData = conSys.GetConsolidateWorkParaByUserCode(USER_CODE);
				string Sample_ID ="";
				string Instance_ID ="";
				string DuringInPage ="";
				string HasManaulVoucher="";
				string sortName="";
				// Exactly one parameter row is required; zero or several rows raise the
				// work-parameter message.
				int para = conData.Tables["ConsolidateWorkPara"].Rows.Count;
				if(para != 1)
				{
					CommonException ex = new CommonException();
					ex.ErrorCause = rm.GetString("Info.UserEliminationWorkParaIsNull");
					throw ex;
				}
				else
				{
					DataRow dr = conData.Tables["ConsolidateWorkPara"].Rows[0];
					Sample_ID =HBBBString.ToString(dr["SampleID"]) ;
					Instance_ID=HBBBString.ToString(dr["InstanceID"]);
					DuringInPage=HBBBString.ToString(dr["DuringInPage"]);
					sortName = HBBBString.ToString(dr["SortName"]);
					// An empty SampleID stops here, before it is converted to a number.
					if(Sample_ID.Equals("") || Sample_ID.Equals(null))
					{
						CommonException ex = new CommonException();
						ex.ErrorCause = rm.GetString("Error.ParaIsNull");
						throw ex;
					}
					/// 得到报表样式归属单位
					int sampleID = HBBBString.ToInt(Sample_ID);

					// The sample's attribute row gives the code of the firm the sample belongs to;
					// with no attribute row, Rows[0] throws before the empty check below is
					// reached.
					SampleAttribData SampleData = new SampleAttribSystem(connstr).GetSampleAttribByID(sampleID);
					string sampleFirm = SampleData.Tables["SampleAttrib"].Rows[0]["FirmCode"].ToString();

					if(sampleFirm.Equals("") || sampleFirm.Equals(null))
					{
						CommonException ex = new CommonException();
						ex.ErrorCause = rm.GetString("Error.ParaIsNull");
						throw ex;
					}

					txtSortName.Text = sortName;

					// Converts the IDs again for the voucher query; sampleID above already holds
					// the same sample number.
					int sample_id = HBBBString.ToInt(Sample_ID);
					int instance_id = HBBBString.ToInt(Instance_ID);
					// Passes the literal codes "M" and "1" together with the session firm; only
					// whether any rows come back is used afterwards.
					eliData =new EliminationVoucherSystem(connstr).GetSingleEliminationVoucherBySortCodeAndInstance(sample_id,instance_id,FIRM_CODE,"M","1");
					/// 如果没有记录
					if(eliData.Tables["EliminationVoucher"].Rows.Count == 0)
					{
						HasManaulVoucher = "F";
					}
					else
					{
						HasManaulVoucher = "T";
					}
										
					SetAssistantData("EliminationVoucher","SampleID",Sample_ID);
					SetAssistantData("EliminationVoucher","InstanceID",Instance_ID);
					// On this page the During key receives the DuringInPage value.
					SetAssistantData("EliminationVoucher","During",DuringInPage);
					
					SetAssistantData("EliminationVoucher","Filler",USER_NAME);
					SetAssistantData("EliminationVoucher","FirmCode",FIRM_CODE);
					SetAssistantData("EliminationVoucher","FirmName",FIRM_NAME);
					SetAssistantData("EliminationVoucher","UserCode",USER_CODE);
					//标志是否已有手工生成的底稿
					SetAssistantData("EliminationVoucher","HasManualVoucher",HasManaulVoucher);

					// Owner firm of the sample, stored next to the session firm code so both are
					// available under the same group.
					SetAssistantData("EliminationVoucher","SampleBelongFirmCode",sampleFirm);
				}					
			}
		}

		protected override void OnInit(EventArgs e)
		{
			// Set before base.OnInit so the base initialization already sees this function code.
			FunctionCode = "EliminationVoucherWorkPara";
			InitializeComponent();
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
	}
}
