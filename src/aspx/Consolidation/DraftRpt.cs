/*
 * Renders a consolidation draft report by loading the user's draft XML on the first request and
 * handing it to the browser through hidden fields. Init stamps the arguments with session values,
 * shows the firm name and period, and chooses the draft type from the Type query value. It stores
 * the XML either raw or compressed and Base64-encoded, and compressedLength tells the two apart.
 * The firm list goes into FirmNameList as one comma-joined string. Any failure shows its message
 * and registers a startup call to the client function hiddensending.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Resources;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common;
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
	/// 合并报表
	/// </summary>
	public class DraftRpt : PageBase
	{
		/// <summary>
		/// 打印按钮
		/// </summary>
		protected System.Web.UI.WebControls.Button btnPrint;

		/// <summary>
		/// 留言面板
		/// </summary>
		protected System.Web.UI.WebControls.Label lblMessage;

		/// <summary>
		/// 消息样式
		/// </summary>
		private	Style	lblMsgStyleError;

		protected System.Web.UI.HtmlControls.HtmlInputHidden xmlDraft;

		protected System.Web.UI.HtmlControls.HtmlInputHidden draftType;

		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden2;

		protected System.Web.UI.HtmlControls.HtmlInputHidden compressedLength;

		protected System.Web.UI.WebControls.Label lblDealFirm;

		protected System.Web.UI.WebControls.Label lblFisPeriod;

		protected System.Web.UI.HtmlControls.HtmlInputHidden FirmNameList;

		protected System.Web.UI.WebControls.Button btnNext;

		protected System.Web.UI.HtmlControls.HtmlInputButton Button1;

		/// <summary>
		/// Set to "ok" by Init on the first request.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden pageCount;
		private	Style	lblMsgStyleInfo;	


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!this.Page.IsPostBack)
			{
				// Only the first request loads data; on postbacks the hidden fields hold the
				// values posted back.
				Init();
			}
		}

		protected override void OnInit(EventArgs e)
		{
			// Uses the same FunctionCode as the DraftQuery page.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Returns to DraftQuery.aspx. Passing false keeps the response from being ended, so no
		/// thread abort reaches the catch.
		/// </summary>
		private void btnReturn_Click(object sender, System.EventArgs e)
		{		
			try
			{
				// 跳转到设置界面
				Response.Redirect("DraftQuery.aspx", false);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}		
		}

		

		/// <summary>
		/// Joins names with commas and no trailing comma: {"A","B","C"} gives "A,B,C", and a single
		/// name comes back alone. An empty array fails on index -1 and a null one fails on Length,
		/// and Init's general catch reports either.
		/// </summary>
		private StringBuilder GetFirmListString( string[] firmList)
		{
			StringBuilder emuerateFirmList=new StringBuilder();
			for(int i=0;i<firmList.Length-1;i++)
			{
				emuerateFirmList.Append(firmList[i]+",");
			}
			return emuerateFirmList.Append((string)firmList[firmList.Length-1]);
		}


		private void Init()
		{
			//记录此页面是否已被显示过
			((HtmlInputControl)pageCount).Value="ok";
			try
			{
                string userCode = this.GetSessionStringValue(PageBase.SESSION_USERCODE);
				ConsolidateSystem cnsSystem=new ConsolidateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				
				//获取合并参数
				ConsolidateArguments arg=cnsSystem.GetConsolidateArguments(userCode);
				arg.UserCode=this.GetSessionStringValue(PageBase.SESSION_USERCODE);
				arg.UserName=this.GetSessionStringValue(PageBase.SESSION_USERNAME);		
				arg.DealFirmCode=this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				arg.DealFirmName=this.GetSessionStringValue(PageBase.SESSION_FIRMNAME);

				//向clxml插入企业名称和会计期间
				SetAssistantData("DraftCell","DealFirm",arg.DealFirmName);
				SetAssistantData("DraftCell","FisPeriod",arg.ReportPeriod);
				
				//获取草表类型
				string type=Request["Type"];
				
				// Only "Simple" selects Consolidated; "Complete", a missing Type or any other
				// value leaves SingleCompany.
				DraftTypeEnum draftType=DraftTypeEnum.SingleCompany;
				if(type=="Complete")
					draftType=DraftTypeEnum.SingleCompany;
				else if(type=="Simple")
					draftType=DraftTypeEnum.Consolidated;

				//显示企业名称和会计期间
				this.lblDealFirm.Text="单位  "+arg.DealFirmName; 
				this.lblFisPeriod.Text="日期  "+arg.ReportPeriod;

				//获取合并草表缓存XML
				string xmlData=((ConsolidateSystem)cnsSystem).GetDraftXmlData(userCode,draftType,arg.DealFirmName).ToString();
                // An empty draft returns here, before FirmNameList, compressedLength, xmlDraft and
                // draftType are set, so this code leaves those fields unset.
                if (xmlData.Equals(""))
					return;

				Control control=this.Page.FindControl("xmlDraft");
				int compressedSize=int.MinValue;
				control=this.Page.FindControl("FirmNameList");
				((HtmlInputHidden)control).Value=GetFirmListString(arg.FirmNameList).ToString();
				// Drafts longer than HBBBConfiguration.CompressThreshold characters are
				// compressed. CompressString writes the compressed length back through
				// compressedSize, and the returned bytes are sent as Base64.
				if(xmlData.Length>HBBBConfiguration.CompressThreshold)
				{
					BinTransSvr.clsBinTransSvrClass compress=new BinTransSvr.clsBinTransSvrClass();
					byte[] b=(byte[])compress.CompressString(xmlData,ref compressedSize);

					control=this.Page.FindControl("compressedLength");
					((HtmlInputHidden)control).Value=compressedSize.ToString();

					control=this.Page.FindControl("xmlDraft");
					((HtmlInputHidden)control).Value=Convert.ToBase64String(b);

				}
				else
				{
					// The uncompressed branch stores " -1" rather than a length, and puts xmlData
					// in as plain text.
					control=this.Page.FindControl("compressedLength");
					((HtmlInputHidden)control).Value=" -1";

					control=this.Page.FindControl("xmlDraft");
					((HtmlInputHidden)control).Value=xmlData;
				}			

				// draftType receives the raw query value, not the chosen enum.
				control=this.Page.FindControl("draftType");
				((HtmlInputHidden)control).Value=type;
			}
			catch(ConsolidateAttribNotDefined ex)
			{
				// Every failure path shows the message and registers hiddensending under the same
				// key, draftScriptKey1.
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
				this.Page.RegisterStartupScript("draftScriptKey1","<script language='javascript'>hiddensending()</script>");
			}
			catch(NoWorkParamsException)
			{
				// The page redirects to work-parameter setup. The error path here runs only if
				// queuing the redirect throws.
				try
				{
						
					// 跳转到合并范围设置界面
					Response.Redirect("../ConsolidateSort/WorkParaMain.aspx", false);
				}
				catch(Exception ex)
				{
					this.lblMessage.ApplyStyle(lblMsgStyleError);
					this.lblMessage.Text=ex.Message;
					this.Page.RegisterStartupScript("draftScriptKey1","<script language='javascript'>hiddensending()</script>");
				}
			}
			catch(NotDoneConsolidation ex)
			{
				this.lblMessage.ApplyStyle(lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
				this.Page.RegisterStartupScript("draftScriptKey1","<script language='javascript'>hiddensending()</script>");
			}
			catch (Exception ex)
			{
				this.lblMessage.ApplyStyle(lblMsgStyleError);
				this.lblMessage.Text =ex.Message;
				this.Page.RegisterStartupScript("draftScriptKey1","<script language='javascript'>hiddensending()</script>");
			}
		}
	}
}
