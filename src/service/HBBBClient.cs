/*
 * A web service for the offline client. Each web method first turns the login XML into an
 * account-database connection string through GetClientAcc, which reports any login failure as the
 * text -1. GetRelationData and GetSampleFormatlist put their result, or any error message, in a
 * UFReport element, compress it through BinTransSvr and return Base64. GetDataFromClient
 * uncompresses the client's upload and returns plain text. GetFinalXml builds one package for each
 * assigned sample, with GetPeriodList and GetPeriodStyle supplying the period data.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Xml;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.GenerateEliminationItem;
using U8Login;



namespace U8HBBB_860.HBBB.service
{
    /// <summary> 
    ///  客户端Webservice
    /// </summary>
    public class HBBBClient : SELSARO.HBBB.Web.common.WebServiceBase
    {

        #region 组件设计器生成的代码

        //Web 服务设计器所必需的
        private System.ComponentModel.IContainer components = null;

        public HBBBClient()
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
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// 获得本公司关联方数据
        /// </summary>
        /// <param name="username">登陆名</param>
        /// <param name="loginXml">登陆信息</param>
        /// <returns>本公司关联方数据表</returns>
        [WebMethod(EnableSession = true)]
        public string GetRelationData(string username, string loginXml)
        {
            string result = "";
            BinTransSvr.clsBinTransSvr bin = new BinTransSvr.clsBinTransSvrClass();

            try
            {
                string strAccConnStr = GetClientAcc(loginXml);
                // The text -1 is the marker GetClientAcc returns when login fails; it is compared
                // as a string.
                if (strAccConnStr.Equals("-1"))
                {
                    result = "<UFReport><ErrorMessage>服务器帐套链接出错，请重新确认输入的帐套信息！</ErrorMessage></UFReport>";
                }
                else
                {
                    ReportSystem system = new ReportSystem(strAccConnStr);
                    // The relation data is fetched with an empty-string argument and placed
                    // between the RelationData tags exactly as returned.
                    result = "<UFReport><RelationData>" + system.GetRelationData("") + "</RelationData></UFReport>";
                }
            }
            catch (Exception ex)
            {
                // Errors are not thrown to the client. They go inside the same envelope and
                // through the same compress-and-Base64 path as a normal result.
                result = "<UFReport><ErrorMessage>" + ex.Message + "</ErrorMessage></UFReport>";
            }

            // The text length is passed by reference together with the text, and the object that
            // comes back is cast to a byte array before encoding.
            int length = result.Length;
            byte[] bytes = (byte[])bin.CompressString(result, ref length);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 获取样表列表
        /// </summary>
        /// <param name="xmlData">样表分配信息</param>
        /// <param name="loginXml">登陆信息</param>
        /// <returns>样表列表</returns>
        [WebMethod(EnableSession = true)]
        public string GetSampleFormatlist(string xmlData, string loginXml)
        {
            string result = "";
            BinTransSvr.clsBinTransSvr bin = new BinTransSvr.clsBinTransSvrClass();
            try
            {
                //建立客户端账套
                string strAccConnStr = GetClientAcc(loginXml);
                if (strAccConnStr.Equals("-1"))
                {
                    result = "<UFReport><ErrorMessage>服务器帐套链接出错，请重新确认输入的帐套信息！</ErrorMessage></UFReport>";
                }
                else
                {
                    // GetFinalXml can return an ErrorMessage envelope instead of sample data; both
                    // are compressed the same way.
                    result = GetFinalXml(strAccConnStr, xmlData);
                }

            }
            catch (Exception ex)
            {
                result = "<UFReport><ErrorMessage>" + ex.Message + "</ErrorMessage></UFReport>";
            }

            int length = result.Length;
            byte[] bytes = (byte[])bin.CompressString(result, ref length);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 获取样表列表
        /// </summary>
        /// <param name="AccConnStr">数据库连接字符串，用于建立数据库连接</param>
        /// <param name="xmlData">样表信息</param>
        /// <returns>样表列表</returns>
        public string GetFinalXml(string AccConnStr, string xmlData)
        {
            System.Text.StringBuilder FinalXml = new StringBuilder();
            ReportSystem _reportSystem = new ReportSystem(AccConnStr);
            BinTransSvr.clsBinTransSvr bin = new BinTransSvr.clsBinTransSvrClass();

            // Each sample's .cll file is written under the system temporary folder, named by its
            // sample ID, and the same path is read back for conversion.
            string CelFilepath = System.IO.Path.GetTempPath() + "\\U8HBBB\\U8hbbbclient\\";
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(xmlData);
            // Every FirmSampleTable element in the document is handled in order. Each must contain
            // all the child elements read below; if one is missing, SelectSingleNode returns null
            // and reading InnerText throws.
            XmlNodeList SampleList = xmldoc.GetElementsByTagName("FirmSampleTable");

            for (int i = 0; i < SampleList.Count; i++)
            {
                string sampleID = "";
                string stype = "";
                string strCell = "";
                string strRefXml = "";
                System.Text.StringBuilder strData = new StringBuilder();
                System.Text.StringBuilder refXml = new StringBuilder();
                // Slots used: 1 firm name, 2 sample GUID, 3 firm code, 4 sample type, 5 sample
                // name, 6 and 7 assigning firm code and name, 8 and 9 start and end period.
                string[] PropertyArray = new string[10];
                PropertyArray[3] = SampleList[i].SelectSingleNode("FirmCode").InnerText;
                PropertyArray[1] = SampleList[i].SelectSingleNode("FirmName").InnerText;
                PropertyArray[2] = SampleList[i].SelectSingleNode("SampleGuid").InnerText;
                sampleID = SampleList[i].SelectSingleNode("SampleID").InnerText;
                PropertyArray[4] = SampleList[i].SelectSingleNode("SampleType").InnerText;
                PropertyArray[5] = SampleList[i].SelectSingleNode("SampleName").InnerText;
                PropertyArray[6] = SampleList[i].SelectSingleNode("AsignFirmCode").InnerText;
                PropertyArray[7] = SampleList[i].SelectSingleNode("AsignFirmName").InnerText;
                PropertyArray[8] = SampleList[i].SelectSingleNode("StartPeriod").InnerText;
                PropertyArray[9] = SampleList[i].SelectSingleNode("EndPeriod").InnerText;
                SampleAttribSystem _sampleAttribSystem = new SampleAttribSystem(AccConnStr);
                SampleAttribData _sampleAttribData = new SampleAttribData();
                try
                {
                    _sampleAttribData = _sampleAttribSystem.GetSampleAttribByID(Convert.ToInt32(sampleID));
                }
                catch (Exception ex)
                {
                    // Returning here drops the output already built for earlier samples, and the
                    // caller sends this envelope instead.
                    return "<UFReport><ErrorMessage>" + ex.Message + "</ErrorMessage></UFReport>";
                }
                // The first SampleAttrib row sets the period type (Y, H, S or M) that both
                // GetPeriodList and GetPeriodStyle use. A sample with no row throws here, and the
                // calling web method catches it.
                stype = Convert.ToString(_sampleAttribData.Tables["SampleAttrib"].Rows[0]["SType"]);// 是否期次化表样

                // The list is empty when either period is blank or the type is not recognised.
                // Each period whose report data is not empty adds one ReportData element.
                string period = GetPeriodList(PropertyArray[8], PropertyArray[9], stype);
                if (!period.Equals(""))
                {
                    string[] PeriodList = period.Split(System.Convert.ToChar(","));
                    for (int a = 0; a < PeriodList.Length; a++)
                    {
                        string strDataItemList = _reportSystem.GetReportDataForClient(sampleID, PropertyArray[3], PeriodList[a]);
                        if (!strDataItemList.Equals(""))
                        {
                            strData.Append("<ReportData>" + strDataItemList + "</ReportData>\n");
                        }
                    }
                }
                SampleEditSystem _sampleEditSystem = new SampleEditSystem(AccConnStr);
                SampleEditData _sampleEditData = new SampleEditData();
                _sampleEditData = _sampleEditSystem.GetSampleEditData(Convert.ToInt32(sampleID));
                for (int j = 0; j < _sampleEditData.Tables["SampleAlias"].Rows.Count; j++)
                {
                    // Each alias row becomes a SampleAlias element that holds its name and cell
                    // coordinate.
                    refXml.Append("<SampleAlias>\n    <SName>" + Convert.ToString(_sampleEditData.Tables["SampleAlias"].Rows[j]["SName"]) + "</SName>\n    <CellCoor>" + Convert.ToString(_sampleEditData.Tables["SampleAlias"].Rows[j]["CellCoor"]) + "</CellCoor>\n</SampleAlias>\n");
                }

                // The content comes from the first CellContent row and must be binary. It is
                // handed to bin as Base64 to write the .cll file, and that file is then converted
                // to workbook XML.
                byte[] byteCellVal = (byte[])_sampleEditData.Tables["CellContent"].Rows[0]["Content"];
                string Base64CellVal = Convert.ToBase64String(byteCellVal);

                bin.DownloadBinaryFile(CelFilepath + sampleID + ".cll", Base64CellVal);
                try
                {
                    CellWrapLib.CellWrapClass CellConv = new CellWrapLib.CellWrapClass();
                    strCell = CellConv.SaveToExcelXML(CelFilepath + sampleID + ".cll");
                }
                catch
                {
                    // A failed conversion ends the whole request with an error, just as a failed
                    // sample lookup does above.
                    return "<UFReport><ErrorMessage>Cell文件转换失败，请检查是否Cell文件有更改！</ErrorMessage></UFReport>";
                }

                XmlDocument tempXml = new XmlDocument();
                // The converted text must be well-formed XML; otherwise LoadXml throws out of this
                // method.
                tempXml.LoadXml(strCell);
                // A second ReportSystem on the same connection decides whether this sample is a
                // consolidation elimination table. Only such samples get extra sheets and
                // reference XML.
                ReportSystem reportsystem = new ReportSystem(AccConnStr);
                //获得合并抵销表
                if (reportsystem.IsCons(sampleID))//该报表是合并抵销表
                {
                    ReportFirmListData _firmListData = new ReportFirmListData();
                    ConsolidateItemData _conItemData = new ConsolidateItemData();

                    _firmListData = reportsystem.GetAllReportFirmList(sampleID);
                    // At least one firm must have been assigned the sample; otherwise the request
                    // ends with an error.
                    if (_firmListData.Tables["ReportFirmList"].Rows.Count == 0)
                    {
                        return "<UFReport><ErrorMessage>本样表没有已下发的公司，请联系本样表所属公司的分析人员先下发公司后在执行此操作！</ErrorMessage></UFReport>";
                    }
                    // The items are fetched with an empty string and 0 as further arguments. The
                    // firm list and items go to AdditionalSheet, which adds the invest, sell and
                    // trade sheets and builds the reference XML for them.
                    _conItemData = reportsystem.RetrieveConsolidateItemList(sampleID, "", 0);
                    AdditionalSheet additionalSheethelper = new AdditionalSheet(tempXml, _firmListData, _conItemData);
                    tempXml = additionalSheethelper.AddAdditionalSheets("invest", "sell", "trade");
                    strRefXml = additionalSheethelper.GetAdditionalRefXml("invest", "sell", "trade");
                }
                // The XML declaration and the mso-application processing instruction are removed
                // so the workbook can sit inside CellData. Inside SampleTable the order is: period
                // layout, workbook, alias references, additional references, then report data.
                FinalXml.Append("<SampleTable SampleID=\"" + sampleID + "\" SampleName=\"" + PropertyArray[5] + "\">\n" + "<CellData SampleID=\"" + sampleID + "\" SampleName=\"" + PropertyArray[5] + "\">\n" + GetPeriodStyle(stype) + "\n" + tempXml.OuterXml.Replace("<?xml version=\"1.0\"?>", "").Replace("<?mso-application progid=\"Excel.Sheet\"?>", "") + "\n" + refXml.ToString() + "\n" + strRefXml + "\n</CellData>\n" + strData.ToString() + "\n</SampleTable>");
            }
            // The relation data is fetched once, after the loop, and placed ahead of all
            // SampleTable elements.
            string DataItem = _reportSystem.GetRelationData("");
            string finalResult = "<UFReport><RelationData>" + DataItem + "</RelationData>" + FinalXml.ToString() + "</UFReport>";
            return finalResult;
        }

        /// <summary>
        /// 获得周期列表Xml格式
        /// </summary>
        /// <param name="type">样表周期类型</param>
        /// <returns>样表周期列表</returns>
        public string GetPeriodStyle(string type)
        {
            // Each style is the first day of a month, with #### standing for the year: one style
            // for Y, two for H, four for S and twelve for M.
            if (type.Equals("Y"))
            {
                return ("<Period>\n" + "<style>####-01-01</style>\n" + "</Period>\n");
            }
            else if (type.Equals("H"))
            {
                return ("<Period>\n" + "<style>####-01-01</style>\n" + "<style>####-07-01</style>\n" + "</Period>\n");
            }
            else if (type.Equals("S"))
            {
                return ("<Period>\n" + "<style>####-01-01</style>\n" + "<style>####-04-01</style>\n" + "<style>####-07-01</style>\n" + "<style>####-10-01</style>\n" + "</Period>\n");
            }
            else if (type.Equals("M"))
            {
                return ("<Period>\n" + "<style>####-01-01</style>\n" + "<style>####-02-01</style>\n" + "<style>####-03-01</style>\n" + "<style>####-04-01</style>\n" + "<style>####-05-01</style>\n" + "<style>####-06-01</style>\n" + "<style>####-07-01</style>\n" + "<style>####-08-01</style>\n" + "<style>####-09-01</style>\n" + "<style>####-10-01</style>\n" + "<style>####-11-01</style>\n" + "<style>####-12-01</style>\n" + "</Period>\n");
            }
            // An unrecognised type gives null, which string concatenation in GetFinalXml treats as
            // empty.
            return null;
        }

        /// <summary>
        /// 获得周期列表字符串格式
        /// </summary>
        /// <param name="startPeriod">样表开始周期</param>
        /// <param name="endPeriod">样表结束周期</param>
        /// <param name="type">样表周期类型</param>
        /// <returns>样表周期列表</returns>
        public string GetPeriodList(string startPeriod, string endPeriod, string type)
        {
            string periodList = "";
            // Both periods must be year-month-day separated by dashes. Blank input gives an empty
            // list, and malformed parts make Convert or DateTime throw.
            if (startPeriod.Equals("") || endPeriod.Equals(""))
                return "";
            int startYear = Convert.ToInt32((startPeriod.Split(Convert.ToChar("-")))[0]);
            int startMonth = Convert.ToInt32((startPeriod.Split(Convert.ToChar("-")))[1]);
            int startday = Convert.ToInt32((startPeriod.Split(Convert.ToChar("-")))[2]);

            int endYear = Convert.ToInt32((endPeriod.Split(Convert.ToChar("-")))[0]);
            int endMonth = Convert.ToInt32((endPeriod.Split(Convert.ToChar("-")))[1]);
            int endday = Convert.ToInt32((endPeriod.Split(Convert.ToChar("-")))[2]);

            DateTime s_DateTime = new DateTime(startYear, startMonth, startday);
            DateTime e_DateTime = new DateTime(endYear, endMonth, endday);
            string sMonth = "";
            string eMonth = "";
            // Each branch steps forward from the start by 12, 6, 3 or 1 months while the step is
            // still before the end, writes each step as year-month with day 01, and then appends
            // endPeriod. Example: type S, start in month 1 and end in month 12 of the same year.
            // The loop writes months 01, 04, 07 and 10, stops at the next January, and adds the
            // end, giving five entries.
            if (type.Equals("Y"))//年
            {
                for (int a = 0; s_DateTime.AddMonths(12 * a) < e_DateTime; a++)
                {
                    int syear = s_DateTime.AddMonths(12 * a).Year;
                    // Months below 10 get a leading zero, so every generated entry has a two-digit
                    // month.
                    if (s_DateTime.AddMonths(12 * a).Month >= 10)
                        sMonth = Convert.ToString(s_DateTime.AddMonths(12 * a).Month);
                    else
                        sMonth = "0" + Convert.ToString(s_DateTime.AddMonths(12 * a).Month);
                    periodList = periodList + syear + "-" + sMonth + "-01" + ",";
                }
                // The end period is always the last entry, even when it is not one of the steps.
                // If the start is not before the end, it is the only entry.
                periodList = periodList + endPeriod;
            }
            else if (type.Equals("H"))//半年
            {
                for (int a = 0; s_DateTime.AddMonths(6 * a) < e_DateTime; a++)
                {
                    int syear = s_DateTime.AddMonths(6 * a).Year;
                    if (s_DateTime.AddMonths(6 * a).Month >= 10)
                        eMonth = Convert.ToString(s_DateTime.AddMonths(6 * a).Month);
                    else
                        eMonth = "0" + Convert.ToString(s_DateTime.AddMonths(6 * a).Month);
                    periodList = periodList + syear + "-" + eMonth + "-01" + ",";
                }
                periodList = periodList + endPeriod;
            }
            else if (type.Equals("S"))//季度
            {
                for (int a = 0; s_DateTime.AddMonths(3 * a) < e_DateTime; a++)
                {
                    int syear = s_DateTime.AddMonths(3 * a).Year;
                    if (s_DateTime.AddMonths(3 * a).Month >= 10)
                        sMonth = Convert.ToString(s_DateTime.AddMonths(3 * a).Month);
                    else
                        sMonth = "0" + Convert.ToString(s_DateTime.AddMonths(3 * a).Month);
                    periodList = periodList + syear + "-" + sMonth + "-01" + ",";
                }
                periodList = periodList + endPeriod;
            }
            else if (type.Equals("M"))//月
            {
                for (int a = 0; s_DateTime.AddMonths(a) < e_DateTime; a++)
                {
                    int syear = s_DateTime.AddMonths(a).Year;
                    if (s_DateTime.AddMonths(a).Month >= 10)
                        eMonth = Convert.ToString(s_DateTime.AddMonths(a).Month);
                    else
                        eMonth = "0" + Convert.ToString(s_DateTime.AddMonths(a).Month);
                    periodList = periodList + syear + "-" + eMonth + "-01" + ",";
                }
                periodList = periodList + endPeriod;
            }

            // An unrecognised type leaves the list empty, so GetFinalXml fetches no report data
            // for that sample.
            return periodList;
        }

        /// <summary>
        /// 获得客户端帐套字符串
        /// </summary>
        /// <param name="loginXml">登陆信息</param>
        /// <returns>客户端账套</returns>
        public string GetClientAcc(string loginXml)
        {
            //建立客户端账套
            string server = "";
            string currentDate = "";//登入日期
            string configName = "";//系统类别 
            string cAcc = "";//账套号 
            XmlDocument xmlLoginData = new XmlDocument();
            xmlLoginData.XmlResolver = null;
            xmlLoginData.LoadXml(loginXml);
            // These four elements must exist under the root. A missing one throws outside the try
            // blocks, so the error reaches the calling web method's catch instead of becoming -1.
            server = xmlLoginData.DocumentElement.SelectSingleNode("FetchAppServer").InnerText;
            currentDate = xmlLoginData.DocumentElement.SelectSingleNode("OptDate").InnerText;
            configName = xmlLoginData.DocumentElement.SelectSingleNode("DataSourceName").InnerText;
            cAcc = xmlLoginData.DocumentElement.SelectSingleNode("AccountID").InnerText;

            clsLoginClass _loginClass = new clsLoginClass();
            SelsaRo.U8.Framework.Login.UI.clsLogin _clsLogin = new SelsaRo.U8.Framework.Login.UI.clsLogin();
            bool successed = false;

            try
            {
                // Logs in with ClientAccUser and ClientAccPassword from configuration, joining the
                // data source and account number as name@account. A false result and an exception
                // both become -1.
                successed = _clsLogin.login("CR", SELSARO.HBBB.Common.HBBBConfiguration.ClientAccUser, SELSARO.HBBB.Common.HBBBConfiguration.ClientAccPassword, server, currentDate, configName + "@" + cAcc, _loginClass.cSerial.ToString());
                if (!successed)
                {
                    return "-1";
                }
            }
            catch (Exception e)
            {
                return "-1";
            }

            SelsaRo.U8.Framework.LoginContext.UserData _userdata;
            try
            {
                _userdata = _clsLogin.GetLoginInfo();
                // The OLE DB connection string from the login is rewritten into the server, User
                // ID, Password and database form that the systems below receive.
                string strAccConnStr = CommonFunction.GetConnStrByOLEDBConnStr(_userdata.ConnString);
                return strAccConnStr;
            }
            catch (Exception e)
            {
                return "-1";
            }
        }

        /// <summary>
        /// 主表数据自动上传
        /// </summary>
        /// <param name="reportBase64Data">样表数据</param>
        /// <param name="loginXml">登陆信息</param>
        /// <returns>是否成功</returns>
        [WebMethod(EnableSession = true)]
        public string GetDataFromClient(string reportBase64Data, string loginXml)
        {
            BinTransSvr.clsBinTransSvr trans = new BinTransSvr.clsBinTransSvrClass();
            try
            {
                string strAccConnStr = GetClientAcc(loginXml);
                if (strAccConnStr.Equals("-1"))
                {
                    // Unlike the two download methods, this reply is not compressed or wrapped in
                    // UFReport; a login failure and any exception both come back as plain message
                    // text.
                    return "服务器帐套链接出错，请重新确认输入的帐套信息！";
                }
                string reportData = trans.UncompressString(reportBase64Data, reportBase64Data.Length * 256);
                return new ReportSystem(strAccConnStr).DealClientData(reportData);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
