/*
 * Builds a compressed export file for an offline client from a chosen sample table, optionally
 * with one reporting firm's data for one period, and redirects the browser to download it. On the
 * first request the page fills the sample list (without type "D" samples) and the firm list, and
 * sets up the period control from the selected sample's type. Changing the sample repeats that
 * setup. Button1_Click writes the sample's stored cell content to a temporary .cll file and
 * converts it to Excel XML. For consolidated samples it adds extra sheets, then wraps everything
 * in one UFReport XML string, compresses it and saves it where the redirect URL points.
 * txtSampleType carries the sample type across postbacks, and GetPeriodStyle reads it.
 */
namespace U8HBBB_860.HBBB.aspx.OffLineClient
{
	using System;
	using System.Web; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	using System.Web.Services.Protocols; 
	using SELSARO.HBBB.Web.common; 
	using SELSARO.HBBB.Common.Data; 
	using System.Data.SqlClient; 
	using System.Xml;
	using BinTransSvr;
	using System.Text;
	using SELSARO.HBBB.SystemFramework.UserException ; 
    using System.Resources ;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Common.Util;

	/// <summary>
	/// ExportFile 的摘要说明。
	/// </summary>
	public class ExportFile : PageBase
	{
        /// <summary>
        /// Every handler either clears this label or writes a validation or failure message into
        /// it.
        /// </summary>
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label lblSampleT;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label lblIsReportData; 
		protected System.Web.UI.WebControls.Label lblSelectFirm;
		protected System.Web.UI.WebControls.Label lblPeriod; 
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.CheckBox includeData;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.DropDownList DDLSample;
		protected System.Web.UI.WebControls.DropDownList DDLDataFirm;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;

        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            FunctionCode = "ExportFile";			
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				// Setup runs only on the first request; on postbacks the bound dropdown items are
				// kept by view state. InitPage ignores its period argument.
				InitPage(null);
			}
		}

        #region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load and the control handlers here, before the Load
		/// and postback events fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
            FunctionCode = "ExportFile";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DDLSample.SelectedIndexChanged += new System.EventHandler(this.DDLSample_SelectedIndexChanged);
			this.includeData.CheckedChanged += new System.EventHandler(this.includeData_CheckedChanged);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
            // An invalid year stops the export before any database or file work.
            if(!periodCtrl.IsRightYear())
            {
                this.MessageLabel.Text = "请输入正确的年份！";
                return;
            }

			string sampleID=this.DDLSample.SelectedValue;
			// The visible item text becomes the SampleName attribute in the exported XML.
			string sampleName=this.DDLSample.SelectedItem.Text;
			string period="";
			string reportFirmID="";

			string reportDataStr="";
			string cellContentStr="";
			string reportRemarkStr="";
			string saveFileName="";

			string additionalRefXml = "";

			StringBuilder sampleAliasStr=new StringBuilder();

			SELSARO.HBBB.BusinessFacade.ReportSystem reportSystem=new SELSARO.HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			//创建BinTransSvr对象
			BinTransSvr.clsBinTransSvr binTransObj = new BinTransSvr.clsBinTransSvr();
			// The decoded cell file is written to this temp folder as "<sampleID>.cll" and read
			// back from there by the converter.
			string savePath = System.IO.Path.GetTempPath() + "\\U8HBBB\\U8hbbbclient\\";

			//get file name
			if(this.includeData.Checked)
			{
				period=this.periodCtrl.ReturnPeriod;
				reportFirmID=this.DDLDataFirm.SelectedValue;
                // With data included, the name is "<date>-<sampleID>-<firm>-<period>.hbc", for
                // example "<date>-12-001-<period>.hbc"; without data it is
                // "<date>-<sampleID>.hbc".
                saveFileName = System.DateTime.Now.ToString("yyyy-MM-dd") + "-" + sampleID
                                   + "-" + reportFirmID + "-" + period + ".hbc";
                reportDataStr = reportSystem.GetReportDataForClient(sampleID,reportFirmID,period).Trim();
                // The ReportData wrapper is added only when data exists, so an empty result leaves
                // nothing after CellData.
                if (! reportDataStr.Equals(""))
                {
                    reportDataStr = "<ReportData>"+reportDataStr+"</ReportData>";
                } 
			}
			else
			{
                saveFileName = System.DateTime.Now.ToString("yyyy-MM-dd") + "-" + sampleID + ".hbc";
			}

			//Get the data of sampleAlias , and save these to the temp memory string value
			SELSARO.HBBB.BusinessFacade.SampleEditSystem sampleEdit=new SELSARO.HBBB.BusinessFacade.SampleEditSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			SELSARO.HBBB.Common.Data.SampleEditData sampleData=new SELSARO.HBBB.Common.Data.SampleEditData();
			// Convert.ToInt32 throws a FormatException if the selected value is not numeric.
			sampleData=sampleEdit.GetSampleEditData(Convert.ToInt32(sampleID));

			// Each alias row becomes one SampleAlias element holding its SName and CellCoor, and
			// these elements are later placed inside CellData.
			for(int i=0;i<sampleData.Tables["SampleAlias"].Rows.Count;i++)
			{
				sampleAliasStr.Append("<SampleAlias>\n"
										  +"    <SName>"+Convert.ToString(sampleData.Tables["SampleAlias"].Rows[i]["SName"])+"</SName>\n"
										  +"    <CellCoor>"+Convert.ToString(sampleData.Tables["SampleAlias"].Rows[i]["CellCoor"])+"</CellCoor>\n"
										  +"</SampleAlias>\n");
			}

			//Convert the binary cell file to base64Binary code to do the transferring
			byte[] results=(Byte[])sampleData.Tables["CellContent"].Rows[0]["Content"];
			string resultStr=System.Convert.ToBase64String(results);
			
			object server=savePath+sampleID+".cll";				//server objectname(or filename or directory path)
			object data=resultStr;					//server write data


			binTransObj.DownloadBinaryFile(server.ToString(),data.ToString());	//download the base64Binary code save to localtion file
			
			//把服务器上的.cll文件再转化成excel.xml格式的缓存变量
			try
			{
				CellWrapLib.CellWrapClass cell=new CellWrapLib.CellWrapClass();
				// This must follow the write above, because the converter reads the .cll file from
				// disk and returns the workbook as an Excel XML string.
				cellContentStr=cell.SaveToExcelXML(savePath+sampleID+".cll");
			}
			catch (System.Exception ex)
			{
				// Any conversion error is rethrown with the original message appended, which ends
				// the request.
				throw new Exception("Cell文件转换失败，请检查是否Cell文件有更改！"+ex.Message);
			}


			XmlDocument cellContentXml=new XmlDocument();
			// LoadXml throws an XmlException if the converter's output is not well-formed XML.
			cellContentXml.LoadXml(cellContentStr);	

			SELSARO.HBBB.BusinessFacade.ReportSystem reportSys=new SELSARO.HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // A consolidated sample needs at least one reporting firm and at least one consolidate
            // item; if either is missing, the export stops with a message and the temp .cll file
            // is the only output.
            if (reportSys.IsCons(sampleID))
            {
				SELSARO.HBBB.Common.Data.ReportFirmListData reportFirmList = new SELSARO.HBBB.Common.Data.ReportFirmListData();
				SELSARO.HBBB.Common.Data.ConsolidateItemData consolidateItemData = new SELSARO.HBBB.Common.Data.ConsolidateItemData();

				reportFirmList = reportSys.GetAllReportFirmList(sampleID);
				if (reportFirmList.Tables["ReportFirmList"].Rows.Count == 0)
				{
					this.MessageLabel.Text = "本样表没有已下发的公司，请先下发公司后再执行此操作";
					return;
				}

				consolidateItemData = reportSys.RetrieveConsolidateItemList(sampleID, "", 0);
				if (consolidateItemData.Tables["ConsolidateItem"].Rows.Count == 0)
				{
					this.MessageLabel.Text = "本公司没有已应用的往来类科目，请先应用往来类科目后再执行此操作";
					return;
				}

                //为合并样表添加往来类附表
                try
                {
                    AdditionalSheet additional = new AdditionalSheet(cellContentXml, reportFirmList, consolidateItemData);
                    // AddAdditionalSheets returns a new document that replaces the workbook. The
                    // reference XML from GetAdditionalRefXml is appended inside CellData after the
                    // aliases. Any exception here aborts the export with a message.
                    cellContentXml = additional.AddAdditionalSheets("invest", "sell", "trade");
                    additionalRefXml = additional.GetAdditionalRefXml("invest", "sell", "trade");
                }
                catch (Exception)
                {
                    this.MessageLabel.Text = "由于系统问题，此格式的样表无法导出到UFO中进行处理！";
                    return;
                }
            }

			

			reportRemarkStr=reportSystem.GetRelationData("");

			string exportToClientString;
            // The layout is UFReport > RelationData, then SampleTable > CellData (period styles,
            // workbook, aliases, extra-sheet references), then optional ReportData. The XML
            // declaration and the Excel processing instruction are stripped so that the workbook
            // can sit inside CellData. A null from GetPeriodStyle adds nothing, because C#
            // concatenation treats null as empty.
            exportToClientString = "<UFReport><RelationData>"
                                    +reportRemarkStr
                                    +"</RelationData>"
                                    +"<SampleTable SampleID=\""+sampleID+"\" SampleName=\""+sampleName+"\">"
									+"<CellData SampleID=\""+sampleID+"\" SampleName=\""+sampleName+"\">"
									+GetPeriodStyle()
                                    +cellContentXml.OuterXml.Replace("<?xml version=\"1.0\"?>","").Replace("<?mso-application progid=\"Excel.Sheet\"?>","")
                                    +sampleAliasStr.ToString()
									+"\n"
                                    +additionalRefXml
                                    +"\n</CellData>"
									+reportDataStr+"</SampleTable></UFReport>";

			object virtulPath=Request.ApplicationPath;

			//save data to file "important, physicalApplicationPath use the file location which the HBBB Client]
			string physicalApplicationPath=Request.PhysicalApplicationPath;  

			// The length starts as the character count of the string and is passed by reference
			// into CompressString.
			int currUncompressedLen=exportToClientString.Length;
			byte[] zipResults=(Byte[])binTransObj.CompressString(exportToClientString, ref currUncompressedLen);
			string zipResultStr=System.Convert.ToBase64String(zipResults);
			
			// The file is written under the application's physical HBBB/HBBBClient folder, the
			// same folder the redirect URL below points to, so the browser fetches the file that
			// was just written.
			server=physicalApplicationPath+"/HBBB/HBBBClient/"+saveFileName;				//server objectname(or filename or directory path)
			data=zipResultStr;



			binTransObj.DownloadBinaryFile(server.ToString(),data.ToString());	//download the base64Binary code save to localtion file

			// The URL is built from the http scheme, the request's host and port, and the
			// application path. Response.Redirect ends the response here.
			Response.Redirect("Http://"+Request.Url.Authority+virtulPath+"/HBBB/HBBBClient/"+saveFileName);


		}

		//初始化表单和对象
		private void InitPage(string period)
		{			
			// InitDDL must run first because InitDDLFirmList reads the sample selected by that
			// binding.
			string sampleid=InitDDL();
			InitDDLFirmList();

			if (sampleid.Equals(""))
			{
				throw new CommonException(1302);
			}

			string sampleType;

			SELSARO.HBBB.BusinessFacade.SampleAttribSystem sampleSystem=new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SELSARO.HBBB.Common.Data.SampleAttribData sampleData=new SELSARO.HBBB.Common.Data.SampleAttribData();
			sampleData=sampleSystem.GetSampleAttribByID(Convert.ToInt32(sampleid));
			// The first row's SType drives the period control. It is also stored in txtSampleType
			// so that GetPeriodStyle can read it on the export postback.
			sampleType = Convert.ToString(sampleData.Tables["SampleAttrib"].Rows[0]["SType"]);
			periodCtrl.SampleType = sampleType;
			this.txtSampleType.Text = sampleType;
			this.lblSampleType.Text = periodCtrl.SampleTypeName;

			// The period control stays disabled until includeData is checked.
			periodCtrl.Enabled = false;
		}

		//初始化样表下拉列表选单
		private string InitDDL()
		{
			string firmCode=GetSessionStringValue(SESSION_FIRMCODE);
			
		
			SELSARO.HBBB.BusinessFacade.SampleAttribSystem sample=new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SELSARO.HBBB.Common.Data.SampleAttribData sampleData=new SELSARO.HBBB.Common.Data.SampleAttribData();
			sampleData=sample.GetCanUsedSampleByFirmID(firmCode);
			
			//客户端导出数据不包括数据信息
			for (int i=0; i<sampleData.Tables["SampleAttrib"].Rows.Count; i++)
			{
				if (Convert.ToString(sampleData.Tables["SampleAttrib"].Rows[i]["SType"]).Equals("D"))
				{
					sampleData.Tables["SampleAttrib"].Rows[i].Delete();
				}
			}

			sampleData.AcceptChanges();

			DDLSample.DataSource = sampleData;
			DDLSample.DataTextField = "SName";
			DDLSample.DataValueField = "SampleAttribID";
			DDLSample.DataBind();

			// After binding, SelectedValue is the first remaining sample's ID; it is empty when no
			// sample is left, which raises CommonException 1302.
			string sampleID=this.DDLSample.SelectedValue;

			if (sampleID.Equals(""))
			{
				throw new CommonException(1302);
			}
			return sampleID;
		}

		//初始化运算公司下拉列表
		private void InitDDLFirmList()
		{
			SELSARO.HBBB.Common.Data.ReportFirmListData rdata=new SELSARO.HBBB.Common.Data.ReportFirmListData();
			SELSARO.HBBB.BusinessFacade.ReportSystem reportSystem=new SELSARO.HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The firm list is bound for whichever sample is currently selected, so it must be
			// refreshed whenever the selection changes.
			rdata=reportSystem.GetAllReportFirmList(this.DDLSample.SelectedValue);
			
			DDLDataFirm.DataSource=rdata;
			DDLDataFirm.DataTextField="ReportFirmName";
			DDLDataFirm.DataValueField="ReportFirmCode";
			DDLDataFirm.DataBind();
		}

		/// <summary>
		/// Returns one period start per reporting interval: Y gives one, H gives two (####-01-01
		/// and ####-07-01), S gives four quarterly starts, and M gives twelve monthly starts. Any
		/// other type returns null.
		/// </summary>
		private string GetPeriodStyle()
		{
			string sampleType=txtSampleType.Text;
			
			if(sampleType.Equals("Y"))
			{
				return "<Period>\n<style>####-01-01</style>\n</Period>\n";
			}
			else if(sampleType.Equals("H"))
			{
				return "<Period>\n<style>####-01-01</style>\n<style>####-07-01</style>\n</Period>\n";
			}
			else if(sampleType.Equals("S"))
			{
				return "<Period>\n<style>####-01-01</style>\n<style>####-04-01</style>\n<style>####-07-01</style>\n<style>####-10-01</style>\n</Period>\n";
			}
			else if(sampleType.Equals("M"))
			{
				return "<Period>\n<style>####-01-01</style>\n<style>####-02-01</style>\n<style>####-03-01</style>\n<style>####-04-01</style>\n" +
					"<style>####-05-01</style>\n<style>####-06-01</style>\n<style>####-07-01</style>\n<style>####-08-01</style>\n" +
					"<style>####-09-01</style>\n<style>####-10-01</style>\n<style>####-11-01</style>\n<style>####-12-01</style>\n</Period>\n";
			}
			else
			{
				return null;
			}
		}

	    /// <summary>
	    /// Firm and period inputs are enabled only while report data is to be included, matching
	    /// the branch Button1_Click takes on includeData.
	    /// </summary>
	    private void includeData_CheckedChanged(object sender, System.EventArgs e)
		{
            this.MessageLabel.Text="";
			if (this.includeData.Checked)
			{
				this.DDLDataFirm.Enabled=true;
				this.periodCtrl.Enabled=true;
			}
			else
			{
				this.DDLDataFirm.Enabled=false;
				this.periodCtrl.Enabled=false;
			}
		}

		private void DDLSample_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            this.MessageLabel.Text="";
			string period=this.periodCtrl.ReturnPeriod;
			string sampleType;

			SELSARO.HBBB.BusinessFacade.SampleAttribSystem sampleSystem=new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SELSARO.HBBB.Common.Data.SampleAttribData sampleData=new SELSARO.HBBB.Common.Data.SampleAttribData();
			// The sample type is read again for the new selection so that the period control, the
			// firm list and txtSampleType stay consistent with it.
			sampleData=sampleSystem.GetSampleAttribByID(Convert.ToInt32(this.DDLSample.SelectedValue));
			sampleType = Convert.ToString(sampleData.Tables["SampleAttrib"].Rows[0]["SType"]);
			periodCtrl.SampleType = sampleType;
			periodCtrl.Refresh();
			InitDDLFirmList();
			this.txtSampleType.Text = sampleType;
			this.lblSampleType.Text = periodCtrl.SampleTypeName;
		}
	}
}
