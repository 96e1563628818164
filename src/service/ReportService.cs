/*
 * Exposes session-enabled ASMX web methods that return report, sample, surface, firm and
 * consolidation data as XML strings, and that accept XML to create or update sample data. Each
 * data method first reads the database connection string from the session under
 * SESSION_ACCCONNSTR, ignoring any connection string the caller passes. When none is stored it
 * returns "-3", or null in the fetch-template and user-function methods. Otherwise it builds a new
 * business-facade object on that connection for the single call and returns its string result or
 * the dataset's GetXml output. No state is kept between calls beyond the session, so the session
 * must hold the connection string before any method yields data.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.SystemFramework.FuncPlugin;

namespace SELSARO.HBBB.Web.service
{
	/// <summary> 
	///  快速录入、样表模式、数据审核、公司审核、
	///  高层审核、合并工作底稿、集团主表等模块的有关功能需要调用Webservice服务来获得数据，该Webservice提供数据服务。
	/// </summary>
	public class ReportService : WebServiceBase
	{

		#region 组件设计器生成的代码

		//Web 服务设计器所必需的
		private System.ComponentModel.IContainer components = null;

		public ReportService()
		{
			//CODEGEN: 该调用是 ASP.NET Web 服务设计器所必需的
			InitializeComponent();
		}

		//Web 服务设计器所必需的方法
		private void InitializeComponent() 
		{
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components check only guards the container; base.Dispose runs in every case so
			// the web service base cleanup is not skipped.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		/// <summary>
		/// 测试该Webservice的可用性用的函数
		/// </summary>
		/// <returns>"Hello World"</returns>
		[WebMethod(EnableSession=true)]
		public string HelloWorld()
		{
			return "Hello World";
		}

		/// <summary>
		/// 获得合并工作底稿的单页数据
		/// </summary>
		/// <param name="surfaceID">页面ID</param>
		/// <param name="sampleID">样表ID</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>页面数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetSampleData(string surfaceID, string sampleID, string strConnString)
		{
            // The caller's strConnString argument is overwritten by the session value, so the
            // parameter never reaches the database layer; the methods below follow the same
            // pattern.
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// Two separate ReportSystem instances are used, and the returned string is the surface
			// data XML followed directly by the sample data XML, with no wrapping element between
			// them.
			string result = new ReportSystem(strConnString).RetrieveSurfaceData(sampleID, surfaceID) +
				new ReportSystem(strConnString).RetrieveSampleData(surfaceID, sampleID);
			return result;
		}

		[WebMethod(EnableSession=true)]
		public string GetAddTableData(string sampleID, string firmCode, string period)
		{
			// Parsing happens before the session check, so a non-numeric sampleID throws
			// FormatException and a null one throws ArgumentNullException, even when no connection
			// string is stored.
			int sampleid = int.Parse(sampleID);
			string strResult = "";
            string strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			ReportSystem system = new ReportSystem(strConnString);
			// Four datasets are serialized in a fixed order (invest, sell, trade, ready rate) and
			// concatenated, so the result is a sequence of XML documents that the caller must
			// split by their root elements.
			strResult += system.RetrieveInvestData(sampleid, firmCode, period).GetXml();
			strResult += system.RetrieveSellData(sampleid, firmCode, period).GetXml();
			strResult += system.RetrieveTradeData(sampleid, firmCode, period).GetXml();
			strResult += system.RetrieveReadyRateData(sampleid, firmCode, period).GetXml();

			return strResult;
		}

		/// <summary>
		/// 获得样表中单期数据
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="retrievableFirmCode">获取数据的公司编码</param>
		/// <param name="period">期间</param>
		/// <param name="version">版本</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>取出的数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetSampleDataByPeriodAndFirmCode(string sampleID,string retrievableFirmCode,string period,string version,string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// The business layer already returns an XML string here, so it is passed through
			// unchanged.
			string result = new ReportSystem(strConnString).RetrieveSampleDataXML(sampleID, retrievableFirmCode,period, version);
			return result;
		}

		/// <summary>
		/// 获得单页数据
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="surfaceID">页面ID，如果页面ID为""取所有的单页数据</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>页面数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetSurfaceData(string sampleID, string surfaceID, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// The result is returned as produced, with no post-processing.
			string result = new ReportSystem(strConnString).RetrieveSurfaceData(sampleID, surfaceID);
			return result;
		}

		/// <summary>
		/// 获得页面坐标Alias列表
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>页面坐标Alias列表的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetCoorAliasList(string sampleID, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			string result = new ReportSystem(strConnString).RetrieveCoorAliasList(sampleID);
			return result;
		}

		/// <summary>
		/// 获得页面属性列表
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>页面属性列表的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetSheetAttribList(string sampleID, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			SampleEditData data = new SampleEditData();
			// The freshly constructed dataset is replaced by the one loaded for the parsed
			// sampleID; int.Parse throws on a non-numeric ID.
			data = new SampleEditSystem(strConnString).GetSampleEditData(int.Parse(sampleID));
			// These four columns are dropped from SheetAttrib before serialization so the XML
			// carries only the remaining attributes; DataColumnCollection.Remove throws
			// ArgumentException if any of the columns is absent.
			data.Tables["SheetAttrib"].Columns.Remove("SampleAttribID");
			data.Tables["SheetAttrib"].Columns.Remove("SOrder");
			data.Tables["SheetAttrib"].Columns.Remove("Symbol");
			data.Tables["SheetAttrib"].Columns.Remove("CaleOrder");
			data.AcceptChanges();
			return data.GetXml();
		}

		/// <summary>
		/// 获得公司列表
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="surfaceID">页面ID</param>
		/// <param name="firmCode">公司编码</param>
		/// <param name="state">下发状态</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>公司列表的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetFirmList(string sampleID, string surfaceID, string firmCode, int state, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// The firm list comes back as a dataset and is serialized with GetXml; state is passed
			// through as an integer.
			string result = new ReportSystem(strConnString).RetrieveFirmList(
										sampleID, surfaceID, firmCode, state).GetXml();
			return result;
		}

		/// <summary>
		/// 获得当前合并系统的所有公司的报表合并维度的列表
		/// </summary>
		/// <param name="sampleID">合并工作底稿模板主索引</param>
		/// <param name="surfaceID">页号ID</param>
		/// <param name="state">下发状态</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>XML格式的字符串数据格式</returns>
		[WebMethod(EnableSession=true)]
		public string GetConsolidateItemList(string sampleID, string surfaceID, int state, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// Same shape as GetFirmList but without a firm code filter.
			string result = new ReportSystem(strConnString).RetrieveConsolidateItemList(sampleID, surfaceID, state).GetXml();
			return result;
		}

		/// <summary>
		/// 新建样表数据
		/// </summary>
		/// <param name="xmlDataSet">数据集的XML格式字符串</param>
		/// <param name="sampleID">样表ID</param>
		/// <param name="xmlSurfaceData">页面数据的XML格式字符串</param>
		/// <param name="incidentXml">影响性信息XML格式字符串</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>返回消息</returns>
		[WebMethod(EnableSession=true)]
		public string NewSampleData(string xmlDataSet, string sampleID, string xmlSurfaceData, string incidentXml, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// The business layer's return message is handed back to the client unchanged.
			string result = new ReportSystem(strConnString).CreateSampleData(xmlDataSet, sampleID, xmlSurfaceData, incidentXml);
			return result;
		}

		/// <summary>
		/// 更新样表数据
		/// </summary>
		/// <param name="xmlDataSet">数据集的XML格式字符串</param>
		/// <param name="incidentXml">影响性信息XML格式字符串</param>
		/// <param name="reportNote">报告</param>
		/// <param name="consolidateString">合并数据</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <param name="reportFirmName">公司名称</param>
		[WebMethod(EnableSession=true)]
		public string UpdateSampleData(string xmlDataSet, string incidentXml, string reportNote, string consolidateString, 
										string strConnString,string reportFirmName)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			// consolidateString must hold at least four comma-separated fields in the order
			// firmCode, period, version, operationType; for example "F01,P1,V1,Add" gives firmCode
			// "F01" and operationType "Add". Fewer fields throw IndexOutOfRangeException, and
			// extra fields are ignored.
			string[] strArray = consolidateString.Split(',');
			string firmCode = strArray[0];
			string period = strArray[1];
			string version = strArray[2];
			string operationType = strArray[3];
			// The page type is taken from the session rather than from the request, so the same
			// call stores data differently depending on which page set Session["PageType"].
			string pageType = HBBBString.ToString(Session["PageType"]); // 当前3种存储类型: DataEntry(快速录入),DataAudit(数据录入),SampleTable(样表模式)
			string result = new ReportSystem(strConnString).ModifySampleData(xmlDataSet, incidentXml, 
														firmCode, period, reportNote, version, operationType, reportFirmName,pageType);
			return result;
		}

		/// <summary>
		/// 获得合并数据
		/// </summary>
		/// <param name="period">期间</param>
		/// <param name="sampleID">样表ID</param>
		/// <param name="sheetIDString">页面ID</param>
		/// <param name="aliaString">页面坐标</param>
		/// <param name="version">版本</param>
		/// <param name="strConnString">数据库连接字符串</param>
		/// <returns>合并后数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetConsolidateString(string period, string sampleID, string sheetIDString, string aliaString, 
											string version, string strConnString)
		{
            strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConnString == null)
            {
                return "-3";
            }
			string returnValue = string.Empty;
			try
			{
				returnValue = new ConsolidateSystem(strConnString).GetConsolidateString(period, sampleID, sheetIDString, 
																						aliaString, version);
				// Zero values are blanked by rewriting the text between tags, for example
				// "<C>0</C>" becomes "<C></C>" and "<C>0.00</C>" likewise. Because the match needs
				// '>' and '<' on both sides, values such as ">10<" or ">0.000<" are left intact.
				returnValue = returnValue.Replace(">0<","><");
				returnValue = returnValue.Replace(">0.00<","><");
				return returnValue;
			}
			catch (Exception thrownException)
			{
				throw thrownException;
			}
		}

		/// <summary>
		/// 获得合计表数据
		/// </summary>
		/// <param name="totalSortID">合计模板主索引</param>
		/// <param name="period">期间</param>
		/// <returns>合计表数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetTotalString(string totalSortID, string period)
		{
			string connStr = base.GetSessionStringValue(SESSION_ACCCONNSTR);
			if (connStr == null)
			{
				return "-3";
			}
			string returnValue = string.Empty;
			try
			{
				// A new TotalSystem is created per call on the session connection, and its output
				// is blanked of zeros in the same way as GetConsolidateString.
				TotalSystem totalsystem = new TotalSystem(connStr);
				returnValue = totalsystem.GetTotalDataByTotalID(totalSortID, period);
				returnValue = returnValue.Replace(">0<","><");
				returnValue = returnValue.Replace(">0.00<","><");
				return returnValue;
			}
			catch (Exception thrownException)
			{
				throw thrownException;
			}
		}

		/// <summary>
		/// 保存取数模板数据
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="templeteData">模板数据</param>
		/// <returns>处理是否成功</returns>
		[WebMethod(EnableSession=true)]
		public string SaveFetchTempleteData(string sampleID, string templeteData)
		{
			string strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
			// Unlike the report methods, this one returns null rather than "-3" when the session
			// has no connection string.
			if(strConnString == null)
			{
				return null;
			}
			string resultString = "";
			try
			{
				// Any exception from saving is turned into the literal string "exception", so
				// callers must compare against that value to detect failure.
				resultString  = new FetchTempleteSystem(strConnString).SaveFetchTemplete(sampleID, templeteData);
			}
			catch (Exception ex)
			{
				return "exception";
			}
			return resultString;
		}

		/// <summary>
		/// 获得取数模板数据
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <returns>模板数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetTempleteData(string sampleID)
		{
			string strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
			if(strConnString == null)
			{
				return null;
			}
			FetchTempleteSystem fts = new FetchTempleteSystem(strConnString);
			// The template dataset for the ID is serialized whole with GetXml.
			FetchTempleteData ftd = fts.GetFetchTempleteData(sampleID);
			return ftd.GetXml();
		}


		/// <summary>
		/// 获得通过预算、分析软件获得的数据
		/// </summary>
		/// <param name="sampleID">样表ID</param>
		/// <param name="period">期间</param>
		/// <param name="firmCode">公司编码</param>
		/// <returns>通过预算、分析软件获得的数据的XML格式字符串</returns>
		[WebMethod(EnableSession=true)]
		public string GetReportUserFuncData(string sampleID, string period, string firmCode)
		{
			string strConnString = base.GetSessionStringValue(SESSION_ACCCONNSTR);
			if(strConnString == null)
			{
				return null;
			}
			ReportSystem rs = new ReportSystem(strConnString);
			// The business layer's string is returned unchanged; a missing session connection
			// yields null instead.
			return rs.GetReportUserFuncData(sampleID, period, firmCode);
		}
	}
}
