/*
 * Runs consolidation for the session's user and firm, either at once or as a submitted task.
 * Page_Load runs on every request, postbacks included. It first warns when the user's work
 * parameters have changed. It then loads the user's ConsolidateArguments, stamps them with session
 * values and the chosen calculation type, and passes them to ConsParas. The two button handlers
 * run after Load in the same request and use the arg field it filled. When no work parameters
 * exist, the page redirects to the work-parameter setup page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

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
	/// 合并计算
	/// </summary>
	public class Consolidation : PageBase
	{
		/// <summary>
		/// Single message label for every outcome. Each writer applies the info or error style
		/// before setting Text, and a later write in the same request replaces an earlier one.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblMessage;	// 消息内容标签

		/// <summary>
		/// 资源管理对象
		/// </summary>

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
	
		/// <summary>
		///合并计算参数
		/// </summary>
	
		protected ConsolidateParas ConsParas;

		/// <summary>
		/// 合并系统对象
		/// </summary>
		private ConsolidateSystem cnsSystem;

		/// <summary>
		///合并计算参数结构
		/// </summary>
		private ConsolidateArguments arg = new ConsolidateArguments();

		/// <summary>
		/// 消息样式
		/// </summary>
		private	Style	lblMsgStyleInfo;
		/// <summary>
		/// 错误消息样式
		/// </summary>
		private	Style	lblMsgStyleError;

		protected System.Web.UI.WebControls.Label lblMsgReceiver;
		protected System.Web.UI.WebControls.Label lblMobil;
		protected System.Web.UI.WebControls.TextBox txtMobil;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Button btnConsolidate;
		protected System.Web.UI.WebControls.Button btnSubmmit;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.RadioButtonList RadCalcType;


		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查工作底稿是否发生变化
			InstanceEnum.WorkParaStatus workParaStatusEnum= new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).IsChangeWorkPara(GetSessionStringValue(PageBase.SESSION_FIRMCODE),GetSessionStringValue(PageBase.SESSION_USERCODE));
			// These status checks only set a warning, and the page still goes on to load arguments
			// below. Any other status leaves the label untouched.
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
				this.arg=cnsSystem.GetConsolidateArguments(this.GetSessionStringValue(PageBase.SESSION_USERCODE));
				//记录合并计算参数
				this.arg.ConnString=this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				// Session values overwrite the user and firm fields returned by
				// GetConsolidateArguments, so the run uses the logged-in user and current firm.
				this.arg.UserCode=this.GetSessionStringValue(PageBase.SESSION_USERCODE);
				this.arg.UserName=this.GetSessionStringValue(PageBase.SESSION_USERNAME);
				
				this.arg.DealFirmCode=this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				this.arg.DealFirmName=this.GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				
				// Only the value "0" gives false; any other selected value sets IsSelect to true.
				this.arg.IsSelect=RadCalcType.SelectedValue=="0"?false:true;
				this.ConsParas.CnsldArguments=arg;
			}
			
			catch(NoWorkParamsException)
			{
				// Passing false skips Response.End, so the rest of the page lifecycle still runs
				// after the redirect is queued.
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
			FunctionCode = "Consolidation";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);

			// The styles are built here because OnInit runs before Load, so Page_Load and the
			// click handlers can apply them.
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
			this.btnConsolidate.Click += new System.EventHandler(this.btnConsolidate_Click);
			this.btnSubmmit.Click+=new EventHandler(btnSubmmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			
		}
		#endregion
		
		/// <summary>
		/// Runs consolidation in this request with the arg that Page_Load built earlier. If
		/// GetConsolidateArguments threw there, arg is still the empty ConsolidateArguments from
		/// the field initializer.
		/// </summary>
		private void btnConsolidate_Click(object sender, System.EventArgs e)
		{
			cnsSystem=new ConsolidateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			
			try
			{
				//获取合并参数
				cnsSystem=new ConsolidateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				this.arg.ConnString=this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				//调用合并程序
				try
				{
					// The boolean result of CallBizObject chooses between the success and failure
					// messages.
					if(this.cnsSystem.CallBizObject(this.arg))
					{
                        this.lblMessage.ApplyStyle(lblMsgStyleInfo);
						this.lblMessage.Text=resMgr.GetString("Info.ConsolidateSuccess");
					}
					else
					{
                        this.lblMessage.ApplyStyle(lblMsgStyleError);
						this.lblMessage.Text=resMgr.GetString("Error.ConsolidateFailure");
					}
				}
				catch(Exception ex)
				{
				  throw ex;
				}
			}
			catch(Exception ex)
			{
				// Exceptions are not written to the label here. An ArgumentException becomes
				// CommonException 7000, and any other exception leaves the handler with its type
				// unchanged.
				if(ex is ArgumentException)
					//合并计算公式不为空
					throw new CommonException(7000);
				else
					throw ex;
			}	
		}
	
		private void btnCancel_Click(object sender, System.EventArgs e)
		{

		
		}

		private void btnSubmmit_Click(object sender, EventArgs e)
		{

			cnsSystem=new ConsolidateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			try
			{
				// Submits consolidation as a task instead of running it. The sample's
				// consolidation sheet data is checked first: an empty array stops with a fixed
				// error message and nothing is submitted.
				if(cnsSystem.GetConsolidationSampleSheetArrayData(arg.SampleID).Length==0)
				{
					this.lblMessage.ApplyStyle(lblMsgStyleError);
					this.lblMessage.Text="此样表不包含合并属性！";
				}
				else
				{
					// The task names the business-rules assembly, the ConsolidateHelper type and
					// its ExecuteConsolidation method, with arg as the only argument. A new GUID
					// identifies the task, and the mobile and e-mail text boxes are passed as
					// entered.
					if(cnsSystem.SubmitTask(this.GetSessionStringValue(PageBase.SESSION_SYSCONNSTR),
					Guid.NewGuid().ToString(),resMgr.GetString("Content.Consolidate"),
					this.GetSessionStringValue(PageBase.SESSION_USERCODE),
					this.GetSessionStringValue(PageBase.SESSION_FIRMNAME),
					DateTime.Now,resMgr.GetString("Content.ConsolidateCalc"),
					this.txtMobil.Text,this.txtEmail.Text,"SELSARO.HBBB.BusinessRules",
					"SELSARO.HBBB.BusinessRules.ConsolidateHelper", 
					"ExecuteConsolidation", new object[] { this.arg },this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)))
				
						{
							// A false result from SubmitTask sets no message, leaving whatever
							// Page_Load wrote.
							this.lblMessage.ApplyStyle(lblMsgStyleInfo);
							this.lblMessage.Text=resMgr.GetString("Info.SubmitTaskSuccess");
						}
				}
			}
			
			catch (Exception ex)
			{
				// Any exception, including one from the sheet-data check, is shown as its message.
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text =ex.Message;
			}


		}
	}
} 
