/*
 * Loads the edit form for one cell audit formula belonging to a sample report. Page_Load requires
 * a SampleID and looks up the sample's name and GUID. When Type is "U", it also fills the formula
 * name, message level and message text from the stored formula given by FormulaID. It stores the
 * identifiers through SetAssistantData and writes the formula data as XML and the sample's
 * alias-to-coordinate list into hidden fields. All loading happens on the first request only, and
 * postbacks do nothing here.
 */
using System;
using System.Web.UI;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Audit
{
	public class CellForm : PageBase
	{
		//功能：单元格审核公式信息维护
		
		#region private member define
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtCellContent;
        protected System.Web.UI.WebControls.RadioButton RdoWarn;
        protected System.Web.UI.WebControls.RadioButton RdoError;
        protected System.Web.UI.WebControls.TextBox txtXmlResult;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.HtmlControls.HtmlInputText txtSampleName;
        protected System.Web.UI.HtmlControls.HtmlInputText txtFormulaName;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton radioButton1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton radioButton2;
        protected System.Web.UI.HtmlControls.HtmlTextArea txtareaInfor;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtXml;
        protected System.Web.UI.HtmlControls.HtmlInputHidden isFormModified;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtAliasToCoor;
        protected System.Web.UI.WebControls.Label Label3;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				string userConnString = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				string sampleID = HBBBString.ToString(Request.Params["SampleID"]);
				string type = HBBBString.ToString(Request.Params["Type"]);
				string formulaID = HBBBString.ToString(Request.Params["FormulaID"]);
				
				// A missing or empty SampleID stops the page with error number 1013 before any
				// lookup.
				if (sampleID==null || sampleID.Equals(""))
				{
					CommonException baseEx;
					baseEx = new CommonException();
					baseEx.FindErrorByNumber(1013);
					throw baseEx;
				}
				HBBB.BusinessFacade.SampleAttribSystem sampleAttribSystem = new HBBB.BusinessFacade.SampleAttribSystem(userConnString);
				SampleAttribData data1 = new SampleAttribData();

				// int.Parse needs SampleID to be numeric. The first SampleAttrib row supplies the
				// name shown and the GUID stored below.
				data1 = sampleAttribSystem.GetSampleAttribByID(int.Parse(sampleID));

				string tableName = HBBBString.ToString(data1.Tables["SampleAttrib"].Rows[0]["SName"]);
				string sampleGuid = HBBBString.ToString(data1.Tables["SampleAttrib"].Rows[0]["SampleGuid"]);
				txtSampleName.Value = tableName;
				// Any Type other than "U" leaves the formula fields empty, so only the sample data
				// and identifiers are set.
				if (type.Equals("U"))
				{
					
					AuditFormulaData afd = new AuditFormulaData();
					HBBB.BusinessFacade.AuditFormulaDefineSystem auditFormulaDefine = new HBBB.BusinessFacade.AuditFormulaDefineSystem(userConnString);

					// Only the first HB_AuditFormula row is read, so FormulaID must match an
					// existing formula.
					afd = auditFormulaDefine.GetAuditFormulaDataByID(formulaID);

					string cellContent = afd.Tables["HB_AuditFormula"].Rows[0]["FormulaName"].ToString();
					string cellMsgLayer = afd.Tables["HB_AuditFormula"].Rows[0]["MsgLayer"].ToString();
					string cellMsgContent = afd.Tables["HB_AuditFormula"].Rows[0]["MsgContent"].ToString();
					string stamp = afd.Tables["HB_AuditFormula"].Rows[0]["Stamp"].ToString();
					
					txtFormulaName.Value = cellContent;
					// Exactly one of the two radio buttons is checked: "1" selects radioButton1,
					// and every other value, including an empty one, selects radioButton2.
					if (cellMsgLayer.Equals("1"))	//1为错误,0为警告
					{
						radioButton1.Checked = true;
					}
					else
					{
						radioButton2.Checked = true;
					}
					txtareaInfor.Value = cellMsgContent;

					// The whole loaded data set is kept as XML in the hidden txtXml field, while
					// Stamp and FormulaID are also stored separately below.
					txtXml.Value = afd.GetXml();
					// Stamp and FormulaID are stored only for existing formulas, while the three
					// values after this block are stored on every first load.
					SetAssistantData("SampleAttrib","Stamp",stamp);
					SetAssistantData("SampleAttrib","FormulaID",formulaID);
				}
				
				SetAssistantData("SampleAttrib","SampleID",sampleID);
				SetAssistantData("SampleAttrib","SampleGUID",sampleGuid);
				SetAssistantData("SampleAttrib","Type",type);
			
				HBBB.BusinessFacade.ReportSystem reportSystem = new HBBB.BusinessFacade.ReportSystem(userConnString);

				// The alias list for the sample goes unchanged into the hidden txtAliasToCoor
				// field.
				string aliasToCoor = reportSystem.RetrieveCoorAliasList(sampleID);

				txtAliasToCoor.Value = aliasToCoor;
			}
		}


		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。

			FunctionCode="CellForm";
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
			this.ID="CellForm";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
