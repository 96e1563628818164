/*
 * Lists the audit formulas defined for one report template and lets the user switch templates or
 * delete a formula. On every request, OnInit builds the grid columns and wires the row command
 * handler. On the first load, InitDDL fills the template dropdown with the templates the current
 * firm can use, picks a template ID and shows its period type, and InitFormCtr binds the formulas
 * for that ID. Changing the dropdown writes the choice to the session key AuditList_SampleID and
 * rebinds the grid and the type label; a successful delete rebinds the grid for the template still
 * selected.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Data;
namespace SELSARO.HBBB.Web.aspx.Audit
{
	/// <summary>
	/// AuditFormulaList 的摘要说明。
	/// </summary>
	public class AuditFormulaList : PageBase
	{
		/// <summary>
		/// Grid of formulas for the selected template; InitializeTable adds its columns and
		/// ItemCommand handles its row buttons.
		/// </summary>
		protected TableCtlNoNavi UC_AuditFormulaList;
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr; 
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.DropDownList DDLSample;
		protected System.Web.UI.WebControls.Label lblSampleType;
		protected System.Web.UI.WebControls.Label txtSampleType;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
			FunctionCode = "AuditList";
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				// The sample ID kept in session reselects the same template on a reload or return to
				// this page while the firm can still use it; otherwise the template comes from the
				// freshly bound dropdown.
				string  strSampleID = InitDDL();
				InitFormCtr(strSampleID);
			}
		}

		protected override void OnInit(EventArgs e)
		{
			FunctionCode = "AuditList";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Runs before base.OnInit on every request, so the grid already has its columns and
			// command handler when postback events such as the delete button are raised.
			InitializeTable();
			//
			base.OnInit(e);
		}
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary> 
		private void InitializeComponent()
		{    
			this.DDLSample.SelectedIndexChanged += new System.EventHandler(this.DDLSample_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}

        #endregion

        #region 用户自定义函数
        /// <summary>
        /// Stores the template ID as assistant data under AuditList, then binds the grid to the
        /// HB_AuditFormula table loaded for that ID; called on first load, after a delete and after
        /// a dropdown change.
        /// </summary>
        private void InitFormCtr(string sampleID)
		{
			SetAssistantData("AuditList", "SampleID", sampleID);
			AuditFormulaData data = new AuditFormulaData();
			AuditFormulaDefineSystem sampleSys = new AuditFormulaDefineSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			data = sampleSys.GetAuditFormulaDataBySampleID(sampleID);
			this.UC_AuditFormulaList.DataSource = data;
			this.UC_AuditFormulaList.DataMember = data.Tables["HB_AuditFormula"].TableName;
			this.UC_AuditFormulaList.DataBind();
		}
		/// <summary>
		/// 初始化下拉列表
		/// </summary>
		/// <returns>返回样表ID，如果为""表示数据库没有指定可用样表</returns>
		private string InitDDL()
		{
			string strCurrFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			SampleAttribSystem sampleSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleAttribData data = new SampleAttribData();
			data = sampleSys.GetCanUsedSampleByFirmID(strCurrFirmCode);
			this.DDLSample.DataSource =  data;
			this.DDLSample.DataTextField = "SName";
			this.DDLSample.DataValueField = "SampleAttribID";
			this.DDLSample.DataBind();
			string strSampleID=null;
			//页面刷新等转到当前页面来的时，先要判断下拉列表选择的记录
			// The stored template is selected by its ID while it is still usable.
			ListItem savedItem = this.DDLSample.Items.FindByValue(Convert.ToString(Session["AuditList_SampleID"]));
			if(savedItem!=null)
			{
				strSampleID = savedItem.Value;
				savedItem.Selected = true;
			}
			else if(DDLSample.SelectedValue == null)
			{
				strSampleID = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SampleAttribID"]);
			}
			else
			{
				strSampleID = DDLSample.SelectedValue;
			}
			// With no usable templates the list stays empty, its selected value is an empty
			// string, and CommonException 1302 is raised before any type lookup.
			if(strSampleID.Equals(""))
			{
				throw new CommonException(1302L);
			}
			// Sets the type label for the first load only; the dropdown handler sets it again
			// itself.
			InitSampleType(strSampleID);
			return  strSampleID;
			
		}

		#region 表格初始化
		private void InitializeTable()
		{
			UC_AuditFormulaList.OnItemCommandHandler+= new TableCtlNoNavi.ItemCommandHandler(ItemCommand);

			TemplateColumn tpSampleID = UC_AuditFormulaList.AddDataColumn("");
			((DataColumnTemplate)(tpSampleID.ItemTemplate)).BindColumnCaption = "SampleID";
			tpSampleID.Visible = false;

			// Hidden column bound to Stamp; ItemCommand reads a control named Stamp from the
			// clicked row and sends it with the formula ID to the delete call.
			TemplateColumn tpStamp = UC_AuditFormulaList.AddDataColumn("");
			((DataColumnTemplate)(tpStamp.ItemTemplate)).BindColumnCaption = "Stamp";
			tpStamp.Visible = false;


			// The delete button carries a prompt text and the command name Cancel, which is the
			// only command ItemCommand acts on.
			TemplateColumn tpDelColumn = UC_AuditFormulaList.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif","删除此条公式","您确认删除此条审核公式么？","Cancel");
			// The edit button's script opens DefineAuditFormula.aspx with Type=U for the row's
			// template and formula in a screen-sized window and returns false.
			TemplateColumn tpEditColumn = UC_AuditFormulaList.AddImageButtonColumn("../../../image/hbbb/Table/Modify.gif","更改","UpdateAudit");
			((ImageButtonColumnTemplate)(tpEditColumn.ItemTemplate)).EventName = "OnClick";
			((ImageButtonColumnTemplate)(tpEditColumn.ItemTemplate)).ScriptBlock = "javascript:window.open('DefineAuditFormula.aspx?Type=U&SampleID=%SampleID%&FormulaID=%FormulaID%','_blank','location=no,menubar=no,toolbar=no,resizable=yes,width='+screen.width+',height='+screen.height +',top=0,left=0');return false;";			
				
			TemplateColumn tpFormulaIDColumn = UC_AuditFormulaList.AddDataColumn("公式编码");
			((DataColumnTemplate)(tpFormulaIDColumn.ItemTemplate)).BindColumnCaption = "FormulaID";
				
			TemplateColumn tpFormulaNameColumn = UC_AuditFormulaList.AddDataColumn("审核公式名称");
			((DataColumnTemplate)(tpFormulaNameColumn.ItemTemplate)).BindColumnCaption= "FormulaName";
									 
			// Laid out as code then caption: MsgLayer 0 is shown as a warning and 1 as an error.
			string[]strLayer = {"0","警告","1","错误"};
			TemplateColumn tpMSGLayer= UC_AuditFormulaList.AddDataColumn("处理级别",strLayer);
			((DataColumnTemplate)(tpMSGLayer.ItemTemplate)).BindColumnCaption= "MsgLayer";
			UC_AuditFormulaList.IdentityColumnCaption = "SampleID";
		}
		#endregion
		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{

			if (e.CommandName == "Cancel")
			{
                //获取datalist当前项的各字段的值//
                Control ctl = e.Item.FindControl("FormulaID");
				string strFormulaID = Convert.ToString(((Label)ctl).Text);
				ctl = e.Item.FindControl("Stamp");
				string strStamp = Convert.ToString(((Label)ctl).Text);

				
				bool isOK = false;		
				AuditFormulaDefineSystem auditFormulaSys = new AuditFormulaDefineSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				// A false result is reported to the user as data changed by someone else, and the
				// grid is left as it was.
				isOK = auditFormulaSys.DeleteAuditFormulaData(strFormulaID,strStamp);
				if(isOK)
				{
					this.SetPageTip("删除成功！");
					// The grid is rebound here because Page_Load does not rebind on postbacks.
					InitFormCtr(DDLSample.SelectedValue);				
				}
				else
				{
					this.MessageLabel.Text = "由于数据被其他用户更改，建议刷新页面并查看新的公式内容后再进行删除操作！";
				}	
			}
		}
		/// <summary>
		/// sample列表的索引发生变化，刷新表格
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DDLSample_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Saved for InitDDL and for the audit run and result pages, which read the same session key.
			Session.Add("AuditList_SampleID",this.DDLSample.SelectedValue);
			//初始化表格控件
			InitFormCtr(DDLSample.SelectedValue);
			//初始化样表类型显示
			InitSampleType(DDLSample.SelectedValue);
		}
		/// <summary>
		/// 初始化样表类型,日报..
		/// </summary>
		/// <param name="sampleID">样表编码</param>
		private void InitSampleType(string sampleID)
		{
			// A non-numeric ID makes Convert.ToInt32 throw, and a template with no SampleAttrib
			// row makes Rows[0] throw.
			SampleAttribSystem sampleSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleAttribData data = new SampleAttribData();
			data = sampleSys.GetSampleAttribByID(Convert.ToInt32(sampleID));
		
			string sType = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]);
			// D is shown as daily, Y as yearly, H as half-yearly and M as monthly; any other code
			// falls through to quarterly.
			if(sType=="D")
			{
				this.txtSampleType.Text = "日报";	
			}
			else if(sType=="Y")
			{
				this.txtSampleType.Text = "年报";	
			}
			else if(sType=="H")
			{
				this.txtSampleType.Text = "半年报";	
			}
			else if(sType=="M")
			{
				this.txtSampleType.Text = "月报";	
			}
			else
			{
				this.txtSampleType.Text = "季报";	
			}
		}
		#endregion
	}
}
