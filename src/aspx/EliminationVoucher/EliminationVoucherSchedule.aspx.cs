/*
 * Builds an XML schedule of elimination voucher lines for the user's current sample and instance
 * and places it in the hidden field txtVoucherData on the first request. Page_Load validates the
 * single row of work parameters, fetches the schedule rows and passes them to
 * GetEliminationVoucherXmlStringByData. That method walks the rows in order and groups adjacent
 * rows with the same item code and name. Through GetNormalXmlStringByStringValue it writes a
 * Voucher element for each line, plus subtotal, blank and grand-total elements. The two helpers
 * share one XmlDocument that grows with each call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Xml;
using XmlTextWriter = System.Xml.XmlTextWriter;
using XmlDataDocument = System.Xml.XmlDataDocument;
using XmlText = System.Xml.XmlText;
using XmlNode = System.Xml.XmlNode;
using XmlElement = System.Xml.XmlElement;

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
	/// EliminationVoucherSchedule 的摘要说明。
	/// </summary>
	public class EliminationVoucherSchedule : SELSARO.HBBB.Web.common.PageBase
	{
		#region 资源管理器
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		#endregion
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtVoucherData;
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
				// Exactly one work parameter row is accepted; zero or several raise the same
				// message.
				if(para != 1)
				{
					CommonException ex = new CommonException();
					ex.ErrorCause = resMgr.GetString("Info.UserEliminationWorkParaIsNull");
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
						ex.ErrorCause = resMgr.GetString("Error.ParaIsNull");
						throw ex;
					}
					
					// int.Parse is used here, so an empty or non-numeric InstanceID throws
					// FormatException; SampleID has already been checked non-empty. An empty
					// schedule stores an empty string in the hidden field.
					this.txtVoucherData.Value = GetEliminationVoucherXmlStringByData(new EliminationVoucherSystem(connstr).GetVoucherScheduleByInstance(int.Parse(Sample_ID),int.Parse(Instance_ID),FIRM_CODE));
					SetAssistantData("EliminationVoucher","SampleID",Sample_ID);
					SetAssistantData("EliminationVoucher","InstanceID",Instance_ID);
                    SetAssistantData("EliminationVoucher", "FirmName", FIRM_NAME);
					SetAssistantData("EliminationVoucher","During",DuringInPage);

				}					
			}
		}
		#region Get EliminationVoucher Xml String By DataSet
		/// <summary>
		/// Returns the whole VoucherData document as text, or "" when the schedule table has no
		/// rows. Example: item A money 10, item A money 20 and item B money 5 give A 10, A 20,
		/// subtotal 30, blank, B 5, subtotal 5, blank, total 35.
		/// </summary>
		private string GetEliminationVoucherXmlStringByData(EliminationVoucherData data)
		{
			string SampleID,ItemCode,ItemName,Direction,ItemLabel,Money,FirmCode;
			double Sunnum = 0;
			double totalSur = 0;
			DataTable voucherTable = data.Tables["EliminationVoucherSchedule"];
			int len = voucherTable.Rows.Count;
			if(len < 1)
			{
				return "";
			}
			XmlDocument xmlDom = new XmlDocument();
			xmlDom.LoadXml("<VoucherData></VoucherData>");
			string oldItemName ,oldItemCode;
			XmlNode kidNode = xmlDom.DocumentElement ;
			DataRow dr = voucherTable.Rows[0];
			// Seeds the previous item from row 0, so the first row always counts as the same group
			// and starts the running subtotal.
			oldItemName=HBBBString.ToString(voucherTable .Rows [0][2]);
			oldItemCode = HBBBString.ToString(voucherTable .Rows [0][1]);
			Sunnum = 0;
			for(int i = 0;i < len;i++)
			{
				dr = voucherTable .Rows[i];
				SampleID=HBBBString.ToString(dr[0]);
				ItemCode=HBBBString.ToString(dr[1]);
				ItemName=HBBBString.ToString(dr[2]);
				Direction =HBBBString.ToString(dr[3]);
				// Column 4 is not read; columns 0 to 3 and 5 to 7 are used by position.
				ItemLabel =HBBBString.ToString(dr[5]);
				Money=HBBBString.ToString(dr[6]);
				FirmCode=HBBBString.ToString(dr[7]);
				
				// Only adjacent rows are grouped, so the rows must arrive ordered by item for each
				// item to get a single subtotal.
				if(oldItemName == ItemName && oldItemCode == ItemCode)
				{
					Sunnum= Sunnum+Convert.ToDouble(Money);
					kidNode = GetNormalXmlStringByStringValue(xmlDom,SampleID,ItemCode,ItemName,Direction,ItemLabel,Money,FirmCode).DocumentElement;
				}
				else
				{
					// On a change of item, the previous group's subtotal and a blank separator are
					// emitted before the new row, and that subtotal is added into the grand total.
					kidNode = GetNormalXmlStringByStringValue(xmlDom,"","","","",resMgr.GetString("Content.Subtotal"),Sunnum.ToString(),Sunnum.ToString()).DocumentElement;
					kidNode = GetNormalXmlStringByStringValue(xmlDom,"","","","","","","").DocumentElement ;
					totalSur += Sunnum;
					Sunnum = Convert.ToDouble(Money);
					kidNode = GetNormalXmlStringByStringValue(xmlDom,SampleID,ItemCode,ItemName,Direction,ItemLabel,Money,FirmCode).DocumentElement;
				}
				oldItemName = ItemName;
				oldItemCode = ItemCode;
			}
			// The last group has no following change, so its subtotal and separator are written
			// after the loop.
			kidNode = GetNormalXmlStringByStringValue(xmlDom,"","","","",resMgr.GetString("Content.Subtotal"),Sunnum.ToString(),Sunnum.ToString()).DocumentElement;
			kidNode = GetNormalXmlStringByStringValue(xmlDom,"","","","","","","").DocumentElement ;
			totalSur +=Sunnum;
			// Subtotal and total rows put the same sum into both the Debtor and Lendor attributes.
			kidNode = GetNormalXmlStringByStringValue(xmlDom,"","","","",resMgr.GetString("Content.TotalSum"),totalSur.ToString(),totalSur.ToString()).DocumentElement;
			// kidNode is always the document element, so this returns the root with all its
			// Voucher children.
			return kidNode.OuterXml;
		}

		/// <summary>
		/// Appends one Voucher element to the root of xmlDom and returns the same document.
		/// Attributes are filled by position: the schedule loop passes SampleID, ItemCode,
		/// ItemName, Direction, ItemLabel, Money and FirmCode into DateFill, Sort, Code, Summary,
		/// ItemName, Debtor and Lendor, in that order.
		/// </summary>
		private XmlDocument GetNormalXmlStringByStringValue(XmlDocument xmlDom,string date,string voucherSort,string coucherCode,string voucherSummary,string voucherItemName,string voucherDebtor,string voucherLendor)
		{
			XmlNode kidNode = xmlDom.CreateElement("Voucher");
			XmlAttribute domAtt0 = xmlDom.CreateAttribute("DateFill");
			domAtt0.Value =date;
			kidNode.Attributes.Append(domAtt0);
			XmlAttribute domAtt1 = xmlDom.CreateAttribute("Sort");
			domAtt1.Value =voucherSort;
			kidNode.Attributes.Append(domAtt1);
			XmlAttribute domAtt2 = xmlDom.CreateAttribute("Code");
			domAtt2.Value =coucherCode;
			kidNode.Attributes.Append(domAtt2); 	
			XmlAttribute domAtt3 = xmlDom.CreateAttribute("Summary");
			domAtt3.Value =voucherSummary;
			kidNode.Attributes.Append(domAtt3); 	
			XmlAttribute domAtt4 = xmlDom.CreateAttribute("ItemName");
			domAtt4.Value =voucherItemName;
			kidNode.Attributes.Append(domAtt4); 	
			XmlAttribute domAtt5 = xmlDom.CreateAttribute("Debtor");
			domAtt5.Value =voucherDebtor;
			kidNode.Attributes.Append(domAtt5); 	
			XmlAttribute domAtt6 = xmlDom.CreateAttribute("Lendor");
			domAtt6.Value =voucherLendor;
			kidNode.Attributes.Append(domAtt6); 	
			xmlDom.DocumentElement.AppendChild(kidNode);
			return xmlDom;																 																																		
		}																																																																																	
		#endregion

		protected override void OnInit(EventArgs e)
		{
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
