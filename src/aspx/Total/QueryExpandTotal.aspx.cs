/*
 * Builds, on a page's first load, an XML listing of report index values for every firm in a total
 * sort and for each selected sheet, and puts it in the hidden field txtShowData. Page_Load reads
 * the request parameters and stores them under ExpandQuery. It then loads the sort's firms and
 * stops early when there are more than 240 of them, or when some firm has no entry in the report
 * firm list. Otherwise GetShowData walks the selected sheets. For each sheet, AddSheet fetches the
 * index definitions and report data, and AssembleNodeData turns them into Firm nodes plus a Total
 * node read from the data set's last row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using System.Xml;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Total
{
	/// <summary>
	/// QueryExpandTotal 的摘要说明。
	/// </summary>
	public class QueryExpandTotal : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtShowData;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtOperFirmName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtTotalSortID;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtBZFirmName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtPeriodShow;
        protected System.Web.UI.WebControls.Label LabTitle;
        protected System.Web.UI.HtmlControls.HtmlInputButton ExportExcel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtChinesePeriod;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// All the work happens on the first request only; postbacks run none of this.
			if (!this.IsPostBack)
			{
				//操作单位名称
				string operateFirmName = this.GetSessionStringValue(SESSION_FIRMNAME);
				this.txtOperFirmName.Value = operateFirmName;
                this.txtBZFirmName.Text = operateFirmName;
                this.SetAssistantData("ExpandQuery", "BZFirmName", operateFirmName);
				//参数
				string sampleId = HBBBString.ToString(Request["SampleID"]) ;						//表样ID
				string sampleGUID = HBBBString.ToString(Request["SampleGUID"]);					//表样GUID
				string sampleType = HBBBString.ToString(Request["SampleType"]);					//表样类型
				string totalSortID = HBBBString.ToString(Request["TotalSortID"]);				//汇总类型ID
				string selectSheet = HBBBString.ToString(Request["SelectSheet"]);				//选择的表页
				string period = HBBBString.ToString(Request["Period"]);							//时间
				//存储基本查询定义节点
				this.SetAssistantData("ExpandQuery", "SampleID", sampleId);
				this.SetAssistantData("ExpandQuery", "TotalSortID", totalSortID);
				this.SetAssistantData("ExpandQuery", "Period", period);
				this.SetAssistantData("ExpandQuery", "SampleGUID", sampleGUID);
				this.SetAssistantData("ExpandQuery", "SelectSheet", selectSheet);
				this.SetAssistantData("ExpandQuery", "SampleType", sampleType);
                
				//操作单位名称
				string firmName = this.GetSessionStringValue( SESSION_FIRMNAME );
				this.SetAssistantData("ExpandQuery", "OperateFirmName", firmName);

				this.txtTotalSortID.Value = totalSortID;					//存储汇总类型ID

				//时间
				string chinesePeriod	= HBBBDate.GetChinesePeriod(period,sampleType);
				// The period text is built from period and sampleType and kept in three places:
				// the hidden field, the visible text box and the ExpandQuery data.
				this.txtChinesePeriod.Value = chinesePeriod;
				this.txtPeriodShow.Text = chinesePeriod;
				//中文时间存储到助手节点
				this.SetAssistantData("ExpandQuery", "ChinesePeriod", chinesePeriod);

				//获取参与汇总的企业清单
				TotalSystem totalSystem = new TotalSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				TotalSortData totalSortData = totalSystem.GetTotalSortByID(totalSortID);
				DataTable dtTotalSortSon = totalSortData.Tables["HB_TotalSortSon"];
				DataTable dtTotalSort = totalSortData.Tables["HB_TotalSort"];
                //企业家数大于240就是出错所有必须控制其不能超过240
                int firmCount = dtTotalSortSon.Rows.Count;
                // When the limit is exceeded, FirmCountFlag becomes "extra" and the page returns
                // before the cancel-list check, so txtShowData is not filled.
                if (firmCount > 240)
                {
                    this.SetAssistantData("ExpandQuery", "FirmCountFlag", "extra");
                    return;
                }

				//获取撤消报表的企业清单
                string cancelFirmList = this.GetCancelReportFirmList(sampleId, period, dtTotalSortSon);
                // A non-empty list means at least one firm in the sort has no row in the report
                // firm list; the page returns without setting FirmCountFlag or building any data.
                if (cancelFirmList.Length > 0)
                {
                    //存储参与汇总的且撤消了报表的企业清单
                    this.SetAssistantData("ExpandQuery", "CancelFirmList", cancelFirmList);
                    return;
                }

				string sampleName = "";
                string expandSortName = "";
				//存储汇总中的企业清单到XML节点
				if(dtTotalSort.Rows.Count >0)
				{
                    // Only the first HB_TotalSort row supplies the sort and sample names; with no
                    // rows, neither name is stored.
                    expandSortName = dtTotalSort.Rows[0]["TotalName"].ToString();
                    sampleName = dtTotalSort.Rows[0]["SampleName"].ToString();
                    this.SetAssistantData("ExpandQuery", "SampleName", sampleName);
                    this.SetAssistantData("ExpandQuery", "TotalSortName", expandSortName);
				}
				//设置企业家数是ok的
				this.SetAssistantData("ExpandQuery", "FirmCountFlag", "ok");


				//二维数组结构的企业文件清单
				string[,] firmArray = GetFirmArray(dtTotalSortSon);
				//一维企业字符串
				string firmNameStr = GetFirmStr(dtTotalSortSon);
                
				//表样名称
				string sampleNameStr = dtTotalSort.Rows[0]["SampleName"].ToString();


                // selectSheet is expected as comma-separated name:id entries, which GetShowData
                // splits into one Sheet node each.
                string showData = GetShowData(selectSheet,sampleId, period, firmArray);

				this.txtShowData.Value = showData;
			}
		}

        /// <summary>
        /// Returns the comma-joined names of the sort's firms whose FirmCode is not among the
        /// ReportFirmCode values for this sample and period, in sortSonTable row order. Example:
        /// sort firms with codes 01, 02 and 03, where 01 and 03 are reported, give just the name of
        /// firm 02. An empty result means every firm has reported.
        /// </summary>
        private string GetCancelReportFirmList(string sampleID, string period, DataTable sortSonTable)
        {
            ReportStateSystem rss = new ReportStateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            ReportFirmListData ReportFirmListData = rss.GetReportFirmList(sampleID, period);

            DataTable dtReportFirmList = ReportFirmListData.Tables["ReportFirmList"];
            // StringDictionary stores keys in lower case, so the lookup below ignores case; Add
            // throws if the same firm code appears twice in the reported list.
            System.Collections.Specialized.StringDictionary filledFirmSD = new System.Collections.Specialized.StringDictionary();
            for (int i = 0; i < dtReportFirmList.Rows.Count; i++)
            {
                string firmCode = dtReportFirmList.Rows[i]["ReportFirmCode"].ToString();
                filledFirmSD.Add(firmCode, "1");
            }
            //排除
            string possiblyCancelFirmName = "";
            for (int i = 0; i < sortSonTable.Rows.Count; i++)
            {
                string firmCode = sortSonTable.Rows[i]["FirmCode"].ToString();
                string firmName = sortSonTable.Rows[i]["FirmName"].ToString();
                if (!filledFirmSD.ContainsKey(firmCode))
                {
                    possiblyCancelFirmName += firmName + ",";
                }
            }
            if (possiblyCancelFirmName.Length > 0)
            {
                // Drops the trailing comma; an empty string is returned unchanged.
                possiblyCancelFirmName = possiblyCancelFirmName.Substring(0, possiblyCancelFirmName.Length - 1);
            }
            return possiblyCancelFirmName;
        }


        #region 生成企业数组

    

        /// <summary>
        /// Row i holds FirmCode in column 0 and FirmName in column 1, in table row order; this
        /// order later fixes the order of the Firm nodes.
        /// </summary>
        private string[,] GetFirmArray(DataTable total_son)
        {
            int firmCount = total_son.Rows.Count;
            string[,] firmArray = new string[firmCount, 2];
            for (int i = 0; i < firmCount; i++)
            {
                firmArray[i, 0] = total_son.Rows[i]["FirmCode"].ToString();
                firmArray[i, 1] = total_son.Rows[i]["FirmName"].ToString();
            }
            return firmArray;
        }

		#endregion

		#region 汇总类型中的企业清单
		//获得汇总类型中的企业清单
		private string GetFirmStr(DataTable total_son)
		{
			// Joins every FirmName with commas and trims the last comma; an empty table yields an
			// empty string.
			string firmNameStr = "";
            int rowCount = total_son.Rows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                firmNameStr = firmNameStr + total_son.Rows[i]["FirmName"].ToString() + ",";
            }
            if (firmNameStr.Length > 0)
            {
                firmNameStr = firmNameStr.Substring(0, firmNameStr.Length - 1);
            }
			return firmNameStr;
		}

		//获得企业代码数组
		private string[] GetFirmCodeArray(string[,] firmArray)
		{
			// Length on a two-dimensional array counts all elements, and GetFirmArray always makes
			// the second dimension 2, so halving gives the row count: 3 firms give Length 6 and
			// firmCount 3.
			int firmCount= firmArray.Length/2;
			string[] firmArr = new string[firmCount];
			for(int i=0;i<firmCount;i++)
			{
				firmArr[i] = firmArray[i,0];
			}
			return firmArr;
		}

		#endregion 


        #region 获得指标元数据
        /// <summary>
        /// Collects BasicIndexAlias from every BasicIndex row in row order; the same aliases name
        /// the columns requested from the report data and the columns read back in
        /// AssembleNodeData.
        /// </summary>
        private string[] GetAliasArray(IndexData index)
        {
            DataTable dtIndex = index.Tables["BasicIndex"];
            int rowCount = dtIndex.Rows.Count;
            string[] aliasArr = new string[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                aliasArr[i] = dtIndex.Rows[i]["BasicIndexAlias"].ToString();
            }

            return aliasArr;
        }
		#endregion
		#region 获得汇总数据
		private string GetShowData(string selectSheetAll,string sampleID, string period, string[,] firmArray)
		{
			#region 动态生成指标明细列表
			//生成xml
			XmlDocument doc = new XmlDocument();
			// The result is Root with one Sheet child per selected sheet, each holding its name in
			// SheetName; the serialized InnerXml is what lands in txtShowData.
			doc.LoadXml("<Root></Root>");

			XmlElement root = doc.DocumentElement;


            // Each comma-separated entry needs a colon: the text before it is the sheet name, the
            // text after it the sheet ID. For "S1:10,S2:11", two Sheet nodes are made, for IDs 10
            // and 11 in that order. An entry without a colon throws when index 1 is read.
            string[] allString = selectSheetAll.Split(',');
            int size = allString.Length;
            for (int j = 0; j < size; j++)
            {
                string sheetSelectedAll = allString[j];
                string[] sheetSelectString = sheetSelectedAll.Split(':');
                string sheetName = sheetSelectString[0];
                string selectSheet = sheetSelectString[1];
                XmlElement sheetNode = doc.CreateElement("Sheet");
                sheetNode.SetAttribute("SheetName", sheetName);

                sheetNode = this.AddSheet(sampleID, period, selectSheet, firmArray, doc, sheetNode);




                root.AppendChild(sheetNode);

            }
         
			//返回
			return doc.InnerXml;
			#endregion
		}

        /// <summary>
        /// Handles one sheet ID at a time. Its index definitions give the aliases and firmArray
        /// gives the firm codes; both go to GetReportData, and AssembleNodeData then fills
        /// sheetNode, which is returned.
        /// </summary>
        private XmlElement AddSheet(string sampleID, string period, string sheetID, string[,] firmArray, XmlDocument xml, XmlElement sheetNode)
        {
            #region 参数
            #region 根据选择的表页ID，获得相应的指标元数据
            string[] sheetIDArray = new string[] { sheetID };

            IndexData index = this.GetIndexData(sheetIDArray);
            #endregion
            #region 获得指标别名数组与企业代码数组
            string[] aliasArray = this.GetAliasArray(index);
            string[] firmCodeArray = this.GetFirmCodeArray(firmArray);
            #endregion
            #endregion

            #region 根据以上参数，获得汇总值数据
            DataSet reportTotalData = this.GetReportData(sampleID, sheetIDArray, firmCodeArray, aliasArray, period);
            #endregion

            sheetNode = this.AssembleNodeData(index, reportTotalData, xml, sheetNode, firmArray);
            return sheetNode;
        }

		//根据企业代码找出其在报表数据集中的行下标
		//若找不到，则返回-1
		private int GetReportDataRowIndexByFirmCode(string firmCode, DataSet reportData)
		{
			// Scans the first table in order, compares column 0 by an exact, case-sensitive match
			// and returns the first hit; each call is linear, so one sheet costs firms times rows.
			DataTable dtReportValue = reportData.Tables[0];
			for(int i=0;i<dtReportValue.Rows.Count;i++)
			{
				string _firmCode = dtReportValue.Rows[i][0].ToString();
				if(_firmCode.Equals(firmCode))
				{
					return i;
				}
			}
			return -1;
		}

        /// <summary>
        /// Firm nodes follow firmArray order, not data set order. Each Firm and the Total get one
        /// Index per BasicIndex row, so all of them carry the same index list.
        /// </summary>
        private XmlElement AssembleNodeData(IndexData index, DataSet reportData, XmlDocument xml, XmlElement sheetNode, string[,] firmArray)
        {
            #region 组织整理数据
            DataTable dtIndex = index.Tables["BasicIndex"];
            DataTable dtReportValue = reportData.Tables[0];
            int valueRowCount = dtReportValue.Rows.Count;	//数据集的行数(数据集是排序过的，该行数可以解释为企业家数,含最后一行的合计值)

            //遍历行数为企业家数
            int indexRowCount = dtIndex.Rows.Count;	//指标行数
            //遍历firmArray
            for (int i = 0; i < firmArray.Length / 2; i++)
            {
                string firmCode = firmArray[i, 0];
                string firmName = firmArray[i, 1];
                //创建被汇总企业的数据节点
                XmlElement tmpNode = xml.CreateElement("Firm");
                tmpNode.SetAttribute("FirmName", firmName);

                // A firm with no matching row still gets its full set of Index nodes, each with an
                // empty IndexValue, so every firm lists the same indexes.
                int rowIndex = this.GetReportDataRowIndexByFirmCode(firmCode, reportData);
                if (rowIndex >= 0)
                {
                    //改成取数据库中标准指标序列中的内容
                    //遍历指标行数
                    for (int k = 0; k < indexRowCount; k++)
                    {
                        string indexName = dtIndex.Rows[k]["BasicIndexName"].ToString();			//指标名称
                        string indexAlias = dtIndex.Rows[k]["BasicIndexAlias"].ToString();		//指标别名
                        // The alias names a column of the report data table; ToString turns a
                        // DBNull cell into an empty string.
                        string indexValue = dtReportValue.Rows[rowIndex][indexAlias].ToString();	//指标的值
                        //生成指标明细列表
                        XmlElement indexNode = xml.CreateElement("Index");
                        indexNode.SetAttribute("IndexName", indexName);
                        indexNode.SetAttribute("IndexValue", indexValue);
                        tmpNode.AppendChild(indexNode);
                    }

                }
                else //当出现企业不存在时，竟然把下一家的数据取出来了。如：表9建筑业企业第三季报县个体
                {
                    for (int k = 0; k < indexRowCount; k++)
                    {
                        string indexName = dtIndex.Rows[k]["BasicIndexName"].ToString();			//指标名称

                        //生成指标明细列表
                        XmlElement indexNode = xml.CreateElement("Index");
                        indexNode.SetAttribute("IndexName", indexName);
                        indexNode.SetAttribute("IndexValue", "");
                        tmpNode.AppendChild(indexNode);
                    }
                }
                sheetNode.AppendChild(tmpNode);
            }

            //处理合计值
            XmlElement sumNode = xml.CreateElement("Total");
            for (int j = 0; j < indexRowCount; j++)
            {
                string indexName = dtIndex.Rows[j]["BasicIndexName"].ToString();						//指标名称
                string indexAlias = dtIndex.Rows[j]["BasicIndexAlias"].ToString();						//指标别名
                // Totals come from the last row of the report data, which the code treats as the
                // sum row, and go into TotalValue rather than IndexValue.
                string indexValue = dtReportValue.Rows[valueRowCount - 1][indexAlias].ToString();	//指标的值
                XmlElement indexNode = xml.CreateElement("Index");
                indexNode.SetAttribute("IndexName", indexName);
                indexNode.SetAttribute("TotalValue", indexValue);
                sumNode.AppendChild(indexNode);
            }
            sheetNode.AppendChild(sumNode);

            return sheetNode;

            #endregion

        }
		#endregion

		#region 数据抓取函数
		//获得表样结构数据
		private IndexData GetIndexData(string[] sheetIDArray)
		{
			// Called once per sheet, and each call builds a new facade from the session connection
			// string.
			IndexDefineSystem indexDefineSystem = new IndexDefineSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			return indexDefineSystem.GetDefinedIndexDataBySheetIDList( sheetIDArray );
		}
		//获得汇总数据
		private DataSet GetReportData(string sampleID ,string[] sheetIDArray, string[] firmCodeArray, string[] aliasArray, string period)
		{
			TotalSystem totalSystem	= new TotalSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			return totalSystem.GetReportTotalData(sampleID ,sheetIDArray,firmCodeArray,aliasArray,period);
		}
		#endregion


		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion 


		#region 方法:装载本算法
		/// <summary>
		/// 装载本算法
		/// </summary>
		private void InitializeComponent() 
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion 
	}
}
