/*
 * Prepares the working-draft definition page for one sample. On the first request it records a
 * lock on the sample and loads the sample's sheets, aliases, formulas, basic indexes, saved draft
 * definitions and invest-fetch rows. It turns these into XML strings and coordinate lists, which
 * go into hidden fields for client-side use. Page_Load drives the work, calling private builders
 * that each read named tables of a DefineDraftData or InvestFetchData set and return an XML
 * fragment or a comma list. Multiply-formula coordinates are worked out first because the alias
 * builder uses them to drop those cells; postbacks build nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data ;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using System.Resources;
using SELSARO.HBBB.Common.Resources ;
using SELSARO.HBBB.SystemFramework.UserException;
namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// DefineSampleDraft 的摘要说明。
	/// </summary>
	public class DefineSampleDraft : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button btnPrinte;
		protected System.Web.UI.WebControls.TextBox  txtFirm;
		protected System.Web.UI.WebControls.TextBox txtSample;
        /// <summary>
        /// Connection string read from the session; it is assigned only inside the non-postback
        /// branch, so it is not set during postbacks.
        /// </summary>
        private string strConn;


        /// <summary>
        /// Receives a &lt;root&gt; document holding sheet and filtered alias data, followed by the
        /// saved draft definitions when any exist.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden  txtXmlData;
        /// <summary>
        /// Holds two comma lists of cell coordinates joined by '&amp;': multiply-formula targets
        /// first, add-formula targets second.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden  txtFormulaList;
        protected System.Web.UI.HtmlControls.HtmlInputHidden  txtBasicIndexList;
        protected System.Web.UI.WebControls.Label  Label3;
        protected System.Web.UI.WebControls.Label  Label4;
        /// <summary>
        /// Holds a &lt;root&gt; document that combines the invest-fetch rows with every alias of
        /// the sample.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden  txtInvestFetchList;

        protected HtmlInputHidden txtAllAliasData;

        /// <summary>
        /// Resource manager used to look up the localized error text when the sample ID parameter
        /// is empty.
        /// </summary>
        private ResourceManager rm = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // All loading and XML building happens only on the first request, never on postbacks.
            if(!IsPostBack)
            {
                    
                    strConn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
                    //监控参数
                    string iSampleAttribID = HBBBString.ToString(Request.Params["SampleAttribID"]);
                    string iSampleGuid = HBBBString.ToString(Request.Params["SampleGUID"]);
                    string iSampleName = HBBBString.ToString(Request.Params["SampleName"]);
                    // The lock record ties the session, user, time, host and this function code to
                    // the sample; funcData carries the sample GUID, not the numeric ID.
                    LockInfo li = new LockInfo();
                    li.sessionID = this.Session.SessionID;
                    li.userName = this.GetSessionStringValue(PageBase.SESSION_USERNAME);
                    li.currentTiem = System.DateTime.Now;
                    // The client host name as reported by the server is recorded; it may be the
                    // address itself when no name is available.
                    li.hostName = Request.UserHostName;
                    li.funcCode = "DefineSampleDraft";
                    li.funcData = iSampleGuid;
                    li.operate = "正在定义此样表的工作底稿";
                    // GetSampleLock runs before the SampleAttribID check below, so moving the
                    // check changes whether a request without an ID still records a lock.
                    SELSARO.HBBB.Common.Util.Lock.GetSampleLock(li);
                    
                    string firmName = GetSessionStringValue(PageBase.SESSION_FIRMNAME);

                    bool IsDefined = false;

                    // An empty SampleAttribID stops the page with a CommonException whose cause is
                    // the localized Error.ParaIsNull text.
                    if((iSampleAttribID == "")||(iSampleAttribID.Equals(null)))
                    {
                        CommonException err = new CommonException();
                        err.ErrorCause = rm.GetString("Error.ParaIsNull");

                        throw err;
                    }
                    int iSampleID = HBBBString.ToInt(iSampleAttribID);

                    this.txtFirm.Text = firmName;
                    this.txtSample.Text = iSampleName;

                    // One DefineDraftData set supplies the SampleFormula, SampleAlias,
                    // SheetAttrib, CellContent, BasicIndex and DraftDefine tables that the helpers
                    // below read.
                    DefineDraftSystem defineSys = new DefineDraftSystem(strConn);
                    DefineDraftData data = new DefineDraftData(); 
                    data = defineSys.GetDefineSampleDraftNeedDataBySampleID(iSampleID);

                    // Multiply-formula coordinates are kept separately because the need-data XML
                    // excludes those cells from its alias list.
                    string multiplyFormula = GetFormulaStringByData(data, "Mul");
                    // Example: multiply targets B3,C4 and add target D5 give 'B3,C4&D5'; with no
                    // formula rows both sides are empty, leaving just '&'.
                    this.txtFormulaList.Value = GetFormulaStringByData(data, "Mul") + "&" + GetFormulaStringByData(data, "Add");
                    
                    string basicIndexString =GetBasicIndexStringByData(data);
                    this.txtBasicIndexList.Value = basicIndexString;
                    
                    InvestFetchData invData = new InvestFetchData();
                    InvestFetchSystem invSys = new InvestFetchSystem(strConn);
                    invData = invSys.GetInvestFetchAndConItemDataBySampleID(iSampleID);
                    
                    string allAliasData = GetAllAliasXmlString(data);
                    // Invest-fetch rows and the unfiltered alias list sit under one <root>
                    // element, so the client reads both from the same document.
                    this.txtInvestFetchList.Value = "<root>"+this.GetDefinedInvestFetchDataXmlString(invData)+ allAliasData+"</root>";

                    string xmlString;
                    // With no DraftDefine rows only the need-data fragment is sent and HasDefined
                    // stays false; otherwise the saved definitions follow it inside the same
                    // <root>.
                    if(data.Tables["DraftDefine"].Rows.Count == 0)
                    {
                        IsDefined = false;
                        xmlString	= "<root>"+  GetDefineDraftNeedDataXmlString(data, multiplyFormula)+"</root>";
                    }
                    else
                    {
                        IsDefined = true;
                        xmlString	= "<root>"+  GetDefineDraftNeedDataXmlString(data, multiplyFormula) + GetDefinedDraftDataXmlString(data)+ "</root>";
                    }
                    this.txtXmlData.Value = xmlString;

                    // The sample ID, the defined flag and the GUID are stored in the page's
                    // assistant data under the SampleAttrib section, alongside the hidden fields.
                    this.SetAssistantData("SampleAttrib","SampleID", iSampleAttribID);
                    //将样表是否定义标志放入数据区中
                    this.SetAssistantData("SampleAttrib","HasDefined",HBBBString.ToString(IsDefined));
                    //将样表的GUID放入数据区中
                    this.SetAssistantData("SampleAttrib","SampleGUID",iSampleGuid);
                    
            }
        }
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "DraftSampleList";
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
		#endregion

        /// <summary>
        /// Returns the DraftDefine table as &lt;DraftDefineData&gt; XML, or an empty string when
        /// the data set is null.
        /// </summary>
        private string GetDefinedDraftDataXmlString(DefineDraftData data)
        {
           if(data !=null)
           {
                DataTable table = data.Tables["DraftDefine"];

               string xmlString = GetDefinedDraftXmlStringAttributeTypeByTable(table);
               return xmlString;
           }
           else
           {
               return "";
           }
        }


        /// <summary>
        /// Builds an &lt;AliasData&gt; element with one &lt;Alias&gt; per SampleAlias row, taking
        /// the name from column 1 and the coordinate from column 2 by position. Unlike the filtered
        /// builder it keeps every alias and adds no SheetAttribID. Example: a row named Total at E7
        /// gives &lt;Alias SName="Total" CellCoor="E7" /&gt;.
        /// </summary>
        private string GetAllAliasXmlString(DefineDraftData data)
        {
            string allAliasName;
            string strCoor;

            DataTable aliasTable = data.Tables["SampleAlias"];
            int i = 0;
            int j;

            j = aliasTable.Rows.Count;

            XmlDocument tempDoc = new XmlDocument();

            tempDoc.LoadXml("<AliasData></AliasData>");
            XmlNode root = tempDoc.DocumentElement;

            for (i = 0; i < j; i++)
            {
                DataRow row = aliasTable.Rows[i];
                allAliasName = HBBBString.ToString(row[1]);
                strCoor = HBBBString.ToString(row[2]);
                HBBBString.ToString(row[4]);

                XmlNode node = tempDoc.CreateElement("Alias");
                XmlAttribute attribute = tempDoc.CreateAttribute("SName");
                attribute.InnerText = allAliasName;
                node.Attributes.Append(attribute);

                XmlAttribute attribute1 = tempDoc.CreateAttribute("CellCoor");
                attribute1.InnerText =strCoor;
                node.Attributes.Append(attribute1);

                root.AppendChild(node);
            }

            string xmlString = root.OuterXml;
            return xmlString;

        }

        /// <summary>
        /// Produces the sheet list followed by the filtered alias list, but only when CellContent
        /// holds exactly one row. With zero or several rows, or a null set, it returns an empty
        /// string, so an undefined sample then yields just &lt;root&gt;&lt;/root&gt;.
        /// </summary>
        private string GetDefineDraftNeedDataXmlString(DefineDraftData data, string multiplyFormula)
        {
            // Semicolon-separated column list that ConvertDataTableToXml uses for the SheetAttrib
            // table.
            string columnName = "SheetAttribID;SName;SOrder;SOrder;Symbol;CaleOrder";
            string sheetXmlString;
            string aliasXmlString;
            string result;
            if(data != null)
            {
                int sheetCount = data.Tables["CellContent"].Rows.Count;
                if(sheetCount == 1)
                {
                    sheetXmlString = CommonFunction.ConvertDataTableToXml(data.Tables["SheetAttrib"],"SheetAttribData","SheetAttrib",columnName);
                    //所有可用的样表的单元格别名数据
                    aliasXmlString= GetAliasXmlStringAttributeTypeByTable(data.Tables["SampleAlias"],multiplyFormula);
                    
                    result = sheetXmlString + aliasXmlString;
                                          
                }
                else
                {
                    result = "";
                }
                return result;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Lists aliases as &lt;Alias&gt; elements with SName, CellCoor and SheetAttribID, taken
        /// from columns 1, 2 and 4, and skips any alias whose coordinate is a multiply-formula
        /// target.
        /// </summary>
        private string GetAliasXmlStringAttributeTypeByTable(DataTable table, string multiplyFormula)
        {
            string allAliasName;
            string strCoor;
            string sheetAttribID;
            int i = 0;
            int j;

           j = table.Rows.Count;

            XmlDocument tempDoc = new XmlDocument();

            tempDoc.LoadXml("<AliasData></AliasData>");
            XmlNode root = tempDoc.DocumentElement;

            // A trailing comma lets every coordinate, including the last one in the list, be
            // matched with its own comma appended. Example: 'B3,C4' becomes 'B3,C4,'; an alias at
            // C4 looks for 'C4,' and is skipped, while one at D5 is kept.
            multiplyFormula = multiplyFormula + ",";
            for (i = 0; i < j; i++)
            {
                DataRow row = table.Rows[i];
                allAliasName = HBBBString.ToString(row[1]);
                strCoor = HBBBString.ToString(row[2]);
                sheetAttribID = HBBBString.ToString(row[4]);

                if(multiplyFormula.IndexOf(strCoor + ",") < 0)
                {
                    XmlNode node = tempDoc.CreateElement("Alias");
                    XmlAttribute attribute = tempDoc.CreateAttribute("SName");
                    attribute.InnerText = allAliasName;
                    node.Attributes.Append(attribute);

                    XmlAttribute attribute1 = tempDoc.CreateAttribute("CellCoor");
                    attribute1.InnerText =strCoor;
                    node.Attributes.Append(attribute1);

                    XmlAttribute attribute2 = tempDoc.CreateAttribute("SheetAttribID");
                    attribute2.InnerText =sheetAttribID;
                    node.Attributes.Append(attribute2);

                    root.AppendChild(node);
                }

            }


            return root.OuterXml ;
        }


        /// <summary>
        /// Turns DraftDefine rows into &lt;DraftDefine&gt; elements, one for each run of adjacent
        /// rows that share a cell coordinate in column 4. Later rows in a run only extend the first
        /// element's ColidateItem text, so rows for one cell must arrive next to each other to
        /// merge.
        /// </summary>
        private string GetDefinedDraftXmlStringAttributeTypeByTable(DataTable table)
        {
            string allAliasName;
            string strCoor;
            string showType;
            string colidateItem;
            string colidateFullItem;
            string colidateType;
            string colidatePrefix;
            string colidateDirection;

            int i = 0;
            int j;

            j = table.Rows.Count;

            XmlDocument tempDoc = new XmlDocument();

            tempDoc.LoadXml("<DraftDefineData></DraftDefineData>");
            XmlNode root = tempDoc.DocumentElement;

            // Coordinate of the previous row; comparing the current row with it is what detects a
            // continuing run.
            string temp = "";

            for (i = 0; i < j; i++)
            {
                DataRow row = table.Rows[i];
                strCoor = HBBBString.ToString(row[4]);

                // A continuing row joins columns 6 and 7 the same way a new element does, prefixed
                // with '+'. Example: a first row with 1001 and Cash gives '1001 Cash'; a following
                // row for the same cell with 1002 and Bank makes it '1001 Cash+1002 Bank'.
                if(temp == strCoor)
                {
                    colidatePrefix = HBBBString.ToString(row[6]);
                    colidateItem = HBBBString.ToString(row[7]);
                    XmlNode node = tempDoc.SelectSingleNode("/DraftDefineData/DraftDefine[@CellCoor='"+strCoor+"']");
                    if(node != null)
                    {
                        // Attributes[3] is ColidateItem because the elements are built with the
                        // attributes DraftItemName, CellCoor, ShowType, ColidateItem and
                        // ColidateDirection in that order; reordering those appends would change
                        // which attribute this index edits.
                        colidateFullItem = node.Attributes[3].Value;
                        colidateFullItem = colidateFullItem + "+"+colidatePrefix+" "+colidateItem+"";
                        node.Attributes[3].Value = colidateFullItem;
                    }

                }
                else
                {
                    allAliasName = HBBBString.ToString(row[1]);
                    showType = HBBBString.ToString(row[5]);
                    // A stored Y is sent as 1 and any other value as 0.
                    if(showType == "Y")
                        showType = "1";
                    else
                        showType = "0";

                    colidateType = HBBBString.ToString(row[6]);
                    colidatePrefix = HBBBString.ToString(row[7]);
                    colidateDirection = HBBBString.ToString(row[8]);

                    // Direction code J becomes 借 (debit) and D becomes 贷 (credit); any other value
                    // yields an empty attribute.
                    if(colidateDirection == "J")
                        colidateDirection = "借";
                    else if(colidateDirection == "D")
                        colidateDirection = "贷";
                    else
                        colidateDirection = "";

                    XmlNode node = tempDoc.CreateElement("DraftDefine");

                    XmlAttribute attribute = tempDoc.CreateAttribute("DraftItemName");
                    attribute.InnerText = allAliasName;
                    node.Attributes.Append(attribute);

                    XmlAttribute attribute1 = tempDoc.CreateAttribute("CellCoor");
                    attribute1.InnerText =strCoor;
                    node.Attributes.Append(attribute1);

                    
                    XmlAttribute attribute3 = tempDoc.CreateAttribute("ShowType");
                    attribute3.InnerText =showType;
                    node.Attributes.Append(attribute3);

                    XmlAttribute attribute4 = tempDoc.CreateAttribute("ColidateItem");
                    attribute4.InnerText = colidateType + " " +colidatePrefix;
                    node.Attributes.Append(attribute4);

                    XmlAttribute attribute5 = tempDoc.CreateAttribute("ColidateDirection");
                    attribute5.InnerText =colidateDirection;
                    node.Attributes.Append(attribute5);

                    root.AppendChild(node);
                
                }
                temp = strCoor;
            }

            return root.OuterXml;
        }

        /// <summary>
        /// Returns a comma list of the cell coordinates that formulas of one kind assign to. It
        /// parses every SampleFormula Content with FormulaClass and takes the multiply formulas, or
        /// the add formulas for type 'Add'. It then maps each formula's left side through the alias
        /// table to its coordinate.
        /// </summary>
        private string GetFormulaStringByData(DefineDraftData data, string type)
        {
            DataTable formulaTable = data.Tables["SampleFormula"];
            DataTable aliasTable = data.Tables["SampleAlias"];

            int k = formulaTable.Rows.Count;
            // With no formula rows the result is an empty string and FormulaClass is never built.
            if(k == 0) return "";

            string[] formulaString = new string [k];
            string[] singleFormula = new string[2];
            string singleFormulaString;
            string subItemResult;
            string finalResult = "";

            int i;
            DataRow formulaRow;
            for(i = 0; i < k; i++)
            {
                formulaRow = formulaTable.Rows[i];
                formulaString[i] = HBBBString.ToString(formulaRow["Content"]);
            }

            FormulaClass formula = new FormulaClass(formulaString);
            // GetArrMultiply is called for both types; for 'Add' its result is replaced by ArrAdd,
            // which is read after that call.
            string[] formulaArray = formula.GetArrMultiply();
            if(type == "Add")
            {
                formulaArray = formula.ArrAdd;
            }
            
            int index;
            // Sorting the view by SName lets Find look up an alias by its exact name; the
            // coordinate is column 2 of the matching row.
            DataView dv = new DataView(aliasTable);
            dv.Sort = "SName";


            for(int j = 0; j < formulaArray.Length; j++)
            {
                singleFormulaString = formulaArray[j];
                // Only the text before the first '=' is used. Example: 'Total=A*B' yields 'Total';
                // if SampleAlias has Total at E7, E7 is added, and a left side with no matching
                // alias is dropped.
                singleFormula = singleFormulaString.Split("=".ToCharArray());
                subItemResult = singleFormula[0];
                index = dv.Find(subItemResult);
                if(index >-1)
                {
                    subItemResult = HBBBString.ToString(dv[index][2]);

                    if(finalResult == "")
                    {
                        finalResult = subItemResult;
                    }
                    else
                    {
                        finalResult = finalResult+","+subItemResult;
                    }
                }			
            }

            return finalResult;
        }


        /// <summary>
        /// Converts the BasicIndex table to &lt;BasicIndexData&gt; XML with the listed columns, or
        /// returns an empty string when there are no rows or no data set.
        /// </summary>
        private string GetBasicIndexStringByData(DefineDraftData data)
        {
            string columnName = "BasicIndexName;BasicIndexCellCoor;BasicIndexAlias";
            string basicIndexXmlString;
            if(data != null)
            {
                if(data.Tables["BasicIndex"].Rows.Count > 0)
                {
                    basicIndexXmlString = CommonFunction.ConvertDataTableToXml(data.Tables["BasicIndex"],"BasicIndexData","BasicIndex",columnName);
                }
                else
                {
                    basicIndexXmlString = "";
                }

                return basicIndexXmlString;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Converts the InvestFetch table to InvestFetchData XML with the seven listed columns; a
        /// null set gives an empty string, and the alias list still follows it inside
        /// txtInvestFetchList.
        /// </summary>
        private string GetDefinedInvestFetchDataXmlString(InvestFetchData data)
        {
            string columnName;

            string xmlString;
            if(data!= null)
            {
                columnName = "ItemID;SampleID;ConsolidateItemCode;ConsolidateItemName;AliasName;CellCoor;Type";

                xmlString = CommonFunction.ConvertDataTableToXml(data.Tables["InvestFetch"],"InvestFetchData","InvestFetch",columnName);


                return xmlString;
            }
            else
            {
                return "";
            }


        }
	}
}
