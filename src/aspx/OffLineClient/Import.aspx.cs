/*
 * Lets a user upload an offline-client report package as text, decompress it, keep only the report
 * data belonging to the session's firm, and pass that data to the report system for import.
 * Page_Load calls InitDDL on every request, and InitDDL throws CommonException when the session
 * firm has no usable samples. btnTrans_Click checks the input, parses the decompressed XML and
 * filters each ReportData element by looking up the firm of its SampleID. It then shows either an
 * error or the text returned by DealClientData in TextBox1.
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

    using SELSARO.HBBB.SystemFramework.UserException ; 
    using System.Resources ;
    using SELSARO.HBBB.Common.Resources;
	/// <summary>
	/// Import 的摘要说明。
	/// </summary>
	public class Import : PageBase
	{
		protected System.Web.UI.WebControls.Button btnTrans;

        protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.Label lblSelectUploadFile;
        protected System.Web.UI.WebControls.TextBox txtFileData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			InitDDL();

		}

        #region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
            FunctionCode = "Import";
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

			this.btnTrans.Click += new System.EventHandler(this.btnTrans_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion


		private void btnTrans_Click(object sender, System.EventArgs e)
		{
			string results=txtFileData.Text;
			//创建BinTransSvr对象
			BinTransSvr.clsBinTransSvr binTransObj = new BinTransSvr.clsBinTransSvrClass();


			// The field holding the literal text "null" is treated as a failed file read, and this
			// check runs before the size check and before decompression.
			if(results.Equals("null"))
			{
                this.TextBox1.Visible=true;
				this.TextBox1.Text="处理文件出错，请检查此文件是否长度为0，或未成功注册BinaryTransDll文件！";
				return;
			}
			if(results.Length>700000)
			{
                this.TextBox1.Visible=true;
				this.TextBox1.Text="上传文件文件过大，本系统仅支持上传500K以下的压缩包！";
				return;
			}

			//这里进行解压缩操作		
			string outPd=binTransObj.UncompressString(results,results.Length*64);


			string outPdStr="";
			XmlDocument doc=new XmlDocument();
			// A null resolver keeps LoadXml from fetching external DTDs or entities.
			doc.XmlResolver=null;
			try
			{				
				doc.LoadXml(outPd);
			}
			catch(Exception)
			{
                this.TextBox1.Visible=true;
				this.TextBox1.Text="文件格式错误，请检查导入的文件是否为离线客户端上传文件（后缀名为hbs）";
				return;
			}

			try
			{
				XmlNodeList reportDataNL=doc.DocumentElement.GetElementsByTagName("ReportData");
				// Any failure inside the loop aborts the whole import with one message, for
				// example a missing SampleID node, a non-numeric ID or an ID with no SampleAttrib
				// row. Elements whose sample belongs to another firm are dropped without notice.
				for(int i=0;i<reportDataNL.Count;i++)
				{
					string sampleId=reportDataNL[i].SelectSingleNode("SampleID").InnerText;
					SELSARO.HBBB.Common.Data.SampleAttribData sampleData=new SELSARO.HBBB.Common.Data.SampleAttribData();
					SELSARO.HBBB.BusinessFacade.SampleAttribSystem sampleSystem=new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
					sampleData=sampleSystem.GetSampleAttribByID(Convert.ToInt32(sampleId));
					string firmCode=Convert.ToString(sampleData.Tables["SampleAttrib"].Rows[0]["FirmCode"]);

					if(firmCode.Equals(GetSessionStringValue(SESSION_FIRMCODE)))
					{
						outPdStr+=reportDataNL[i].OuterXml;
					}
				}
			}
			catch
			{
                this.TextBox1.Visible=true;
				this.TextBox1.Text="文件中的数据内容不正确，请检查导入的文件是否为离线客户端上传文件（后缀名为hbs）！";
				return;
			}

            this.TextBox1.Visible=true;
			if(outPdStr.Equals(""))
			{
				this.TextBox1.Text="文件中不包含为本公司上报的数据！";
				return;
			}

			SELSARO.HBBB.BusinessFacade.ReportSystem transSystem=new SELSARO.HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			// The kept elements are wrapped in a UFReport root with a GB2312 declaration, and
			// whatever text DealClientData returns is shown to the user.
			this.TextBox1.Text=transSystem.DealClientData("<?xml version=\"1.0\" encoding=\"GB2312\" ?><UFReport>"+outPdStr+"</UFReport>");								
		
		}

		private void InitDDL()
		{
			string firmCode=GetSessionStringValue(SESSION_FIRMCODE);
			
		
			SELSARO.HBBB.BusinessFacade.SampleAttribSystem sample=new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SELSARO.HBBB.Common.Data.SampleAttribData sampleData=new SELSARO.HBBB.Common.Data.SampleAttribData();
			sampleData=sample.GetCanUsedSampleByFirmID(firmCode);

			if (sampleData.Tables["SampleAttrib"].Rows.Count == 0)
			{
				throw new CommonException(1302);
			}

		}
	}
}
