/*
 * Creates a firm's first report from a bundled template, but only while the firm has no reports at
 * all. Page_Load and the button handler both read the firm's report list and stop if it has any
 * rows. On click, the handler loads TemplateData.xml, inserts a new report attribute row, fills
 * the report layout from the template, applies it, then parses three more template sections into
 * data sets and hands them with the new ID to TemplateSystem. The new report's ID and latest stamp
 * pass between these steps through SetAssistantData and GetAssistantData, so each step must run
 * after the one that stores the value it reads. If a step throws once the report row exists, the
 * handler deletes that report again.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Web;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.GenerateEliminationItem;
using U8Login;
using SelsaRo.U8.Framework.LoginContext;

namespace SELSARO.HBBB.Web.aspx.Template
{
	/// <summary>
	/// PublicFormatGuid 的摘要说明。
	/// </summary>
	public class TemplateGuid : PageBase
	{
		/// <summary>
		/// Error numbers handed to CommonException.FindErrorByNumber; the wrapping catches below
		/// pick from these so the raised error tells which step failed.
		/// </summary>
		private const long InsertSampleEditDataFailedError = 3100L;
		private const long ApplySampleFailedError = 3101L;
		private const long GetConsolidateItemDataFailedError = 3102L;
		private const long GetEliminationRelateDataFailedError = 3103L;
		private const long GetDraftDefineDataFailedError = 3104L;
		private const long GetXmlFromFileFailedError = 3105L;
		private const long SampleIsDeletedError = 1044L;
		protected System.Web.UI.WebControls.Button BtnExcute;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
		protected System.Web.UI.WebControls.TextBox txtDescribe;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList lstType;
		protected System.Web.UI.WebControls.Label labType;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.Label labSampleName;
		protected System.Web.UI.WebControls.Label labTitle;
		/// <summary>
		/// Supplies the page's messages by key, such as "Template.StillHaveSample" and
		/// "Template.ApplySucceeded".
		/// </summary>
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//取得数据库连接参数
			String strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
			//取得合并单位
			String strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			// Any existing report for the firm blocks the guide: the message is shown and the
			// button disabled for this render.
			if(IsSampleExits(strFirmCode,strCnn))
			{
				lblMessage.Text = resMgr.GetString("Template.StillHaveSample");
				BtnExcute.Enabled = false;
				return;
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "Template";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.BtnExcute.Click += new System.EventHandler(this.BtnExcute_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// 应用模板
		/// </summary>
		private void BtnExcute_Click(object sender, System.EventArgs e)
		{
			//取得数据库连接参数
			String strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
			//取得合并单位
			String strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			// Checked again on click because a report may have been created for the firm after the
			// page was shown; here the handler only shows the message and stops.
			if(IsSampleExits(strFirmCode,strCnn))
			{
				lblMessage.Text = resMgr.GetString("Template.StillHaveSample");
				return;
			}


			Boolean bResult = false;

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver set, loading the file fetches no external DTDs or entities it
			// refers to.
			xmlDoc.XmlResolver = null;
			CommonException error;
			//装载模板数据
			try
			{
				// The file is resolved next to the page; a load failure is thrown straight out of
				// the handler as a coded CommonException, before any database change.
				xmlDoc.Load(Server.MapPath("TemplateData.xml"));
			}
			catch(Exception)
			{
				error = new CommonException();
				error.FindErrorByNumber(InsertSampleEditDataFailedError);
				throw error;
			}

			//变长报表的xml 格式片段
			XmlNode sampleEditNode = xmlDoc.DocumentElement.ChildNodes[0];
			//草稿定义的xml 格式片段
			XmlNode DefineDraftNode = xmlDoc.DocumentElement.ChildNodes[1];
			//合并项目定义的xml格式片段
			XmlNode consolidateItemNode = xmlDoc.DocumentElement.ChildNodes[2];
			//抵销分录定义的XML格式片段
			XmlNode eliminationRelateNode = xmlDoc.DocumentElement.ChildNodes[3];


			// The four sections above are taken by position from the root's children, so
			// TemplateData.xml must keep them in that order; a comment node under the root would
			// also count as a child and shift them.
			try
			{
				//装载报表属性数据    
				bResult = InsertTemplateSampleAttribData(strCnn);
				
				//得到报表ID
				String samepleID = GetAssistantData("SampleAttrib","SampleAttribID");
				// Read right after the attribute insert: this stamp is what the edit-data insert
				// writes into CellContent.
				String timeStamp = GetAssistantData("SampleAttrib","Stamp");
				if (bResult)
				{
			
					//装载变长报表数据  
					InsertTemplateSampleEditData(strCnn,samepleID,sampleEditNode,timeStamp);
					//将报表数据置为最新客户端
					timeStamp=GetAssistantData("SampleAttrib","Stamp");
					// An exception from here on deletes the report made above again (see the catch).
					ApplyTemplateSample(strCnn,samepleID,timeStamp);

					// The remaining sections are parsed only after the report is applied; a parse
					// failure throws its own coded error, and because bResult is still true the
					// catch removes the new report.
					ConsolidateItemData consolidateItemData = GetConsolidateItemData(consolidateItemNode);
					EliminationRelateData eliminationRelateData = GetEliminationRelateData(eliminationRelateNode);
					DefineDraftData defineDraftData = GetDraftDefineData(DefineDraftNode);
					//装载模板包括下列数据
					TemplateSystem ts = new TemplateSystem(strCnn);
					// Success is shown only when the private data insert reports success.
					bResult =ts.InsertTemplatePrivateData(int.Parse(samepleID),defineDraftData,consolidateItemData,eliminationRelateData);

					// bResult now holds InsertTemplatePrivateData's result; a false return ends
					// without an exception, so the catch does not run and the created report
					// stays.
					if (bResult)
						lblMessage.Text=resMgr.GetString("Template.ApplySucceeded");
					else
						lblMessage.Text=resMgr.GetString("Template.ApplyFailed");
				}
				else
					lblMessage.Text=resMgr.GetString("Template.ApplyFailed");

			}
			catch(Exception ex)
			{
				// The report made before the failing step is deleted with its data, so the guide can run again;
				// a coded error from a step goes on to the error page.
				if (bResult)
				{
					// bResult turns true as soon as the attribute row exists, so a throw from any
					// later step in the try, including the edit-data insert, arrives here with it
					// set. Example: if SampleApply fails, the stored ID is parsed, the report row
					// is fetched for its current stamp and Apply flag, and one of the two deletes
					// runs.
					SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(strCnn);
					Int32 createdID = Int32.Parse(GetAssistantData("SampleAttrib","SampleAttribID"));
					DataRow created = sampleAttribSystem.GetSampleAttribByID(createdID).Tables["SampleAttrib"].Rows[0];
					String stamp = HBBBString.ToString(created["SampleAttribStamp"]);
					// Apply is written as "F" when the row is created; that value leads to
					// DeleteSampleAttrib and any other value to DeleteUsedSample, both using the
					// stamp just read from the database.
					if (HBBBString.ToString(created["Apply"]).Equals("F"))
						sampleAttribSystem.DeleteSampleAttrib(createdID, stamp);
					else
						sampleAttribSystem.DeleteUsedSample(createdID, stamp);
				}
				// Coded errors from the steps are rethrown unchanged; any other exception only
				// sets the ApplyFailed message.
				if (ex is CommonException)
					throw;
				lblMessage.Text=resMgr.GetString("Template.ApplyFailed");
			}
		}
		//是否存在报表
		private Boolean IsSampleExits(String strFirmCode,String strCnn)
		{
			SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(strCnn);		
			Int32 totalRecordCount=0;
			// Only the row count of the returned SampleAttrib table decides the result: one row or
			// more means the firm already has a report.
			SampleAttribData sampleAttribData=sampleAttribSystem.GetSampleAttribList(strFirmCode,out totalRecordCount,0);

			if(sampleAttribData.Tables["SampleAttrib"].Rows.Count>0)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// 装载报表属性数据
		/// </summary>
		/// <param name="strCnn">数据库连接参数</param>
		private Boolean InsertTemplateSampleAttribData(String strCnn)
		{
			// Builds one SampleAttrib row from the form and session, creates it, and on success
			// stores the new report's ID and stamp for the later steps; when creation fails it
			// returns false and stores nothing.
			Boolean bResult=false;
			//读取SampleAttrib
			SampleAttribData sampleAttribData = new SampleAttribData();
			DataTable tableSampleAttrib = sampleAttribData.Tables["SampleAttrib"];
			DataRow rowNew=tableSampleAttrib.NewRow();
			//复制数据
			rowNew["FirmCode"]=GetSessionStringValue(SESSION_FIRMCODE);
			rowNew["SName"]= HBBBString.Trim(txtSampleName.Text);
			// The ID starts as "0" and Apply as "F"; the click handler's catch reads Apply back to
			// choose how to delete the report.
			rowNew["SampleAttribID"]="0";
			// The trimmed list value is mapped to its enum member and then to the value stored in
			// SType.
			rowNew["SType"]=SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.FindAttribTypeEnum(HBBBString.Trim(lstType.SelectedItem.Value)));
			rowNew["CreateFirmName"]=GetSessionStringValue(SESSION_FIRMNAME);
			rowNew["CreateTime"]=HBBBDate.Now();   
			rowNew["Apply"]="F";
			rowNew["Memo"]=HBBBString.Trim(txtDescribe.Text);
			tableSampleAttrib.Rows.Add(rowNew);

			bResult=new SampleAttribSystem(strCnn).CreateSampleAttrib(sampleAttribData);

			if (bResult)
			{
				// ID and stamp are read from the row after CreateSampleAttrib and AcceptChanges;
				// the stored ID is the key every later step uses for the new report.
				sampleAttribData.AcceptChanges();
				//修改报表授权后或报表改名后，导致报表缓存的EditId，TimeStamp与数据库不一致。
                rowNew = sampleAttribData.Tables["SampleAttrib"].Rows[0];
                SetAssistantData("SampleAttrib", "SampleAttribID", HBBBString.ToString(rowNew["SampleAttribID"]));
                SetAssistantData("SampleAttrib","Stamp",HBBBString.ToString(rowNew["SampleAttribStamp"]));
				return bResult;
			}
			return false;
		}

		//装载报表数据
		private void InsertTemplateSampleEditData(String strCnn,String sampleID,XmlNode sampleEditNode,String timeStamp)
		{
			// Reads the template's report layout into a SampleEditData, re-keys it to the new
			// report, saves it, and stores the resulting stamp for ApplyTemplateSample.
			SampleEditData sampleEditData=new SampleEditData();

			StringReader stringReader = new StringReader(sampleEditNode.InnerXml);
			sampleEditData.ReadXml(stringReader);
			stringReader.Close();
			//修改,设置SampleeAttribID,stamp为面表值
			sampleEditData.Tables["CellContent"].Rows[0]["CellContentStamp"]=timeStamp;
			sampleEditData.Tables["CellContent"].Rows[0]["SampleAttribID"] = sampleID;

			//还要赋值SampleAttribID
			DataTable sheetAttribTable = sampleEditData.Tables["SheetAttrib"];
			// Every sheet, alias and formula row from the template is pointed at the new report's
			// ID, whatever ID the file holds; an empty table simply skips its loop.
			Int32 count =sheetAttribTable.Rows.Count;
			for(Int32 n=0;n<count;n++) 
				sheetAttribTable.Rows[n]["SampleAttribID"]=sampleID;
	
			DataTable sampleAliasTable = sampleEditData.Tables["SampleAlias"];
			count=sampleAliasTable.Rows.Count;
			for(Int32 n=0;n<count;n++) 
				sampleAliasTable.Rows[n]["SampleAttribID"]=sampleID;
			
			DataTable formulaTable = sampleEditData.Tables["SampleFormula"];
			count=formulaTable.Rows.Count;
			for(Int32 n=0;n<count;n++) 
				formulaTable.Rows[n]["SampleAttribID"]=sampleID;
			
			try
			{
				SampleEditSystem sampleEditSystem = new SampleEditSystem(strCnn);
				// Any failure while saving, including a non-numeric ID, is rethrown as
				// InsertSampleEditDataFailedError in place of the original exception.
				sampleEditSystem.UpdateSampleEditData(Int32.Parse(sampleID),sampleEditData);
			}
			catch(Exception)
			{
				CommonException error = new CommonException();
				error.FindErrorByNumber(InsertSampleEditDataFailedError);
				throw error;
			}

			//设置相关属性
			DataRow tempRow = sampleEditData.Tables["CellContent"].Rows[0];
			// The click handler re-reads this value before applying, so the apply uses the stamp
			// left in CellContent after the save rather than the one from the attribute insert.
			SetAssistantData("SampleAttrib","Stamp",HBBBString.ToString(tempRow["CellContentStamp"]));
		}

		//报表应用（override）
		private void ApplyTemplateSample(String strCnn,String sampleID,String timeStamp)
		{
			try
			{
				SampleEditSystem sampleEditSystem = new SampleEditSystem(strCnn);
				// Any failure here, including a non-numeric ID, becomes ApplySampleFailedError.
				sampleEditSystem.SampleApply(Int32.Parse(sampleID),timeStamp);
			}
			catch(Exception)
			{
				CommonException error = new CommonException();
				error.FindErrorByNumber(ApplySampleFailedError);
				throw error;
			}
		}

		#region  Get DataSet代码片段
		//取得合并项目数据
		private ConsolidateItemData GetConsolidateItemData(XmlNode consolidateItemNode)
		{

			ConsolidateItemData consolidateItemData = new ConsolidateItemData();

			try
			{
				// This reader and the two below parse one template section's inner XML into its
				// typed data set and map a parse failure to that section's own error number.
				StringReader stringReader = new StringReader(consolidateItemNode.InnerXml);
				consolidateItemData.ReadXml(stringReader);
				stringReader.Close();
			}
			catch(Exception)
			{
				CommonException error = new CommonException();
				error.FindErrorByNumber(GetConsolidateItemDataFailedError);
				throw error;
			}
			return consolidateItemData;
		}

		//取得抵销分录数据
		private EliminationRelateData GetEliminationRelateData(XmlNode eliminationRelateNode)
		{

			EliminationRelateData eliminationRelateData = new EliminationRelateData();

			try
			{
				StringReader stringReader = new StringReader(eliminationRelateNode.InnerXml);
				eliminationRelateData.ReadXml(stringReader);
				stringReader.Close();
			}
			catch(Exception)
			{
				CommonException error = new CommonException();
				error.FindErrorByNumber(GetEliminationRelateDataFailedError);
				throw error;
			}
			return eliminationRelateData;
		}

		//取得草稿定义数据（TemplateFile）
		private DefineDraftData GetDraftDefineData(XmlNode draftDefineNode)
		{
			DefineDraftData draftDefineData=new DefineDraftData();
			try
			{
				StringReader stringReader = new StringReader(draftDefineNode.InnerXml);
				draftDefineData.ReadXml(stringReader);
				stringReader.Close();
			}
			catch(Exception)
			{
				CommonException error = new CommonException();
				error.FindErrorByNumber(GetDraftDefineDataFailedError);
				throw error;
			}
			
			return draftDefineData;
		}

		#endregion
	}
}
