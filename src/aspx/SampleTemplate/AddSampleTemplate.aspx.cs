/*
 * Adds a new sample template or renames an existing one on the same form. On the first request
 * Page_Load chooses the mode from the query string: with no TemplateName the add title shows,
 * otherwise the modify title shows and the name is prefilled. TemplateID and Stamp are stored with
 * SetAssistantData. BtnSave_Click later tells the modes apart by whether the add title is visible:
 * it either inserts a new row through SampleTemplateSystem or renames using the stored ID and
 * stamp.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.OtherTools;

using System.Resources;
using SELSARO.HBBB.Web.common;
namespace SELSARO.HBBB.Web.aspx.SampleTemplate
{
	public class AddSampleTemplate : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.Label lblSelectUploadFile;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblAddTitle;
		protected System.Web.UI.WebControls.Label lblModiTitle;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;
        string strCnn = "";
        private void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
                string templateID = HBBBString.ToString(Request.Params["TemplateID"]);
                string templateName = HBBBString.ToString(Request.Params["TemplateName"]);
                string stamp = HBBBString.ToString(Request.Params["Stamp"]);
               
                // A name without an ID throws a CommonException with the localized
                // missing-parameter cause. With neither value the page opens in add mode, and an
                // ID without a name also ends up in add mode.
                if(templateID == "" || templateID.Equals(null))
                {
                    if (templateName != "")
                    {
                        SELSARO.HBBB.SystemFramework.UserException.CommonException exceptionInfo = new SELSARO.HBBB.SystemFramework.UserException.CommonException();
                        exceptionInfo.ErrorCause = rm.GetString("Error.ParaIsNull");
                        throw exceptionInfo;
                    }
                }

                if (templateName == "" || templateName.Equals(null))
                {
                    this.lblModiTitle.Visible = false;
                }
                else
                {
                    this.lblAddTitle.Visible = false;
                    this.txtName.Text = templateName;
                }

                // These are stored even in add mode, holding whatever the query string gave.
                SetAssistantData("SampleTemplate", "TemplateID", templateID);
                SetAssistantData("SampleTemplate", "Stamp", stamp);
            }
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "SampleTemplate";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			this.ID="PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        private void BtnSave_Click(object sender, EventArgs e)
        {
            string firmcode = GetSessionStringValue(SESSION_FIRMCODE);
            

            SampleTemplateSystem sys = new SampleTemplateSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            bool success;
            SampleTemplateData data = new SampleTemplateData();
            // The add title's visibility, set on the first request, decides between add and rename
            // at postback time.
            if (this.lblAddTitle.Visible)
            {
                DataTable dt = data.Tables["SampleTemplate"];
                DataRow dr=dt.NewRow();

                // The new row is built with ID 0, the session firm, the typed name, empty cell
                // content, type T, the current time and an empty stamp. Convert.FromBase64String
                // of an empty string gives an empty byte array.
                dr["SampleTemplateID"]=0;
                dr["FirmCode"] = firmcode;
                dr["TName"]=this.txtName.Text;
                dr["CellContent"]=Convert.FromBase64String("");
                dr["Type"]="T";
                dr["CreateTime"]=HBBBDate.Now();
                dr["TemplateStamp"]="";

                dt.Rows.Add(dr);

                // Only success shows a message. A false result leaves the label unchanged.
                success = sys.InsertSampleTemplate(data);
                if (success)
                {
                    this.lblMessage.Text = rm.GetString("Info.SaveSuccess");
                }
            }
            else
            {
                string templateName=this.txtName.Text;
                string sTemplateID=GetAssistantData("SampleTemplate","TemplateID");
                int templateID=HBBBString.ToInt(sTemplateID);
                string stamp = GetAssistantData("SampleTemplate", "Stamp");

                // The stamp is passed by ref. On success the returned stamp replaces the stored
                // one, so a second save from the same page sends the latest value.
                success = sys.UpdateSampleTemplateName(firmcode,templateID, templateName, ref stamp);
                if (success)
                {
                    SetAssistantData("SampleTemplate","Stamp",stamp);
                    this.lblMessage.Text = rm.GetString("Info.SaveSuccess");
                }
            }

        }
	}
}
