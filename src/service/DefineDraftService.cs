/*
 * Reads and saves the draft definition of a sample sheet, exchanging it with the client as plain
 * strings. Every web method first takes the database connection string from the session and
 * returns null when it is absent. It then hands the work to DefineDraftSystem, or to
 * InvestFetchSystem, built on that connection. Reads turn the returned tables into XML, join the
 * parts with '|' and append the stored cell content as Base64. Writes go the other way: client XML
 * is parsed by attribute position into a fresh DataTable, passed to the system layer, and the
 * outcome is reported as "true", "false", an exception marker or null.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Services;
using System.Resources;
using System.ComponentModel;
using System.Data;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.Configuration;
using SELSARO.HBBB.GenerateEliminationItem.BaseDataCacheForEliminationItem;
using SELSARO.HBBB.SystemFramework.ExceptionManager;
using SELSARO.HBBB.SystemFramework.LogManager;
using SELSARO.HBBB.SystemFramework.UserException;
using System.Xml;
using SELSARO.HBBB.Common.Data.DataConvert;

namespace SELSARO.HBBB.Web.service
{
    /// <summary>
    /// Web methods share no instance state; their only common input is the connection string stored
    /// in the session under the SESSION_ACCCONNSTR key.
    /// </summary>
    public class DefineDraftService : WebServiceBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DefineDraftService()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose call; the finalizer path
            // (disposing false) leaves them alone.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            // Base cleanup runs on both the explicit and the finalizer path.
            base.Dispose(disposing);		
        }
        #endregion

        /// <summary>
        /// 根据样表ID得到指定样表的所有定义的底稿数据
        /// 返回值：数据构成为"指标定义Xml"&"|"&"界面单元格别名Xml"&"|""底稿内容；
        /// </summary>
        /// <param name="sampleID">样表ID</param>
        /// <returns>"指标定义Xml"&"|"&"界面单元格别名Xml"&"|""底稿内容，出错返回null</returns>
        [WebMethod(EnableSession = true)]
        public string GetDefineSampleDraftDataBySampleID(string sampleID)
        {
            int iSampleID = HBBBString.GetInt(sampleID);
 
            // Without a connection string in the session nothing can be read, so the method
            // returns null, the same value used for every read failure below.
            string strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConn == null)
            {
                return null;
            }

            string xmlStringSheetAttrib = "";
            string xmlStringAlias = "";
            string xmlStringContent;
            DefineDraftData defineDraftData;
            // Any exception from building the system object or from the read itself collapses into
            // a null result.
            try
            {
                DefineDraftSystem defineDraftSystem = new DefineDraftSystem(strConn);
                defineDraftData = defineDraftSystem.GetDefineSampleDraftDataBySampleID(iSampleID);
            }
            catch (Exception)
            {
                return null;
            }

            if (defineDraftData == null)
            {
                return null;
            }

            //得到表头的公式字符串
            string strFormula = GetFormulaStringByData(defineDraftData);

            // Semicolon-separated column names passed as the column-order argument to
            // ConvertDataTableToXml; the alias list on the next line plays the same role for the
            // SampleAlias table.
            string htDefineDraftTableColumnsOrder = "SheetAttribID;SName;SOrder;SOrder;Symbol;CaleOrder";
            string htAliasTableColumnsOrder = "AliasID;SName;CellCoor;SType;SheetAttribID";


            // A result is built only when exactly one CellContent row exists; zero or several rows
            // give null without converting any table.
            if (defineDraftData.Tables["CellContent"].Rows.Count == 1)
            {
                xmlStringSheetAttrib = CommonFunction.ConvertDataTableToXml(defineDraftData.Tables["SheetAttrib"], "SheetAttribData", "SheetAttrib", htDefineDraftTableColumnsOrder);
                xmlStringAlias = CommonFunction.ConvertDataTableToXml(defineDraftData.Tables["SampleAlias"], "AliasData", "Alias", htAliasTableColumnsOrder);
                // The row's binary Content column is cast to byte[] and sent as Base64 so it can
                // travel inside the '|'-delimited string.
                xmlStringContent = Convert.ToBase64String((byte[])defineDraftData.Tables["CellContent"].Rows[0]["Content"]);
                // The two XML blocks are concatenated with no separator, so the client gets three
                // '|' parts: both XML documents, then the comma-separated list from
                // GetFormulaStringByData, then the Base64 content.
                return xmlStringSheetAttrib + xmlStringAlias + "|" + strFormula + "|" + xmlStringContent;
            }

            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据样表ID得到指定样表的所有定义的底稿数据
        /// 返回值：数据构成为"指标定义Xml"&"|""底稿内容；
        /// </summary>
        /// <param name="sampleID">样表ID</param>
        /// <returns>"指标定义Xml"&"|""底稿内容，出错返回null</returns>
        [WebMethod(EnableSession = true)]
        public string GetSampleDefinedDraftDataBySampleID(string sampleID)
        {
            int iSampleID = HBBBString.GetInt(sampleID);

            string strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConn == null)
            {
                return null;
            }
            string xmlString;
            string xmlStringContent;
            DefineDraftData defineDraftData;
            try
            {
                DefineDraftSystem defineDraftSystem = new DefineDraftSystem(strConn);
                defineDraftData = defineDraftSystem.GetSampleDefinedDraftDataBySampleID(iSampleID);
            }
            catch (Exception)
            {
                return null;
            }
            DataTable dataTable;
            // The && short-circuits, so the Tables lookup is skipped when the system layer
            // returned null.
            if (defineDraftData != null && defineDraftData.Tables["CellContent"].Rows.Count == 1)
            {
                xmlStringContent = Convert.ToBase64String((byte[])defineDraftData.Tables["CellContent"].Rows[0]["Content"]);
                dataTable = defineDraftData.Tables["DraftDefine"];
                // The DraftDefine rows become DraftDefineData XML, giving a two-part result: that
                // XML, '|', then the Base64 cell content.
                xmlString = GetDefinedDraftXmlStringAttributeTypeByTable(dataTable);
                xmlString += "|" + xmlStringContent;
                return xmlString;
            }

            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// 修改指定样表下的定义的底稿
        /// </summary>
        /// <param name="sampleID">样表ID</param>
        /// <param name="defineDraftList">指标定义列表</param>
        /// <param name="strConn">连接字符串</param>
        /// <returns>true，false，exception</returns>
        [WebMethod(EnableSession = true)]
        public string UpdateSampleDefineDraftData(string sampleID, string defineDraftList, string strConn)
        {
            // Relies on the DefineDraftData constructor providing a DraftDefine table with at
            // least ten columns, which ConvertXmlToTable fills by index.
            DefineDraftData defineDraftData = new DefineDraftData();
            int iSampleID = HBBBString.ToInt(sampleID);

            // The system layer receives the session's connection string, not the strConn argument.
            string sessionConn = GetSessionStringValue(SESSION_ACCCONNSTR);
            if (sessionConn == null)
            {
                return null;
            }

            bool flag = false;
            // The client XML is parsed before the database is touched, so a reported conversion
            // failure returns "false" with nothing written.
            flag = ConvertXmlToTable(defineDraftData.Tables["DraftDefine"], defineDraftList);
            if (!flag)
            {
                return "false";
            }
            try
            {
                DefineDraftSystem defineDraftSystem = new DefineDraftSystem(sessionConn);
                flag = defineDraftSystem.UpdateSampleDefineDraftData(iSampleID, defineDraftData);
            }

            catch (Exception)
            {
                return "exception";
            }

            if (!flag)
            {
                return "false";
            }

            return "true";
        }

        /// <summary>
        /// 根据对象列表修改数据
        /// </summary>
        /// <param name="sampleID">样表ID</param>
        /// <param name="defineDraftList">样表模板定义列表</param>
        /// <param name="investFetchList">投资取数列表</param>
        /// <returns></returns>
        [WebMethod(EnableSession = true)]
        public string UpdateSampleDefineDraftAndInvestFetchData(string sampleID, string defineDraftList, string investFetchList)
        {
            DefineDraftData defineDraftData = new DefineDraftData();
            InvestFetchData investFetchData = new InvestFetchData();
            int iSampleID = HBBBString.ToInt(sampleID);

            string strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
            if (strConn == null)
            {
                return null;
            }

            // Both lists are converted before any write, so if either conversion reports failure
            // the method returns "false" and neither update runs.
            bool blnReturn = false;
            bool blnReturn1 = false;
            blnReturn = ConvertXmlToTable(defineDraftData.Tables["DraftDefine"], defineDraftList);
            blnReturn1 = ConvertInvestFetchXmlToTable(investFetchData.Tables["InvestFetch"], investFetchList);
            if (!blnReturn || !blnReturn1)
            {
                return "false";
            }

            try
            {
                DefineDraftSystem defineDraftSystem = new DefineDraftSystem(strConn);
                blnReturn = defineDraftSystem.UpdateSampleDefineDraftData(iSampleID, defineDraftData);
            }
            catch (CommonException ex)
            {
                // The client receives the "Exception&" prefix followed by the error title, cause
                // and resolution text run together with no separators.
                return "Exception&" + ex.ErrorTitle + ex.ErrorCause + ex.ErrorResolve;
            }
            catch (Exception)
            {
                // Other exceptions give null, the same value as a missing session connection.
                return null;
            }
            // This update runs whenever the draft update did not throw, even if it returned false.
            // In that case the invest fetch data can still be written while the method still
            // reports "false".
            try
            {
                InvestFetchSystem investFetchSystem = new InvestFetchSystem(strConn);
                blnReturn1 = investFetchSystem.UpdateSampleInvestFetchData(iSampleID, investFetchData);
            }
            catch (CommonException ex)
            {
                return "Exception&" + ex.ErrorTitle + ex.ErrorCause + ex.ErrorResolve;
            }
            catch (Exception)
            {
                return null;
            }
            // Either update returning false yields "false"; "true" needs both to succeed.
            if (!blnReturn)
            {
                return "false";
            }
            if (!blnReturn1)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// 根据指标定义的Table得到Xml字符串，字段类型为文本类型
        /// </summary>
        /// <param name="table">底稿定义数据表</param>
        /// <returns>底稿格式定义Xml</returns>
        private string GetDefinedDraftXmlStringAttributeTypeByTable(DataTable table)
        {
            string defineDraftID;
            string draftItemName;
            string aliasName;
            string sName;
            string cellCoor;
            string showType;
            string colidateItemCode;
            string colidateItemName;
            string colidateDirection;
            string isFormulaCell;

            // Columns are read by position 0 to 9 and written as attributes in that same order.
            // ConvertXmlToTable reads attributes back by the same positions, so this XML maps onto
            // a DraftDefine table as long as the client keeps the attribute order.
            int intLength = table.Rows.Count;

            XmlDocument xmlDoc = new XmlDocument();

            // Loading a root with an explicit end tag means an empty table returns
            // "<DraftDefineData></DraftDefineData>" rather than a self-closing element.
            xmlDoc.LoadXml("<DraftDefineData></DraftDefineData>");

            XmlNode nodeRoot = xmlDoc.DocumentElement;

            DataRow dataRow;

            for (int i = 0; i < intLength; i++)
            {
                dataRow = table.Rows[i];
                defineDraftID = HBBBString.ToString(dataRow[0]);
                draftItemName = HBBBString.ToString(dataRow[1]);
                aliasName = HBBBString.ToString(dataRow[2]);
                sName = HBBBString.ToString(dataRow[3]);
                cellCoor = HBBBString.ToString(dataRow[4]);
                showType = HBBBString.ToString(dataRow[5]);
                colidateItemCode = HBBBString.ToString(dataRow[6]);
                colidateItemName = HBBBString.ToString(dataRow[7]);
                colidateDirection = HBBBString.ToString(dataRow[8]);
                isFormulaCell = HBBBString.ToString(dataRow[9]);

                // One DraftDefine element per row, with every value held as an attribute rather
                // than a child element.
                XmlNode nodeRecord = xmlDoc.CreateElement("DraftDefine");

                XmlAttribute attributeId = xmlDoc.CreateAttribute("DraftDefineID");
                attributeId.InnerText = defineDraftID;
                nodeRecord.Attributes.Append(attributeId);

                XmlAttribute attributeItemName = xmlDoc.CreateAttribute("DraftItemName");
                attributeItemName.InnerText = draftItemName;
                nodeRecord.Attributes.Append(attributeItemName);

                XmlAttribute attributeAliasName = xmlDoc.CreateAttribute("AliasName");
                attributeAliasName.InnerText = aliasName;
                nodeRecord.Attributes.Append(attributeAliasName);

                XmlAttribute attributeSName = xmlDoc.CreateAttribute("SName");
                attributeSName.InnerText = sName;
                nodeRecord.Attributes.Append(attributeSName);

                XmlAttribute attributeCellCoor = xmlDoc.CreateAttribute("CellCoor");
                attributeCellCoor.InnerText = cellCoor;
                nodeRecord.Attributes.Append(attributeCellCoor);

                XmlAttribute attributeShowType = xmlDoc.CreateAttribute("ShowType");
                attributeShowType.InnerText = showType;
                nodeRecord.Attributes.Append(attributeShowType);

                XmlAttribute attributeColidateItemCode = xmlDoc.CreateAttribute("ColidateItemCode");
                attributeColidateItemCode.InnerText = colidateItemCode;
                nodeRecord.Attributes.Append(attributeColidateItemCode);

                XmlAttribute attributeColidateItemName = xmlDoc.CreateAttribute("ColidateItemName");
                attributeColidateItemName.InnerText = colidateItemName;
                nodeRecord.Attributes.Append(attributeColidateItemName);

                XmlAttribute attributeColidateDirection = xmlDoc.CreateAttribute("ColidateDirection");
                attributeColidateDirection.InnerText = colidateDirection;
                nodeRecord.Attributes.Append(attributeColidateDirection);

                XmlAttribute attributeIsFormulaCell = xmlDoc.CreateAttribute("IsFormulaCell");
                attributeIsFormulaCell.InnerText = isFormulaCell;
                nodeRecord.Attributes.Append(attributeIsFormulaCell);

                nodeRoot.AppendChild(nodeRecord);
            }

            // Only the root's markup is returned, with no XML declaration.
            return nodeRoot.OuterXml;
        }

        /// <summary>
        /// 根据别名的Table得到Xml字符串，字段类型为文本类型
        /// </summary>
        /// <param name="table">底稿定义所需要的别名</param>
        /// <returns>别名的XML字符串</returns>
        private string GetHAliasXmlStringAttributeTypeByTable(DataTable table)
        {
            string sName;
            string cellCoor;
            string sheetAttribID;

            // Only columns 1, 2 and 4 are read; columns 0 and 3 of the alias row are not written
            // out.
            int intLength = table.Rows.Count;

            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.LoadXml("<AliasData></AliasData>");

            XmlNode nodeRoot = xmlDoc.DocumentElement;

            DataRow dataRow;
            for (int i = 0; i < intLength; i++)
            {
                dataRow = table.Rows[i];
                sName = HBBBString.ToString(dataRow[1]);
                cellCoor = HBBBString.ToString(dataRow[2]);
                sheetAttribID = HBBBString.ToString(dataRow[4]);

                XmlNode nodeRecord = xmlDoc.CreateElement("Alias");

                XmlAttribute attributeId = xmlDoc.CreateAttribute("AliasID");
                // AliasID is always emitted as an empty attribute, whatever column 0 holds.
                attributeId.InnerText = "";
                nodeRecord.Attributes.Append(attributeId);

                XmlAttribute attributeSName = xmlDoc.CreateAttribute("SName");
                attributeSName.InnerText = sName;
                nodeRecord.Attributes.Append(attributeSName);

                XmlAttribute attributeCellCoor = xmlDoc.CreateAttribute("CellCoor");
                attributeCellCoor.InnerText = cellCoor;
                nodeRecord.Attributes.Append(attributeCellCoor);

                XmlAttribute attributeSheetAttribID = xmlDoc.CreateAttribute("SheetAttribID");
                attributeSheetAttribID.InnerText = sheetAttribID;
                nodeRecord.Attributes.Append(attributeSheetAttribID);

                nodeRoot.AppendChild(nodeRecord);
            }

            return nodeRoot.OuterXml;
        }

        /// <summary>
        /// 根据Data得到表头Formula的中文字符串
        /// </summary>
        /// <param name="data">底稿定义数据</param>
        /// <returns>公式中文字符串</returns>
        private string GetFormulaStringByData(DefineDraftData data)
        {
            // Assumes data is not null; the caller returns null before invoking this when the
            // system layer yields no data.
            DataTable dataTableFormula = data.Tables["SampleFormula"];
            DataTable dataTableAlias = data.Tables["SampleAlias"];
            // One formula string per SampleFormula row, in row order, is handed to FormulaClass.
            int intCount = dataTableFormula.Rows.Count;
            string[] strs = new string[intCount];
            string[] strsEqu = new string[2];
            string strAttri;
            string strAttriName;
            string strSName;

            string tmpSAttri = "";
            int indexID;
            DataRow dataRow;
            //得到公式
            for (int i = 0; i < intCount; i++)
            {
                dataRow = dataTableFormula.Rows[i];
                strs[i] = HBBBString.ToString(dataRow["Content"]);
            }
            FormulaClass fc = new FormulaClass(strs);
            
            string[] arrMuliply = fc.GetArrMultiply();
            DataView dvAlias = new DataView(dataTableAlias);
            // DataView.Find searches the sort key, so Sort must be set to SName before any lookup;
            // Find returns a position in the sorted view, which the indexer below uses.
            dvAlias.Sort = "SName";
            for (int i = 0; i < arrMuliply.Length; i++)
            {
                strAttri = arrMuliply[i];
                // Only the text before the first '=' is used as the alias name; for example "X=Y"
                // looks up alias "X".
                strsEqu = strAttri.Split("=".ToCharArray());
                strSName = strsEqu[0];
                indexID = dvAlias.Find(strSName);
                // Column 2 of the matching alias row is the same column
                // GetHAliasXmlStringAttributeTypeByTable reads as CellCoor. If two entries match
                // rows holding "B3" and "C5", the method returns "B3,C5".
                strAttriName = HBBBString.ToString(dvAlias[indexID][2]);
                // The first name starts the list without a leading comma; when GetArrMultiply
                // returns no entries the method returns an empty string.
                if (tmpSAttri == "")
                {
                    tmpSAttri = strAttriName;
                }
                else
                {
                    tmpSAttri = tmpSAttri + "," + strAttriName;
                }
            }
            return tmpSAttri;
        }

        /// <summary>
        /// 转换XML对象为数据表
        /// </summary>
        /// <param name="dataTable">数据表</param>
        /// <param name="xmlSource">XML源</param>
        /// <returns>成功与否</returns>
        private static bool ConvertXmlToTable(DataTable dataTable, string xmlSource)
        {
            XmlDocument xd = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched.
            xd.XmlResolver = null;
            // Malformed XML throws here; neither this method nor either caller catches it, since
            // both callers make this call before their try blocks.
            xd.LoadXml(xmlSource);
            XmlNode nodeRoot = xd.DocumentElement;

            // Each child of the root becomes one row, in document order.
            int intLength = nodeRoot.ChildNodes.Count;
            for (int i = 0; i < intLength; i++)
            {
                XmlNode xn = nodeRoot.ChildNodes[i];
                //更改了定义页，无论新旧，此ID都传1
                DataRow dataRow = dataTable.NewRow();
                dataRow[0] = 1;
                // Attributes are taken by position, so attribute 0 (the ID) is ignored and
                // attributes 1 to 9 land in columns 1 to 9. For a DraftDefine element with
                // DraftDefineID="7" and DraftItemName="a", the row gets 1 in column 0 and "a" in
                // column 1.
                dataRow[1] = HBBBString.ToString(xn.Attributes[1].InnerText);
                dataRow[2] = HBBBString.ToString(xn.Attributes[2].InnerText);
                dataRow[3] = HBBBString.ToString(xn.Attributes[3].InnerText);
                dataRow[4] = HBBBString.ToString(xn.Attributes[4].InnerText);
                dataRow[5] = HBBBString.ToString(xn.Attributes[5].InnerText);
                dataRow[6] = HBBBString.ToString(xn.Attributes[6].InnerText);
                dataRow[7] = HBBBString.ToString(xn.Attributes[7].InnerText);
                dataRow[8] = HBBBString.ToString(xn.Attributes[8].InnerText);
                dataRow[9] = HBBBString.ToString(xn.Attributes[9].InnerText);
                dataTable.Rows.Add(dataRow);
            }
            // Returns true whenever it returns at all; a failure shows up only as an exception.
            return true;
        }

        /// <summary>
        /// 转换XML对象，并且与数据表进行映射，构成数据
        /// </summary>
        /// <param name="dataTable">数据表</param>
        /// <param name="xmlSource">XmlSource源</param>
        /// <returns>成功与否</returns>
        private static bool ConvertInvestFetchXmlToTable(DataTable dataTable, string xmlSource)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.LoadXml(xmlSource);
            XmlNode nodeRoot = xd.DocumentElement;
            int intLength = nodeRoot.ChildNodes.Count;
            for (int i = 0; i < intLength; i++)
            {
                XmlNode xn = nodeRoot.ChildNodes[i];
                //更改了定义页，无论新旧，此ID都传1
                DataRow dataRow = dataTable.NewRow();
                // Column 0 is set to 1 and attribute 0 is ignored, as in ConvertXmlToTable.
                dataRow[0] = 1;
                dataRow[1] = HBBBString.ToString(xn.Attributes[1].InnerText);
                dataRow[2] = HBBBString.ToString(xn.Attributes[2].InnerText);
                // The mapping shifts by one from here: attributes 3, 4 and 5 go to columns 4, 5
                // and 6, and column 3 keeps whatever NewRow gave it. For an element with six
                // attributes, the fourth attribute lands in column 4.
                dataRow[4] = HBBBString.ToString(xn.Attributes[3].InnerText);
                dataRow[5] = HBBBString.ToString(xn.Attributes[4].InnerText);
                dataRow[6] = HBBBString.ToString(xn.Attributes[5].InnerText);
                dataTable.Rows.Add(dataRow);
            }
            // As with ConvertXmlToTable, any parse or indexing problem surfaces as an exception,
            // not as false.
            return true;
        }
    }
}
