/*
 * On the first request, fills a list box with the names of all sample templates belonging to the
 * session's firm. It also stores the FileName request parameter and the firm code as assistant
 * data under "SampleTemplate". Postbacks do nothing in this code.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using System.Resources;
using SELSARO.HBBB.Web.common;




namespace SELSARO.HBBB.Web.aspx.SampleTemplate
{
	/// <summary>
	/// SaveAsTemplate 的摘要说明。
	/// </summary>
	public class SaveAsTemplate : PageBase
	{
		//资源
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		

		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.ListBox lstAllTemplate;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblSelectUploadFile;

		private string strCnn="";
		private SELSARO.HBBB.Common.Data.SampleTemplateData sampleTemplateData;

		private void Page_Load(object sender, System.EventArgs e)
		{
            
			if(!IsPostBack)
			{
				
				//获取所有的样本表
				strCnn=GetSessionStringValue(SESSION_ACCCONNSTR);
				string sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				string filename=HBBBString.ToString(Request.Params["FileName"]);
				SampleTemplateSystem SampleTemplateSys = new SampleTemplateSystem(strCnn);
				sampleTemplateData =SampleTemplateSys.GetAllSampleTemplateByFirmCode(sFirmCode);
				// Only the first table of the returned data is read, adding one list item per
				// row's TName value, in row order.
				int iRow=sampleTemplateData.Tables[0].Rows.Count;
				string strName="";
				for(int i=0;i<iRow;i++)
				{
					strName=HBBBString.ToString(sampleTemplateData.Tables[0].Rows[i]["TName"]);
					lstAllTemplate.Items.Add(strName);
				}
				// Both values are kept under the "SampleTemplate" key, one as "FileName" and one
				// as "FirmCode".
				SetAssistantData("SampleTemplate", "FileName",filename);
				SetAssistantData("SampleTemplate", "FirmCode",sFirmCode);
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "SampleTemplate";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{   
			ID = "PageBase"; 
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
