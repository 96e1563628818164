/*
 * Shows the reporting firms named in the comma-separated FirmList query value and lets the user
 * pick one of them. The firms come from the list that ReportStateSystem returns for the SampleID
 * and Period query values. On first load the list is filtered to the requested codes, any
 * requested code not found is reported in MessageLabel, and the filtered view is bound to
 * FirmTableNoNavi. OnInit calls InitializeTable on every request, so the columns and the
 * ItemCommand handler exist before any postback event fires. A Choose click ends in a script that
 * returns "code/name" to the opener and closes the window.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Text.RegularExpressions;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.modules.component;

namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    /// <summary>
    /// 选择合并范围的界面: 从报表单位列表数据中选择合并单位填到文本框中
    /// </summary>
public class ChooseFirm : SELSARO.HBBB.Web.common.PageBase
{
	protected System.Web.UI.WebControls.Panel Panel1;
	protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi FirmTableNoNavi;
	protected System.Web.UI.HtmlControls.HtmlInputHidden txtFirmID;
	protected System.Web.UI.HtmlControls.HtmlInputHidden txtFirmName;
    protected System.Web.UI.WebControls.Label MessageLabel;
    protected System.Web.UI.WebControls.Label lblFirmList;
	private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr; 
	

	private void Page_Load(object sender, System.EventArgs e)
	{

        if (!IsPostBack)
        {
			string firmListID = HBBBString.ToString(Request["FirmList"]);
			string sampleID = HBBBString.ToString(Request["SampleID"]);
            string period = HBBBString.ToString(Request["Period"]);//特殊版

            string meesage = "";
			//从前一个页面参数获取当前登录单位账套连接字符串
			ReportStateSystem rss = new ReportStateSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			ReportFirmListData firmList =new ReportFirmListData();  
			firmList = rss.GetReportFirmList(sampleID, period);
			DataTable dtFirmList = firmList.Tables["ReportFirmList"];

			//选出符合条件的DataTable
			DataView dv = new DataView(dtFirmList);

            Regex regex = new Regex(",");
            string firmStr = regex.Replace(firmListID.Replace("'", "''"), "','");

            firmStr = "'" + firmStr + "'";
            dv.RowFilter = "ReportFirmCode in (" + firmStr + ")";

            // DataView.Find searches on the Sort key, so the view must be sorted by ReportFirmCode
            // before the Find calls below.
            dv.Sort = "ReportFirmCode";

            string[] ss = firmListID.Split(',');
            foreach (string s in ss)
            {
                // Entries that HBBBString.IsNull rejects are skipped, so they never show up in the
                // missing-firm message.
                if (!HBBBString.IsNull(s))
                {
                    // Find returns a negative index when no row of the filtered view has this
                    // code. For example, FirmList "A01,C03" with only A01 in the list builds the
                    // message "C03,".
                    int i = dv.Find(s);//如果这个参数里面有的单位没有在dv里面找到的话
                    if (i < 0)
                    {
                        meesage += HttpUtility.HtmlEncode(s) + ",";
                    }
                }
            }
            if (meesage.Length > 0)
            {
                // The trailing comma left by the loop is dropped before the text saying the firms
                // were cancelled or deleted from reporting is appended.
                meesage = meesage.Remove(meesage.Length - 1, 1);
                meesage += "已经取消上报或者删除上报了";
                MessageLabel.Text = meesage;
            }
			FirmTableNoNavi.DataSource = dv;
            FirmTableNoNavi.DataBind();
		}
	}

	private void InitializeTable()
	{
		FirmTableNoNavi.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler(ItemCommand);
		TemplateColumn tp;
		

		tp = FirmTableNoNavi.AddImageButtonColumn("../../../Image/hbbb/Table/share.gif",resMgr.GetString("Sort.Choose"),"Choose");
			
		//增加单位编码
		tp = FirmTableNoNavi.AddDataColumn(resMgr.GetString("Content.FirmCode"));
		((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "ReportFirmCode";

        //增加单位名称
        tp = FirmTableNoNavi.AddDataColumn(resMgr.GetString("Content.FirmName"));
		((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "ReportFirmName";

			
		FirmTableNoNavi.IdentityColumnCaption = "ReportFirmCode";

	}

	
	/// <summary>
	/// 写客户端脚本返回选中的值
	/// </summary>
	private void ItemCommand (object source, 
		System.Web.UI.WebControls.DataGridCommandEventArgs e)
	{
		if(e.CommandName == "Choose")	//选择
		{
			Control ReportFirmCode = (Control)e.Item.FindControl("ReportFirmCode");
			Control ReportFirmName = (Control)e.Item.FindControl("ReportFirmName");
			string reportFirmCode = ((System.Web.UI.WebControls.Label)ReportFirmCode).Text;
			string reportFirmName = ((System.Web.UI.WebControls.Label)ReportFirmName).Text;
			// Code and name are JavaScript-string-encoded so a quote inside them cannot end the
			// script literal; the return value joins them with a slash, as in A01/name.
			Response.Write("<script language='javascript'>var MyReturnValue= '" + HttpUtility.JavaScriptStringEncode(reportFirmCode) +"'+ '/'+'"+ HttpUtility.JavaScriptStringEncode(reportFirmName) +"';window.returnValue = MyReturnValue;window.close();</script>");

		}
	}

        #region Web 窗体设计器生成的代码

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "ConsolidateSortList";
			InitializeComponent();

			//初始化列数据
			this.InitializeTable();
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
		#endregion
    }
}
