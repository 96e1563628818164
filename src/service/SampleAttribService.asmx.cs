/*
 * Web service that lets a client read and save report definitions, their cell content, defined
 * indexes, formulas and templates. Most methods take the connection string from the session key
 * WebServiceBase.SESSION_ACCCONNSTR, return null when it is absent, and otherwise call a
 * BusinessFacade system class. Read methods turn DataSet tables into XML with
 * CommonFunction.ConvertDataTableToXml and binary cell content into Base64. They join the parts
 * with the literal separators "TimeStamp", "|" or "&", which the client must split on. Save
 * methods either take the stamp the client last read and return the stamp left after saving, or
 * return status strings such as "true", "false" and "exception".
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.Services;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.Resources.PubPage;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Util.Parse;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Initialization;
using SELSARO.HBBB.SystemFramework;

namespace SELSARO.HBBB.Web.service
{
	/// <summary>
    /// 报表属性信息查询服务
    /// </summary>
    /// 
	public class SampleAttribService : WebServiceBase
	{
		private System.ComponentModel.IContainer components = null;
		
		public SampleAttribService()
		{
			//CODEGEN: 该调用是 ASP.NET Web 服务设计器所必需的
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
 
		/// <summary>
		/// WEB服务方法：根据报表定义ID获取报表属性对象
		/// </summary>
		[WebMethod(EnableSession = true)]       
		public string GetSampleAttrib(string sampleAttribID)
		{
            int nSampleAttribID = HBBBString.GetInt(sampleAttribID);
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            // Without the session connection string the call returns null, the same value returned
            // below when no attribute data is found, so the client cannot tell these two cases
            // apart.
            if (connectionString == null)
                return null;

            string strResult="";
            
            SampleAttribData sampleAttribData = new SampleAttribSystem(connectionString)
                .GetSampleAttribByID(nSampleAttribID);

            //返回报表格式属性列
            string strSheetAttribField = "SampleAttribID;FirmCode;FirmName;SName;SType;SException;CreateFirmName;CreateTime;Memo;Apply";

            //将数据集对象转换为XML
            if (sampleAttribData != null)
            {
                // Only the columns named in strSheetAttribField, separated by semicolons, are
                // passed along with the SampleAttrib table and the names SampleAttribData and
                // SampleAttrib.
                strResult = CommonFunction.ConvertDataTableToXml(sampleAttribData.Tables["SampleAttrib"],
                    "SampleAttribData","SampleAttrib",strSheetAttribField);
                
                return strResult;
            }

            return null;           
		}

		/// <summary>
		/// WEB服务方法：根据报表定义ID获取CellContent，提供其他程序做高速的初始化用。
		/// </summary>
		[WebMethod(EnableSession = true)]  
		public string GetCellFormatXmlString(string sampleAttribID)
		{
            int nSampleAttribID;
            string sampleXmlString = string.Empty;
            nSampleAttribID = HBBBString.GetInt(sampleAttribID);

            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;

            SampleEditData sampleEditData;
            try
            {
                // Any exception while loading is caught and reported as null, the same result as a
                // missing session connection string or absent content.
                sampleEditData = new SampleEditSystem(connectionString).GetSampleEditData(nSampleAttribID);
            }
            catch (Exception)
            {
                return null;
            }
            
            if(sampleEditData != null)
            {
                // Null is returned when there is no CellContent row or its Content is DBNull;
                // otherwise only the first row's bytes are used.
                if((sampleEditData.Tables["CellContent"].Rows.Count <= 0) ||
                    sampleEditData.Tables["CellContent"].Rows[0]["Content"].Equals(System.DBNull.Value))
                    return null;

                // The binary cell content is returned as Base64; for example, bytes 01 02 03
                // become "AQID".
                sampleXmlString = System.Convert.ToBase64String((byte[])sampleEditData.Tables["CellContent"].Rows[0]["Content"]);
                
                return sampleXmlString;
            }
            
            return null;  
		}

        /// <summary>
        /// WEB服务方法：根据报表定义ID获取报表属性对象和编辑时间戳
        /// </summary>
        [WebMethod( EnableSession = true)]
        public string GetSampleEditData(string sampleAttribID, string connectionString)
        {
            int nSampleAttribID = HBBBString.GetInt(sampleAttribID);
            string accCacheConnStr = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (accCacheConnStr == null)
                return null;
            SampleAttribData sampleAttribData;
            SampleEditData sampleEditData;
            // Both loads share one try, so a failure in either returns null and no partial result
            // is used.
            try
            {
                sampleAttribData = new SampleAttribSystem(accCacheConnStr)
                                                      .GetSampleAttribByID(nSampleAttribID);
                sampleEditData = new SampleEditSystem(accCacheConnStr)
                                                      .GetSampleEditData(nSampleAttribID);
                
               

            }
            catch (Exception)
            {
                return null;
            }

            string strResult, strSheetResult;
            string strResultXml;
            string strTimeStamp = string.Empty;
            string strBase64String = string.Empty; 

            //返回报表格式属性列
            string strSheetAttribField = "SampleAttribID;FirmCode;FirmName;SName;SType;SException;CreateFirmName;CreateTime;Memo;Apply";
            //返回报表属性表格属性列
            string strSheetField = "SheetAttribID;SampleAttribID;SName;SOrder;Symbol;CaleOrder";

            // Exactly one CellContent row is required; zero or several rows return null before any
            // XML is built.
            if ((sampleAttribData == null) ||
               (sampleEditData == null) ||
               (sampleEditData.Tables["CellContent"].Rows.Count != 1) ||
               (sampleEditData.Tables["SheetAttrib"].Rows.Count < 1 && sampleEditData.Tables["CellContent"].Rows[0]["Content"].Equals(null)))
                return null;

            //将数据集对象转换为XML
            strResult = CommonFunction.ConvertDataTableToXml(sampleAttribData.Tables["SampleAttrib"],
                    "SampleAttribData", "SampleAttrib", strSheetAttribField);
            // Sheet rows are serialized the same way as the attribute row, limited to the columns
            // in strSheetField.
            strSheetResult = CommonFunction.ConvertDataTableToXml(sampleEditData.Tables["SheetAttrib"],
                    "SheetAttribData", "SheetAttrib", strSheetField);
            //取得时间戳
            strTimeStamp = HBBBString.ToString(sampleEditData.Tables["CellContent"].Rows[0]["CellContentStamp"]);
            string contentString = HBBBString.ToString(sampleEditData.Tables["CellContent"].Rows[0]["Content"]);
            // When the content converts to null or an empty string, the reply is attribute XML +
            // sheet XML + "TimeStamp" + stamp, with no "|". Otherwise "|" and the Base64 content
            // come before the stamp marker: XML parts A and S, content bytes 01 02 03 and stamp 7
            // give A + S + "|AQIDTimeStamp7".
            if (contentString == null ||
                contentString == "")
                strResultXml = strResult + strSheetResult + "TimeStamp" + strTimeStamp;
            else
            {
                byte[] btData = (byte[])sampleEditData.Tables["CellContent"].Rows[0]["Content"];
                strBase64String = System.Convert.ToBase64String(btData);
                strBase64String = strBase64String + "TimeStamp" + strTimeStamp;
                strResultXml = strResult + strSheetResult + "|" + strBase64String;
            }

            return strResultXml;
        }

        /// <summary>
        /// WEB服务方法：根据CellContent和TimeStamp保存报表定义信息
        /// </summary>
        /// <param name="sampleID"></param>
        /// <param name="xmlData"></param>
        /// <param name="timeStamp"></param>
        /// <returns>返回更新后的时间戳</returns>
        [WebMethod(EnableSession = true)]
        public string UpdateSampleEditDataByList(string sampleID, string xmlData,
                string timeStamp, string sheetList, string aliasList, string formulaList)
        {
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;
            int nSampleID = HBBBString.GetInt(sampleID);
            // A fresh typed SampleEditData is filled from the client strings; its SheetAttrib,
            // SampleAlias, SampleFormula and CellContent tables are looked up by name below.
            SampleEditData sampleEditData = new SampleEditData();

            string strSheetField = "SheetAttribID;SampleAttribID;SName;SOrder;Symbol;CaleOrder";
            string strAliasField = "AliasID;SampleAttribID;SName;CellCoor;SType";
            string strFormulaField = "FormulaID;SampleAttribID;FType;Content;UseFirmID";
           
            bool b_d1 = false;
            bool b_d2 = false;
            bool b_d3 = false;

            // Each list is converted with its own semicolon-separated column list, and each result
            // flag is kept for the check before saving.
            b_d1 = CommonFunction.ConvertXmlToDataTable(
                sampleEditData.Tables["SheetAttrib"], sheetList, strSheetField);
            b_d2 = CommonFunction.ConvertXmlToDataTable(
                sampleEditData.Tables["SampleAlias"], aliasList, strAliasField);
            b_d3 = CommonFunction.ConvertXmlToDataTable(
                sampleEditData.Tables["SampleFormula"], formulaList, strFormulaField);

            // xmlData must be valid Base64; otherwise FromBase64String throws FormatException
            // here, outside any try.
            byte[] btCellContent = System.Convert.FromBase64String(xmlData);

            DataTable dt = sampleEditData.Tables["CellContent"];
            DataRow dr;
            dr = dt.NewRow();
            dr["SampleAttribID"] = nSampleID;
            dr["Content"] = btCellContent;
            dr["CellContentStamp"] = timeStamp;

            // The added CellContent row carries the client's stamp into the update.
            dt.Rows.Add(dr);
           
            // The update runs only when all three conversions returned true; if any of them
            // failed, nothing is saved and no error is reported at this point.
            if (b_d1 != false)
            {
                if (b_d2 != false)
                {
                    if (b_d3 != false)
                    {
                        try
                        {

                            new SampleEditSystem(connectionString).UpdateSampleEditData(nSampleID, sampleEditData);
                        }
                        catch (Exception e)
                        {
                            // A failing update returns null, the same value as the unchanged-stamp
                            // case below.
                            return null;
                        }
                    }
                }
            }   
            //取得返回的时间戳
            string strTimeStamp = HBBBString.ToString(sampleEditData.Tables["CellContent"].Rows[0]["CellContentStamp"]);
            // The stamp is read back from the row added above, so a non-null result needs
            // UpdateSampleEditData to have changed that row. If the stamp still equals the
            // client's, including when the save was skipped, the method returns null.
            if (strTimeStamp.Equals(timeStamp))
            {
                return null;
            }
            else
                return strTimeStamp;

        }//UpdateSampleEditDataByList


        [WebMethod]  
        public string GetTemplateFileXmlString()
		{
            string t_sXmlString = string.Empty;//方法返回值

            // The template path is built by Server.MapPath from a relative path that points into
            // the component folder; a missing file makes the FileStream constructor throw
            // FileNotFoundException.
            string t_sFilePath = Server.MapPath("..\\component\\template.cll");
            FileStream fileStream = new FileStream(t_sFilePath, FileMode.Open, FileAccess.Read);
            if (fileStream.CanRead)
            {
                // The whole file is read into one buffer sized from its length and returned as
                // Base64; this method does not use the session.
                byte[] t_bytes = new byte[fileStream.Length];

                fileStream.Read(t_bytes, 0, (Int32)fileStream.Length);

                t_sXmlString = System.Convert.ToBase64String(t_bytes);

                return t_sXmlString;
            }
            return null;   
        }//GetTemplateFileXmlString


        /// <summary>
        /// WEB服务方法：根据报表定义ID更新定义指标
        /// </summary>
        [WebMethod( EnableSession = true)]
        public string UpdateSampleDefinedIndexData(string sampleID, string definedIndexList, string operateType)
        {
            IndexData indexData = new IndexData();
            int nSampleID = HBBBString.ToInt(sampleID);
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;
            
            bool bResult = false;

            // operateType picks the target table and columns: "Basic" fills BasicIndex and
            // "Complex" fills ComplexIndex. Any other value converts nothing and leaves bResult
            // false.
            if (operateType == "Basic")
            {

                //指标列名
                string strIndexField =
                    "BasicIndexID;SampleID;SheetID;BasicIndexName;BasicIndexCellCoor;BasicIndexAlias";

                bResult = CommonFunction.ConvertXmlToDataTable(
                indexData.Tables["BasicIndex"], definedIndexList, strIndexField);

            }
            else if (operateType == "Complex")
            {

                //指标列名
                string strIndexField =
                    "ComplexIndexID;SampleID;ComplexIndexName;ComplexIndexCellCoor;ComplexIndexAlias;IsTotal";

                bResult = CommonFunction.ConvertXmlToDataTable(
                indexData.Tables["ComplexIndex"], definedIndexList, strIndexField);
            }

            // The facade is called when the conversion succeeded or when definedIndexList is
            // exactly the empty string, so an empty list still reaches
            // UpdateSampleDefinedIndexData with the given operateType.
            if (bResult || definedIndexList == "")
            {
                try
                {
                    bResult = new IndexDefineSystem(connectionString).UpdateSampleDefinedIndexData(nSampleID, operateType, indexData);
                }
                catch (Exception e)
                {
                    return "exception";
                }
            }

            // Replies are strings: "exception" when the facade throws, "false" when the conversion
            // fails on a non-empty list or the update returns false, and "true" otherwise.
            if (!bResult)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Builds one row per child of the XML root and reads attributes by position. The first
        /// attribute is skipped; the second becomes an int in column 1 and the third and fourth
        /// become strings in columns 2 and 3. Column 0 is set to 1 and column 4 to "D". Attribute
        /// order in the XML therefore matters; malformed XML throws from LoadXml, and otherwise the
        /// method returns true.
        /// </summary>
        private static bool ConvertXmlToTable(DataTable dataTable, string xmlSource)
        {
            XmlDocument xXmlDoc = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external entities or DTDs.
            xXmlDoc.XmlResolver = null;
            xXmlDoc.LoadXml(xmlSource);

            XmlNode xRoot = xXmlDoc.DocumentElement;
            int Max = xRoot.ChildNodes.Count;
            for (int i = 0; i < Max; i++)
            {
                XmlNode xn = xRoot.ChildNodes[i];

                DataRow dr = dataTable.NewRow();

                dr[0] = 1;
                dr[1] = HBBBString.ToInt(xn.Attributes[1].InnerText);
                dr[2] = HBBBString.ToString(xn.Attributes[2].InnerText);
                dr[3] = HBBBString.ToString(xn.Attributes[3].InnerText);
                dr[4] = "D";

                dataTable.Rows.Add(dr);
            }
            return (true);
        }


        /// <summary>
        /// Uses the same positional mapping for basic-index rows: column 0 is 1, and attributes 1
        /// and 2 become ints in columns 1 and 2. Attributes 3 to 5 become strings in columns 3 to
        /// 5, the first attribute is ignored, and the method returns true after a successful parse.
        /// </summary>
        private static bool ConvertBasicIndexXmlDataToTable(DataTable dataTable, string xmlSource)
        {
            XmlDocument xXmlDoc = new XmlDocument();
            xXmlDoc.XmlResolver = null;
            xXmlDoc.LoadXml(xmlSource);

            XmlNode xRoot = xXmlDoc.DocumentElement;
            int Max = xRoot.ChildNodes.Count;
            for (int i = 0; i < Max; i++)
            {
                XmlNode xn = xRoot.ChildNodes[i];

                DataRow dr = dataTable.NewRow();

                dr[0] = 1;
                dr[1] = HBBBString.ToInt(xn.Attributes[1].InnerText);
                dr[2] = HBBBString.ToInt(xn.Attributes[2].InnerText);
                dr[3] = HBBBString.ToString(xn.Attributes[3].InnerText);
                dr[4] = HBBBString.ToString(xn.Attributes[4].InnerText);
                dr[5] = HBBBString.ToString(xn.Attributes[5].InnerText);

                dataTable.Rows.Add(dr);
            }
            return (true);
        }

        [WebMethod( EnableSession = true)]
        public string UpdateSampleFormula(string sampleID, string xmlFormulaStr)
        {
            SampleFormulaData formulaData = new SampleFormulaData();

            StringReader stringReader = new StringReader(xmlFormulaStr);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // The formula XML is read with DTDs prohibited and no resolver, so a DOCTYPE in the
            // input makes ReadXml throw; that exception is outside the try and is not turned into
            // a reply string.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            using (XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings))
            {
                formulaData.ReadXml(xmlReader);
            }
            stringReader.Close();

            // FType values sent by the client are replaced by types derived from each formula's
            // Content before saving.
            formulaData = SetRightFType(formulaData);

            bool isSuccessed;
            try
            {

                // The session connection string is passed to DefineFormulaSystem without a null
                // check; any exception from construction or from UpdateFormula becomes
                // "exception".
                string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
                DefineFormulaSystem system = new DefineFormulaSystem(connectionString);
                isSuccessed = system.UpdateFormula(sampleID, formulaData);
            }
            catch (Exception exc)
            {

                return "exception";
            }
            
            if (isSuccessed)
            { return "true"; }
             return "false";
        }


        /// <summary>
        /// Rewrites the FType column of every row in the first table in place, using
        /// CommonFunction.GetFuncType on the Content text, and returns the same object it was
        /// given; a DBNull Content reaches GetFuncType as an empty string through ToString.
        /// </summary>
        private SampleFormulaData SetRightFType(SampleFormulaData formulaData)
        {
            DataTable formulaTable = formulaData.Tables[0];
            for (int i = 0; i < formulaTable.Rows.Count; i++)
            {
                DataRow formulaRow = formulaTable.Rows[i];
                string formulaStr = formulaRow["Content"].ToString();

                string type = SELSARO.HBBB.Common.Util.CommonFunction.GetFuncType(formulaStr);

                formulaRow["FType"] = type;  
            }
            return formulaData;
        }


        #region  报表目录模板

        /// <summary>
        /// WEB服务方法：根据定义ID获取模板CellContent
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string GetSampleTemplateCellFormatXmlString(string sampleTemplateID)
        {
            int nSampleTemplateID;            
            string strContent=string.Empty;
            string result = string.Empty;
            nSampleTemplateID = HBBBString.GetInt(sampleTemplateID);

            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;

            SampleTemplateData sampleTemplateData = new SampleTemplateData();
            try
            {
                // An exception while loading becomes null, as do a missing connection string and
                // an absent template row.
                sampleTemplateData = new SampleTemplateSystem(connectionString).GetSampleTemplateDataByID(nSampleTemplateID);
            }
            catch (Exception)
            {
                return null;
            }

            if (sampleTemplateData != null)
            {
                DataTable dt = sampleTemplateData.Tables["SampleTemplate"];
                if ((dt.Rows.Count <= 0))
                    return null;

                // The reply has the form Base64 content + "&" + stamp; DBNull content gives an
                // empty first part, that is "&" followed by the stamp, while a missing row returns
                // null.
                if (dt.Rows[0]["CellContent"].Equals(System.DBNull.Value))
                    strContent = "";
                else
                    strContent = System.Convert.ToBase64String((byte[])dt.Rows[0]["CellContent"]);

                result = HBBBString.ToString(sampleTemplateData.Tables["SampleTemplate"].Rows[0]["TemplateStamp"]);

                return strContent + "&" + result;
            }

            return null;
        }

        /// <summary>
        /// WEB服务方法：根据模板ID更新模板CellContent，返回更新后的时间戳
        /// </summary>
        [WebMethod (EnableSession = true )]
        public string UpdateSampleTemplateCellContent(string sampleTemplateID, string cellContent, string templateStamp)
        {
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;
            int nSampleTemplateID = HBBBString.ToInt(sampleTemplateID);
            
            try
            {
                // cellContent is passed on as the client's string, with no Base64 decoding here,
                // and templateStamp is passed by ref, so whatever value the facade leaves in it is
                // what the method returns.
                bool b = new SampleTemplateSystem(connectionString).UpdateSampleTemplateCellContent(nSampleTemplateID, cellContent, ref templateStamp);
            }
            catch (SELSARO.HBBB.SystemFramework.UserException.CommonException e)
            {
                // A CommonException is returned as "Exception&" followed by its title, cause and
                // resolve texts joined with no separators; any other exception gives null.
                return "Exception&"+e.ErrorTitle+e.ErrorCause+e.ErrorResolve;
            }
            catch (Exception)
            {
                return null;
            }          

            return templateStamp;
        }

        [WebMethod( EnableSession = true)]
        public string InsertSampleTemplateData(string tName, string cellContent, string firmCode)
        {
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;

            bool bResult;

            // cellContent must be valid Base64; decoding happens before the try, so bad input
            // throws FormatException to the caller.
            byte[] btCellContent = System.Convert.FromBase64String(cellContent);

            SampleTemplateData sampleTemplateData = new SampleTemplateData();
            DataTable dt = sampleTemplateData.Tables["SampleTemplate"];

            DataRow dr = dt.NewRow();
            // The row is sent with SampleTemplateID "0", Type "T", CreateTime from HBBBDate.Now()
            // and an empty TemplateStamp.
            dr["SampleTemplateID"] = "0";
            dr["FirmCode"] = firmCode;
            dr["TName"] = tName;
            dr["CellContent"] = btCellContent;
            dr["Type"] = "T";
            dr["CreateTime"] = HBBBDate.Now();
            dr["TemplateStamp"] = "";
            dt.Rows.Add(dr);

            try
            {
                bResult = new SampleTemplateSystem(connectionString).InsertSampleTemplate(sampleTemplateData);
            }
            catch (SELSARO.HBBB.SystemFramework.UserException.CommonException e)
            {
                // Unlike UpdateSampleTemplateCellContent, this error reply carries only the cause
                // and resolve texts, without the title.
                return "Exception&" + e.ErrorCause+e.ErrorResolve;
            }
            catch (Exception)
            {
                return null;
            }
            // A false result and a general exception both give null; only a successful insert
            // gives "true".
            if (!bResult)
            {
                return null;
            }
            return "true";
        }

        #endregion



        /// <summary>
        /// WEB服务方法：根据报表定义ID获取CellContent和TimeStamp
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string GetSampleCellAndTimeStampData(string sampleAttribID)
        {
            int nSampleAttribID = HBBBString.GetInt(sampleAttribID);
            string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;
            
            SampleEditData sampleEditData;
            try
            {
                sampleEditData = new SampleEditSystem(connectionString)
                    .GetSampleCellAndTimeStampByID(nSampleAttribID);

            }
            catch (Exception)
            {
                return null;
            }

            // Exactly one CellContent row is required, as in GetSampleEditData.
            if ((sampleEditData == null) ||
                (sampleEditData.Tables["CellContent"].Rows.Count != 1) ||
                (sampleEditData.Tables["CellContent"].Rows[0]["Content"].Equals(null)))
                return null;

            //取得时间戳
            string strTimeStamp = HBBBString.ToString(sampleEditData.Tables["CellContent"].Rows[0]["CellContentStamp"]);
            string strResultXml;
            string strBase64String;
            string contentString = HBBBString.ToString(sampleEditData.Tables["CellContent"].Rows[0]["Content"]);
            // Empty content returns null here rather than a stamp-only reply; otherwise the reply
            // is Base64 + "TimeStamp" + stamp, so bytes 01 02 03 with stamp 7 give
            // "AQIDTimeStamp7".
            if (contentString == null ||
                contentString == "")
                return null;
            else
            {
                byte[] btData = (byte[])sampleEditData.Tables["CellContent"].Rows[0]["Content"];
                strBase64String = System.Convert.ToBase64String(btData);
                strResultXml = strBase64String + "TimeStamp" + strTimeStamp;
                return strResultXml;
            }
            
            
        }


        /// <summary>
        /// WEB服务方法：根据CellContent和TimeStamp保存报表定义信息
        /// </summary>
        /// <param name="sampleID"></param>
        /// <param name="xmlData"></param>
        /// <param name="timeStamp"></param>
        /// <returns>返回更新后的时间戳</returns>
        [WebMethod( EnableSession = true)]
        public string UpdateSampleCellByCellDataAndTimeStamp(string sampleID, string xmlData,
            string timeStamp)
        {
           string connectionString = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
            if (connectionString == null)
                return null;
            int nSampleID = HBBBString.GetInt(sampleID);

            try
            {
                // xmlData is passed on undecoded and timeStamp by ref; the method returns whatever
                // stamp the facade leaves, or null when the facade throws.
                new SampleEditSystem(connectionString).UpdateSampleCellData(nSampleID, xmlData, ref timeStamp);
            }
            catch (Exception e)
            {
                    return null;

            }

            return timeStamp;

        }

    }
}
