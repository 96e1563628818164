/*
 * Shows the firm's sample templates in a selection table without paging, and returns the chosen
 * template's ID to the window that opened it. The row whose ID equals the TemplateID request
 * parameter is removed before binding, so that template is not offered. InitializeTable runs in
 * OnInit on every request, so the Choose command reaches ItemCommand on postback.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Resources;
using System.Resources;
using SELSARO.HBBB.Common.Util;


namespace SELSARO.HBBB.Web.aspx.SampleTemplate
{
	/// <summary>
	/// SelectSampleTemplate 的摘要说明。
	/// </summary>
	public class SelectSampleTemplate : PageBase
	{
		//资源
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		
	
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi SampleTemplateTable;
		private string strCnn="";
		private SELSARO.HBBB.Common.Data.SampleTemplateData sampleTemplateData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set on every request, but only the first-request branch here uses it.
			strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
			if(!IsPostBack)
			{
				String templateID = HBBBString.ToString(Request.Params["TemplateID"]);
				SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
				string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				sampleTemplateData=sampleTempSys.GetAllSampleTemplateByFirmCode(sFirmCode);

				// With an empty TemplateID, every template of the firm is listed.
				if(!templateID.Equals("") && !templateID.Equals(null))
				{
					string ssTemplateID="";
					DataTable dt =sampleTemplateData.Tables["SampleTemplate"];
					for(int i=0;i<dt.Rows.Count;i++)
					{
						// IDs are compared as text, and the matching row is taken out of the table
						// before the table is bound.
						ssTemplateID=HBBBString.ToString(dt.Rows[i]["SampleTemplateID"]);
						if(templateID==ssTemplateID)
						{
							dt.Rows.Remove(dt.Rows[i]);
						}
					}
				}

				

				SampleTemplateTable.DataSource =sampleTemplateData;
				SampleTemplateTable.DataMember ="SampleTemplate";
				SampleTemplateTable.DataBind();

			}
		}
	
		private  void InitializeTable()
		{
			SampleTemplateTable.OnItemCommandHandler+=new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);
			
			TemplateColumn tc;
			
			// The Choose button column; its command name is what ItemCommand checks.
			tc=SampleTemplateTable.AddImageButtonColumn("../../../Image/hbbb/Table/share.gif",resMgr.GetString("Sort.Choose"),"Choose");

			// This hidden column keeps each row's ID, so ItemCommand can read it from the
			// "SampleTemplateID" label.
			tc=SampleTemplateTable.AddDataColumn("");
			tc.Visible = false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="SampleTemplateID";
			
			tc=SampleTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderName"));
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="TName";
			tc=SampleTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="CreateTime";

			SampleTemplateTable.IdentityColumnCaption = "SampleTemplateID";
		}



		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			if(e.CommandName.Equals("Choose"))
			{
				Control ctlTemlateID=(Control)e.Item.FindControl("SampleTemplateID");				
				// The ID goes into a script that sets window.returnValue and closes the window,
				// which is how a modal dialog hands a value back to its opener.
				string TemlateID=((Label)ctlTemlateID).Text;

				//向父窗口返回数据
				Response.Write("<script language='javascript'>var MyReturnValue= '" + TemlateID + "';window.returnValue = MyReturnValue;window.close();</script>");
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
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.ID = "PageBase";
		}
		#endregion
	}
}
