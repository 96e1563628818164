/*
 * Produces an XML summary of elimination vouchers for the user's current sample and instance and
 * stores it in the hidden field txtXmlData on the first request. The firm name and period go to
 * SetAssistantData. Page_Load first checks that the user has exactly one work parameter row with a
 * non-empty SampleID. GetXmlDataForBrowse then fetches the summary rows, and
 * GetXmlStringByStringValue appends one element per row to a single shared document.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Xml;
using XmlNodeType = System.Xml.XmlNodeType;

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using System.Xml.XPath;
using System.Web.UI;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
	/// <summary>
	/// EliminationVoucherSum 的摘要说明。
	/// </summary>
	public class EliminationVoucherSum : SELSARO.HBBB.Web.common.PageBase
	{
		#region 资源管理器
		ResourceManager rm = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		#endregion
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labFirm;
		protected System.Web.UI.WebControls.Label labPeriod;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.HtmlControls.HtmlForm CellForm;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtXmlData;
		protected System.Web.UI.WebControls.Label Label3;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				ConsolidateWorkParaData conData = new ConsolidateWorkParaData();
				EliminationVoucherData eliData = new EliminationVoucherData();
				string connstr = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				string USER_CODE =GetSessionStringValue(PageBase.SESSION_USERCODE);
				string FIRM_CODE = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				string FIRM_NAME = GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				
				ConsolidateWorkParaSystem conSys = new ConsolidateWorkParaSystem(connstr);
				conData = conSys.GetConsolidateWorkParaByUserCode(USER_CODE);
				string Sample_ID ="";
				string Instance_ID ="";
				string DuringInPage ="";
				int para = conData.Tables["ConsolidateWorkPara"].Rows.Count;
				// Zero or several work parameter rows are both rejected with the same message.
				if(para != 1)
				{
					CommonException ex = new CommonException();
					ex.ErrorCause = rm.GetString("Info.UserEliminationWorkParaIsNull");
					throw ex;
				}
				else
				{
					DataRow dr = conData.Tables["ConsolidateWorkPara"].Rows[0];
					Sample_ID =HBBBString.ToString(dr["SampleID"]) ;
					Instance_ID=HBBBString.ToString(dr["InstanceID"]);
					DuringInPage=HBBBString.ToString(dr["DuringInPage"]);
					if(Sample_ID.Equals("") || Sample_ID.Equals(null))
					{
						CommonException ex = new CommonException();
						ex.ErrorCause = rm.GetString("Error.ParaIsNull");
						throw ex;
					}
					
					// An empty summary leaves an empty string in the hidden field; the IDs are
					// converted with HBBBString.ToInt before the query.
					this.txtXmlData.Value = GetXmlDataForBrowse(HBBBString.ToInt(Sample_ID),HBBBString.ToInt(Instance_ID),FIRM_CODE);
					SetAssistantData("EliminationVoucher","FirmName",FIRM_NAME);
					SetAssistantData("EliminationVoucher","During",DuringInPage);
				}					
			}
		}

		#region GetXmlDataForBrowse
		/// <summary>
		/// Returns the serialized EliminationVoucherSumData root, or "" when the summary table is
		/// empty. The connection string is read from the session again, and a CommonException is
		/// thrown if it is null.
		/// </summary>
		private string GetXmlDataForBrowse(int sampleID,int instanceID,string firmCode)
		{
			string connStr = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			if(connStr == null)
			{
				CommonException ex = new CommonException();
				ex.ErrorCause = rm.GetString("Error.ParaIsNull");
				throw ex;
			}
			EliminationVoucherData data = new EliminationVoucherData();
			data =new EliminationVoucherSystem(connStr).GetVoucherSumDataForBrowseByInstance(sampleID,instanceID,firmCode);
			string ccid;
			string ccname;
			string lendor;
			string debtor;
			string directionString;
            
			DataTable a_DataTable = data.Tables["EliminationVoucherSum"];
			int a_ItemCount = a_DataTable.Rows.Count;
			if(a_ItemCount < 1)
			{
				return "";
			}

			XmlDocument xmlDom = new XmlDocument();
			xmlDom.LoadXml("<EliminationVoucherSumData></EliminationVoucherSumData>");
			XmlNode kidNode = xmlDom.DocumentElement ;

			// Rows are copied in the order returned and no totals are added; two rows, for
			// example, give a root with two EliminationVoucherSum children.
			for (int j = 0;j < a_ItemCount;j++)
			{
				DataRow dataRow = a_DataTable .Rows[j];
				// Columns are read by position: 0 item code, 1 item name, 2 lender amount, 3
				// debtor amount, 4 direction.
				ccid=HBBBString.ToString(dataRow[0]);
				ccname=HBBBString.ToString(dataRow[1]);
				// Amounts are copied as text without numeric conversion, so they keep whatever
				// form HBBBString.ToString gives them.
				lendor=HBBBString.ToString(dataRow[2]);
				debtor=HBBBString.ToString(dataRow[3]);
				directionString=HBBBString.ToString(dataRow[4]);
				kidNode = GetXmlStringByStringValue(xmlDom,ccid,ccname,lendor,debtor,directionString).DocumentElement;
			}
			// kidNode ends as the document element, so the whole root with all its children is
			// returned.
			return kidNode.OuterXml;
		}

		/// <summary>
		/// Creates one EliminationVoucherSum element with five attributes taken in argument order
		/// and appends it to the root. It returns the same document so the caller can read its
		/// root.
		/// </summary>
		private XmlDocument GetXmlStringByStringValue(XmlDocument xmlDom,string itemCode,string itemName,string lender,string debtor,string directionString)
		{
			XmlNode kidNode = xmlDom.CreateElement("EliminationVoucherSum");
			XmlAttribute domAtt0 = xmlDom.CreateAttribute("ConsolidateItemCode");
			domAtt0.Value =itemCode;
			kidNode.Attributes.Append(domAtt0);
			XmlAttribute domAtt1 = xmlDom.CreateAttribute("ConsolidateItemName");
			domAtt1.Value =itemName;
			kidNode.Attributes.Append(domAtt1);
			XmlAttribute domAtt2 = xmlDom.CreateAttribute("LenderMoney");
			domAtt2.Value =lender;
			kidNode.Attributes.Append(domAtt2); 	
			XmlAttribute domAtt3 = xmlDom.CreateAttribute("DebtorMoney");
			domAtt3.Value =debtor;
			kidNode.Attributes.Append(domAtt3); 	
			XmlAttribute domAtt4 = xmlDom.CreateAttribute("Direction");
			domAtt4.Value =directionString;
			kidNode.Attributes.Append(domAtt4); 	
			xmlDom.DocumentElement.AppendChild(kidNode);
			return xmlDom;																 																																		
		}
		#endregion

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "EliminationVoucherWorkPara";
			InitializeComponent();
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
	}

}
