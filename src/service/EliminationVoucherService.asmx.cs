/*
 * ASMX web service through which a client reads and writes manual elimination vouchers and voucher
 * templates as XML strings. Each web method takes the connection string from the session and
 * returns null when it is absent. It then turns string ids into ints with HBBBString, calls
 * EliminationVoucherSystem or VoucherTemplateSystem, and turns the resulting typed DataSet tables
 * into XML with CommonFunction. Write methods first load the client's XML into empty DataSet
 * tables using fixed semicolon-separated field lists. Most failures come back as null, while a
 * CommonException comes back as a string starting with "Exception&" followed by the exception's
 * text fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.service
{
	/// <summary>
	/// GetSessionStringValue and SESSION_ACCCONNSTR are used unqualified, so they are reached
	/// through the WebServiceBase base class.
	/// </summary>
	public class EliminationVoucherService : WebServiceBase
	{
		/// <summary>
		/// Designer container; InitializeComponent adds nothing to it, so it stays null and Dispose
		/// skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EliminationVoucherService()
		{	
			InitializeComponent();		
		}

		#region Web 服务设计器生成的代码
		
		//此项调用为 ASP.NET Web 服务设计器所必需的

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released, and only on an explicit dispose; the base
			// class is disposed in every case.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion
		

		/// <summary>
		/// WEB方法：获得指定消持常jDM，方式上科目
		/// </summary>
		/// <param name="sampleID">样本ID</param>
		/// <param name="instanceID">合并实例ID</param>
		/// <param name="firmCode">单位编码</param>
		/// <param name="voucherSort">型</param>
		/// <param name="voucherCode">耪茏</param>
		/// <returns></returns>
		[WebMethod(EnableSession=true)]
		public string GetSingleEliminationVoucherBySortCodeAndInstance(string sampleID,string instanceID,string firmCode,string voucherSort,string voucherCode)
		{	
			int intSampleID;
			int intInstanceID;
			
			// Without a connection string in the session, the method returns null before any
			// parsing or database work.
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;
			// This empty DataSet is replaced by the facade's result inside the try block.
			EliminationVoucherData eliminationVoucherData =new EliminationVoucherData();
			intSampleID = HBBBString.GetInt(sampleID);
			intInstanceID = HBBBString.GetInt(instanceID);
			try
			{
				// Any exception from the facade becomes null, so the client cannot tell a failure
				// from a missing voucher.
				eliminationVoucherData = new EliminationVoucherSystem(connectionString).GetSingleEliminationVoucherBySortCodeAndInstance(intSampleID,intInstanceID,firmCode,voucherSort,voucherCode);
			}
			catch (Exception)
			{
				return null;
			}
			
			// These lists choose and order the columns written to XML. The insert and update
			// methods use the same lists, so a voucher read here can be sent back unchanged.
			string eliminationVoucherFields="EliminationVoucherID;ConsolidateInstanceID;VoucherCode;VoucherSort;EliminationRelateID;Status;DateFill;Filler;FirmCode;FirmName;VoucherTimeStamp";
			string voucherItemFields="VoucherItemID;EliminationVoucherID;VoucherSummary;ConsolidateItemCode;ConsolidateItemName;LenderMoney;DebtorMoney";
			
			// Exactly one header row is required. Zero matches, or for example two matching
			// headers, both give null.
			int rowsCount=eliminationVoucherData.Tables["EliminationVoucher"].Rows.Count;
			if (rowsCount==1)
			{
				// The header table is written with a root element of EliminationVoucherData and a
				// row element of EliminationVoucher; the item table on the next line follows the
				// same pattern.
				string strdt1 = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucher"],"EliminationVoucherData","EliminationVoucher",eliminationVoucherFields);
				string strdt2 = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucherItem"],"EliminationVoucherItemData","EliminationVoucherItem",voucherItemFields);
				// The two fragments are joined header first, items second, as sibling children of
				// a single <root> element.
				string strXML = "<root>" + strdt1 + strdt2 + "</root>";
				return strXML;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// WEB方法：获得指定期间的期降诇槎憣
		/// </summary>
		/// <param name="sampleID">样本ID</param>
		/// <param name="instanceID">合并实例ID</param>
		/// <param name="firmCode">单位编码</param>
		/// <param name="voucherSort">型</param>
		/// <returns></returns>
		[WebMethod(EnableSession=true)]
		public string GetBottomEliminationVoucherByInstanceAndSort(string sampleID,string instanceID,string firmCode,string voucherSort)
		{		
			int intSampleID;
			int intInstanceID;
			
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;
			EliminationVoucherData eliminationVoucherData =new EliminationVoucherData();
			intSampleID = HBBBString.GetInt(sampleID);
			intInstanceID = HBBBString.GetInt(instanceID);
			try
			{
				// Same flow as the single-voucher read, except there is no voucher code, so the
				// facade alone decides which voucher of the sort to return.
				eliminationVoucherData = new EliminationVoucherSystem(connectionString).GetBottomEliminationVoucherByInstanceAndSort(intSampleID,intInstanceID,firmCode,voucherSort);
			}
			catch (Exception)
			{
				return null;
			}
			
			string eliminationVoucherFields="EliminationVoucherID;ConsolidateInstanceID;VoucherCode;VoucherSort;EliminationRelateID;Status;DateFill;Filler;FirmCode;FirmName;VoucherTimeStamp";
			string voucherItemFields="VoucherItemID;EliminationVoucherID;VoucherSummary;ConsolidateItemCode;ConsolidateItemName;LenderMoney;DebtorMoney";
			
			// As in the single read, anything other than exactly one header row gives null.
			int rowsCount=eliminationVoucherData.Tables["EliminationVoucher"].Rows.Count;
			if (rowsCount==1)
			{
				string strdt1 = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucher"],"EliminationVoucherData","EliminationVoucher",eliminationVoucherFields);
				string strdt2 = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucherItem"],"EliminationVoucherItemData","EliminationVoucherItem",voucherItemFields);
				string strXML = "<root>" + strdt1 + strdt2 + "</root>";
				return strXML;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// WEB方法：生成抵消和投资分录
		/// </summary>
		/// <param name="sampleID">样本ID</param>
		/// <param name="voucherList">抵消凭证XML列表</param>
		/// <param name="voucherItemList">抵消凭证明细列表</param>
		/// <returns></returns>
		[WebMethod(EnableSession=true)]
		public string InsertSingleManualEliminationVoucher(string sampleID,string voucherList,string voucherItemList)
		{			
			// The typed DataSet starts empty; its EliminationVoucher and EliminationVoucherItem
			// tables are filled from the client's XML below.
			EliminationVoucherData eliminationVoucherData=new EliminationVoucherData();		
	
			int intSampleID=HBBBString.GetInt(sampleID);
		
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;

			// The same lists are used to read the client's XML and to write the reply, so the same
			// columns go in and come out.
			string fieldsList="EliminationVoucherID;ConsolidateInstanceID;VoucherCode;VoucherSort;EliminationRelateID;Status;DateFill;Filler;FirmCode;FirmName;VoucherTimeStamp";
			string itemFieldsList="VoucherItemID;EliminationVoucherID;VoucherSummary;ConsolidateItemCode;ConsolidateItemName;LenderMoney;DebtorMoney";

			bool boolReturn=false;
			bool boolReturnItem=false;
			boolReturn=CommonFunction.ConvertXmlToDataTable(eliminationVoucherData.Tables["EliminationVoucher"],voucherList,fieldsList);
			boolReturnItem=CommonFunction.ConvertXmlToDataTable(eliminationVoucherData.Tables["EliminationVoucherItem"],voucherItemList,itemFieldsList);
			// If either XML list fails to convert, the method returns null before the database is
			// touched.
			if (!boolReturn||!boolReturnItem)
			{ return null; }
			
			EliminationVoucherSystem eliminationVoucherSystem =new EliminationVoucherSystem(connectionString);
			
			bool boolInsertOK=false;
			try
			{
				// The facade receives the loaded DataSet. The reply is built from this same
				// DataSet afterwards, so any values the facade writes back into it reach the
				// client.
				boolInsertOK=eliminationVoucherSystem.InsertSingleManualEliminationVoucher(intSampleID,eliminationVoucherData);
				if (!boolInsertOK)
				{
					return null;
				}
			}
			catch(SELSARO.HBBB.SystemFramework.UserException.CommonException userExp)
			{
				// CommonException text is returned as "Exception&" plus ErrorCause and
				// ErrorResolve with no separator between them. A client must test for this prefix
				// before parsing the reply as XML.
				string strExp ="Exception" + "&" + userExp.ErrorCause + userExp.ErrorResolve;
				return strExp;
			}
			catch(Exception)
			{
				return null;
			}
			
			if (eliminationVoucherData!=null)
			{
				// A successful insert echoes the header and item tables in the same <root> layout
				// that the read methods use.
				string strReturnEliminationVoucher = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucher"],"EliminationVoucherData","EliminationVoucher",fieldsList);
				string strReturnVoucherItem = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucherItem"],"EliminationVoucherItemData","EliminationVoucherItem",itemFieldsList);
				string strXML = "<root>" + strReturnEliminationVoucher + strReturnVoucherItem + "</root>";
				return strXML;
			}
			else
			{
				return null;
			}
		}


	
		/// <summary>
		/// Updates a manual elimination voucher from the same two XML lists as the insert. It
		/// returns the post-update DataSet as &lt;root&gt; XML, with the same null and
		/// "Exception&amp;" error replies.
		/// </summary>
		[WebMethod(EnableSession=true)]
		public string UpdateSingleManualEliminationVoucher(string sampleID,string voucherList,string voucherItemList)
		{			
			EliminationVoucherData eliminationVoucherData=new EliminationVoucherData();		
	
			int intSampleID=HBBBString.GetInt(sampleID);
			
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;

			string fieldsList="EliminationVoucherID;ConsolidateInstanceID;VoucherCode;VoucherSort;EliminationRelateID;Status;DateFill;Filler;FirmCode;FirmName;VoucherTimeStamp";
			string itemFieldsList="VoucherItemID;EliminationVoucherID;VoucherSummary;ConsolidateItemCode;ConsolidateItemName;LenderMoney;DebtorMoney";

			bool boolReturn=false;
			bool boolReturnItem=false;
			boolReturn = CommonFunction.ConvertXmlToDataTable(eliminationVoucherData.Tables["EliminationVoucher"],voucherList,fieldsList);
			boolReturnItem = CommonFunction.ConvertXmlToDataTable(eliminationVoucherData.Tables["EliminationVoucherItem"],voucherItemList,itemFieldsList);
			if (!boolReturn||!boolReturnItem) {return null;}

			// Only the first header row is used to prepare the update.
			DataRow row=eliminationVoucherData.Tables["EliminationVoucher"].Rows[0];
			// The id is read before AcceptChanges and written back afterwards. Rows loaded from
			// XML start as Added; AcceptChanges makes the header rows Unchanged, and reassigning
			// the id turns the first row Modified. The facade therefore sees an edit of an
			// existing row rather than a new one.
			int intEliminationVoucherID = HBBBString.ToInt(row["EliminationVoucherID"]);
			// Only the header table is accepted, so the item rows keep the state they got when the
			// XML was loaded.
			eliminationVoucherData.Tables["EliminationVoucher"].AcceptChanges();
			row["EliminationVoucherID"] = intEliminationVoucherID;
			EliminationVoucherSystem eliminationVoucherSystem =new EliminationVoucherSystem(connectionString);

			bool boolUpdateOK=false;
			try
			{
				// A false result from the facade gives null rather than an error string.
				boolUpdateOK=eliminationVoucherSystem.UpdateSingleManualEliminationVoucher(intSampleID,eliminationVoucherData);
				if (!boolUpdateOK)
				{
					return null;
				}
			}
			catch(SELSARO.HBBB.SystemFramework.UserException.CommonException userExp)
			{
				string strExp ="Exception" + "&" + userExp.ErrorCause + userExp.ErrorResolve;
				return strExp;
			}
			catch(Exception)
			{
				return null;
			}
			if (eliminationVoucherData!=null)
			{
				string strReturnEliminationVoucher = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucher"],"EliminationVoucherData","EliminationVoucher",fieldsList);
				string strReturnVoucherItem = CommonFunction.ConvertDataTableToXml(eliminationVoucherData.Tables["EliminationVoucherItem"],"EliminationVoucherItemData","EliminationVoucherItem",itemFieldsList);
				string strXML = "<root>" + strReturnEliminationVoucher + strReturnVoucherItem + "</root>";
				return strXML;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// WEB方法：更新手工抵消凭证状态
		/// </summary>
		/// <param name="sampleID">样本ID</param>
		/// <param name="eliminationVoucherID">凭证ID</param>
		/// <param name="connectionString">连接字符串</param>
		/// <returns></returns>
		[WebMethod(EnableSession=true)]
		public string UpdateSingleManualEliminationVoucherStatus(string sampleID,string eliminationVoucherID,string status,string voucherTimeStamp, string connectionString)
		{			
			int intSampleID=HBBBString.GetInt(sampleID);
			int intEliminationVoucherID=HBBBString.GetInt(eliminationVoucherID);
			// The connection string again comes from the session, and a missing session value
			// gives null.
			string connectionStringUser = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionStringUser == null) return null;

			string returnXML;
			try
			{
				// The facade builds the reply string itself, and it is passed to the client
				// unchanged.
				returnXML = new EliminationVoucherSystem(connectionStringUser).UpdateSingleManualEliminationVoucherStatus(intSampleID,intEliminationVoucherID,status,voucherTimeStamp);
			}
			catch(SELSARO.HBBB.SystemFramework.UserException.CommonException userExp)
			{
				// Unlike the template methods, this error string leaves out ErrorTitle.
				returnXML ="Exception" + "&" + userExp.ErrorCause + userExp.ErrorResolve;
				return returnXML;
			}
			catch(Exception)
			{
				return null;
			}
			if (returnXML != null)
			{
				return returnXML;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// WEB方法：获得指定期间的期降诇槎冉柚酶鏊服
		/// </summary>
		/// <param name="firmCode">单位编码</param>
		/// <param name="voucherID">模板ID</param>
		/// <returns></returns>
		[WebMethod(EnableSession=true)]
		public string GetSingleVoucherTemplateByVoucherID(string firmCode,string voucherID)
		{	
			int intVoucherID;
			
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;
			// This empty DataSet is replaced by the template the facade loads for this voucher id
			// and firm code.
			VoucherTemplateData voucherTemplateData =new VoucherTemplateData();
			intVoucherID = HBBBString.GetInt(voucherID);
			try
			{
				voucherTemplateData = new VoucherTemplateSystem(connectionString).GetVoucherTemplateByVoucherID(intVoucherID,firmCode);
			}
			catch (Exception)
			{
				return null;
			}
			
			// Only the item columns are listed, because only the item table is returned.
			string itemXMLFieldsList="ItemID;VoucherID;Summary;ConsolidateItemCode;ConsolidateItemName;LenderMoney;DebtorMoney";
			
			// Exactly one template header must be found. The reply holds just the item-table XML,
			// with no <root> wrapper and no header data.
			int rowsCount=voucherTemplateData.Tables["VoucherTemplate"].Rows.Count;
			if (rowsCount==1)
			{
				
				// Items are written under a VoucherItemTemplateData root with VoucherItemTemplate
				// row elements.
				string strItemXml = CommonFunction.ConvertDataTableToXml(voucherTemplateData.Tables["VoucherItemTemplate"],"VoucherItemTemplateData","VoucherItemTemplate",itemXMLFieldsList)	;
				string resultXML=strItemXml;
				return resultXML;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Inserts a voucher template and its items from two XML lists. On success it returns the
		/// stored id, fill date and timestamp joined with "&amp;".
		/// </summary>
		[WebMethod(EnableSession=true)]
		public string InsertSingleVoucherTemplate(string firmCode,string voucherList,string voucherItemList)
		{			
			VoucherTemplateData voucherTemplateData=new VoucherTemplateData();		
	
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;

			// The item list here orders DebtorMoney before LenderMoney and has no
			// ConsolidateItemName, unlike the list the read method uses for its reply.
			string templateFieldsList="VoucherID;VoucherCode;VoucherName;FirmCode;Type;DateFill;Filler;VoucherTimeStamp";
			string templateItemFieldsList="ItemID;VoucherID;Summary;ConsolidateItemCode;DebtorMoney;LenderMoney";
			// This string carries either the error reply or the success reply.
			string errorRMForHint;
			bool boolReturn=false;
			bool boolReturnItem=false;
			boolReturn=CommonFunction.ConvertXmlToDataTable(voucherTemplateData.Tables["VoucherTemplate"],voucherList,templateFieldsList);
			boolReturnItem=CommonFunction.ConvertXmlToDataTable(voucherTemplateData.Tables["VoucherItemTemplate"],voucherItemList,templateItemFieldsList);
			// If either XML list fails to load, the method returns null before the template facade
			// is created.
			if (!boolReturn||!boolReturnItem)
			{ return null; }
			
			VoucherTemplateSystem voucherTemplateSystem =new VoucherTemplateSystem(connectionString);
			
			bool boolInsertOK=false;
			try
			{
				boolInsertOK=voucherTemplateSystem.InsertSingleVoucherTemplate(firmCode,voucherTemplateData);
				if (!boolInsertOK)
				{
					return null;
				}
			}
			catch(SELSARO.HBBB.SystemFramework.UserException.CommonException userExp)
			{
				// The template error reply adds ErrorTitle ahead of ErrorCause and ErrorResolve,
				// again with no separators between the fields.
				errorRMForHint = "Exception" + "&" + userExp.ErrorTitle + userExp.ErrorCause + userExp.ErrorResolve;
				return errorRMForHint;
			}
			catch(Exception)
			{
				return null;
			}
			
			if (voucherTemplateData!=null)
			{
				// The values are read from the first header row after the facade call. A template
				// stored with id 12 therefore replies "12&" followed by its DateFill, "&", and its
				// VoucherTimeStamp.
				string voucherIDForTemplate      =HBBBString.ToString(voucherTemplateData.Tables["VoucherTemplate"].Rows[0]["VoucherID"]);
				string dateFillForTemplate       =HBBBString.ToString(voucherTemplateData.Tables["VoucherTemplate"].Rows[0]["DateFill"]);
				string voucherTimeStampForTemplate=HBBBString.ToString(voucherTemplateData.Tables["VoucherTemplate"].Rows[0]["VoucherTimeStamp"]);
				errorRMForHint = voucherIDForTemplate + "&" + dateFillForTemplate + "&" + voucherTimeStampForTemplate;
				return errorRMForHint;
			}
			else
			{
				return null;
			}
		}

		
		/// <summary>
		/// Updates a voucher template and its items. On success it returns only the template's
		/// timestamp as a plain string.
		/// </summary>
		[WebMethod(EnableSession=true)]
		public string UpdateSingleVoucherTemplate(string firmCode,string voucherList,string voucherItemList)
		{			
			VoucherTemplateData voucherTemplateData=new VoucherTemplateData();		
			string connectionString = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connectionString == null) return null;

			string templateFieldsList="VoucherID;VoucherCode;VoucherName;FirmCode;Type;DateFill;Filler;VoucherTimeStamp";
			string templateItemFieldsList="ItemID;VoucherID;Summary;ConsolidateItemCode;DebtorMoney;LenderMoney";
			string errorRMForHint;
			bool boolReturn=false;
			bool boolReturnItem=false;
			boolReturn = CommonFunction.ConvertXmlToDataTable(voucherTemplateData.Tables["VoucherTemplate"],voucherList,templateFieldsList);
			boolReturnItem = CommonFunction.ConvertXmlToDataTable(voucherTemplateData.Tables["VoucherItemTemplate"],voucherItemList,templateItemFieldsList);
			if (!boolReturn||!boolReturnItem) {return null;}

			// The same AcceptChanges and reassign sequence as the voucher update marks the first
			// template header row Modified rather than Added.
			DataRow row=voucherTemplateData.Tables["VoucherTemplate"].Rows[0];
			int intVoucherID = HBBBString.ToInt(row["VoucherID"]);
			voucherTemplateData.Tables["VoucherTemplate"].AcceptChanges();
			row["VoucherID"] = intVoucherID;
			VoucherTemplateSystem voucherTemplateSystem =new VoucherTemplateSystem(connectionString);
			
			bool boolUpdateOK=false;
			try
			{
				// As with insert, a false result gives null and a CommonException gives an
				// "Exception&" string.
				boolUpdateOK=voucherTemplateSystem.UpdateSingleVoucherTemplate(firmCode,voucherTemplateData);
				if (!boolUpdateOK)
				{
					return null;
				}
			}
			catch(SELSARO.HBBB.SystemFramework.UserException.CommonException userExp)
			{
				errorRMForHint = "Exception" + "&" + userExp.ErrorTitle + userExp.ErrorCause + userExp.ErrorResolve;
				return errorRMForHint;
			}
			catch(Exception)
			{
				return null;
			}
			if (voucherTemplateData!=null)
			{
				// The timestamp is read from the header row after the facade call, so the client
				// receives the value as the DataSet holds it after the update.
				string voucherTimeStampForTemplate=HBBBString.ToString(voucherTemplateData.Tables["VoucherTemplate"].Rows[0]["VoucherTimeStamp"]);
				return voucherTimeStampForTemplate;
			}
			else
			{
				return null;
			}
		}
	}
}
