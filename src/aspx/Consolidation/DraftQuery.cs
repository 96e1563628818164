/*
 * Lets the user pick a draft report style and opens the DraftRpt page for it in a new browser
 * window. Page_Load runs on every request: it warns when the work parameters have changed and
 * loads the user's ConsolidateArguments into arg and ConsolidateParas. It redirects to
 * work-parameter setup when none exist. PreRender then uses arg's user code and the dropdown value
 * to build the report URL and wires it to the Accept button's client-side click.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Runtime.InteropServices;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.ExceptionProcess;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Exceptions;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;


namespace SELSARO.HBBB.Web.aspx.Consolidation
{
	/// <summary>
	/// 合并草表
	/// </summary>
	public class DraftQuery : PageBase
	{		

		protected System.Web.UI.WebControls.DropDownList drpRptStyle;
		protected System.Web.UI.WebControls.Label lblRptStyle;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblMessage;	

		/// <summary>
		/// 启动参数
		/// </summary>
		protected ConsolidateParas ConsolidateParas;

		/// <summary>
		/// 資源管理對象
		/// </summary>
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		/// <summary>
		/// 合并系统对象
		/// </summary>
		ConsolidateSystem cnsSystem;

		/// <summary>
		/// 消息样式
		/// </summary>
		private	Style	lblMsgStyleInfo;
		/// <summary>
		/// 错误消息样式
		/// </summary>
		private	Style	lblMsgStyleError;

		protected System.Web.UI.WebControls.Button btnAccept;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;

		/// <summary>
		/// 合并计算参数
		/// </summary>
		private ConsolidateArguments arg;

		[DllImport("User32",EntryPoint="GetSystemMetrics")]
		private static extern int GetSystemMetrics(int index);
	

		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查工作底稿是否发生变化
			InstanceEnum.WorkParaStatus workParaStatusEnum= new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).IsChangeWorkPara(GetSessionStringValue(PageBase.SESSION_FIRMCODE),GetSessionStringValue(PageBase.SESSION_USERCODE));
			if(workParaStatusEnum==InstanceEnum.WorkParaStatus.ChangeStrucutre)
			{
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text=resMgr.GetString("Info.UserEliminationWorkParaIsModified");
			}
			else
			{
				if(workParaStatusEnum==InstanceEnum.WorkParaStatus.ChangeData)
				{
					this.lblMessage.ApplyStyle(lblMsgStyleError);
					this.lblMessage.Text=resMgr.GetString("Info.UserEliminationWorkDataIsModified");
				}
				else
				{
					if(workParaStatusEnum==InstanceEnum.WorkParaStatus.ChangeDevolve)
					{
						this.lblMessage.ApplyStyle(lblMsgStyleError);
						this.lblMessage.Text=resMgr.GetString("Info.DevolveModified");
					}
					
				}
			}




			cnsSystem=new ConsolidateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			try
			{


				//获取合并参数
				arg=cnsSystem.GetConsolidateArguments(this.GetSessionStringValue(PageBase.SESSION_USERCODE));
				//记录合并计算参数
				arg.UserCode=this.GetSessionStringValue(PageBase.SESSION_USERCODE);
				// Unlike the consolidation page, only the user and firm fields are stamped here.
				// The connection string and calculation type are not set.
				arg.UserName=this.GetSessionStringValue(PageBase.SESSION_USERNAME);
				
				arg.DealFirmCode=this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				arg.DealFirmName=this.GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				
				this.ConsolidateParas.CnsldArguments=arg;
			}
			catch(NoWorkParamsException)
			{
				// Redirecting with false leaves the response open. Because arg was never assigned,
				// it stays null and PreRender skips wiring the button.
				try
				{
						
					// 跳转到合并范围设置界面
					Response.Redirect("../ConsolidateSort/WorkParaMain.aspx", false);
				}
				catch(Exception ex)
				{
					this.lblMessage.ApplyStyle(lblMsgStyleError);
					this.lblMessage.Text=ex.Message;
				}

			}
			catch (Exception ex)
			{
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text =ex.Message;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			FunctionCode = "DraftQuery";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);

			this.lblMsgStyleError = new Style();
			this.lblMsgStyleError.CssClass = "LabelMessageError";
			
			this.lblMsgStyleInfo = new Style();
			this.lblMsgStyleInfo.CssClass = "LabelMessageInfo";

		}
		
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender +=new EventHandler(DraftQuery_PreRender);
		}
		#endregion

		private void btnAccept_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Runs after Load and any click handler, so the URL reflects the dropdown value posted in
		/// this request.
		/// </summary>
		private void DraftQuery_PreRender(object sender, EventArgs e)
		{
			// arg is null when GetConsolidateArguments threw in Page_Load, and the button then
			// gets no client script.
			if(arg == null)
				return;
			string url="UserCode="+arg.UserCode;
            // A value other than the two known ones adds no Type, and DraftRpt then treats the
            // missing Type as a single-company draft. For example, user U01 with Complete gives
            // UserCode=U01&Type=Complete.
            if (this.drpRptStyle.SelectedItem.Value == "Complete")
				url+="&Type=Complete";
			else if(this.drpRptStyle.SelectedItem.Value == "Simple")
				url+="&Type=Simple";

			GetSystemMetrics(0);
			GetSystemMetrics(1);
			
            // The Accept button's OnClick attribute runs this script in the browser, opening
            // DraftRpt.aspx with the built query in a new resizable window.
            string js = "javascript:window.open('DraftRpt.aspx?" + url + "','_blank','menubar = false,resizable = yes ,toolbar = false');";
			this.btnAccept.Attributes.Add("OnClick",js);
		}
	}
}
