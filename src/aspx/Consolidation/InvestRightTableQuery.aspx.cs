/*
 * Builds an XML grid on the first load and puts it in the hidden txtShowData field for the client.
 * The grid compares each subsidiary's long-term investment book value with its equity share.
 * Page_Load fetches the current user's consolidation work parameters. FillTextBox shows the header
 * fields. GetInvestRightDataXml gathers item values per firm by configured alias, the parent's
 * supplementary book value and ratio per firm, and the computed equivalent ratios.
 * GetInvestRightXmlByDataSource then joins these, using the Find helpers to look up values by firm
 * code through sorted DataViews. Every step reads the first row of the ConsolidateWorkPara table.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Resources;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;

using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DbUtil;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.GenerateEliminationItem;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;

namespace SELSARO.HBBB.Web.aspx.Consolidation
{
    /// <summary>
    /// 主要类说明: 页面的创建
    /// </summary>
    public class InvestRightTableQuery : PageBase
    {
        #region 页面控件定义

        #region 待合并样表属性
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.TextBox txtSortName;
        protected System.Web.UI.WebControls.TextBox txtPeriod;
        protected System.Web.UI.WebControls.TextBox txtParentFirmName;
        #endregion
        /// <summary>
        /// Hidden input that carries the generated investment-equity XML to the browser; it is left
        /// unset when the work parameters have no parent row.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtShowData;

        #region 页面提示信息
        protected System.Web.UI.WebControls.Label MessageLabel;
        #endregion
        #endregion
        
        protected System.Web.UI.WebControls.Label lblInvestRightTable;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label lblSortName;
        protected System.Web.UI.WebControls.Label lblParentFirmName;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.Label Label1;
        

        /// <summary>
        /// All the work happens only on the first request; postbacks do not re-query the data or
        /// rebuild the XML.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if(!IsPostBack)
            {
                #region 获得参数

                string firmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
                string userCode = HBBBString.ToString(GetSessionStringValue(SESSION_USERCODE));
                // Every back-end system on this page is opened with the accounting connection
                // string held in session.
                ConsolidateWorkParaSystem conSys = new ConsolidateWorkParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                //从后台取得数据集
                ConsolidateWorkParaData workPara = conSys.GetConsolidateWorkParaByUserCode(userCode);
                DataTable dtParentSet = workPara.Tables["ConsolidateWorkPara"];

                // With no parent row there is nothing to show, so only the message is set and the
                // text boxes and hidden XML stay empty.
                if (dtParentSet.Rows.Count == 0)
                {
                    MessageLabel.Text = "合并参数未定义！";
                    return;
                }
                    
                //表页已定义
                else
                {
                    // FillTextBox and GetInvestRightDataXml both read row 0, which the count check
                    // above ensures exists.
                    FillTextBox(workPara);
                    string xmlShow = "";
                    if (workPara != null || workPara.Tables["ConsolidateWorkPara"].Rows.Count > 0)
                    {
                        xmlShow = GetInvestRightDataXml(workPara);
                        txtShowData.Value = xmlShow;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Copies display fields from the first work-parameter row. The period shown is
        /// DuringInPage, while the queries use During. The sample type code goes through
        /// DealSampleType, so "H" shows as the half-year label.
        /// </summary>
        private void FillTextBox(ConsolidateWorkParaData workPara)
        {
            DataTable dtParentSet = workPara.Tables["ConsolidateWorkPara"];
            this.txtSampleName.Text = dtParentSet.Rows[0]["SampleName"].ToString();
            string sampleType = dtParentSet.Rows[0]["SampleType"].ToString();
            this.txtSampleType.Text = DealSampleType(sampleType);
            this.txtSortName.Text = dtParentSet.Rows[0]["SortName"].ToString();
            this.txtPeriod.Text = dtParentSet.Rows[0]["DuringInPage"].ToString();
            this.txtParentFirmName.Text = dtParentSet.Rows[0]["FatherFirmName"].ToString();
        }
        /// <summary>
        /// Collects the inputs for one sample, period and parent firm, then hands the XML layout to
        /// GetInvestRightXmlByDataSource. The subsidiary list comes from ConsolidateWorkParaSon in
        /// its row order, and that order later ties the item-value rows to the firms.
        /// </summary>
        private string GetInvestRightDataXml(ConsolidateWorkParaData workPara)
        {
            DataTable dtParentSet = workPara.Tables["ConsolidateWorkPara"];
            DataTable dtSonFirmSet = workPara.Tables["ConsolidateWorkParaSon"];
            string sampleID= dtParentSet.Rows[0]["SampleID"].ToString();
            string period = dtParentSet.Rows[0]["During"].ToString();
            string parentFirmCode = dtParentSet.Rows[0]["FatherFirmCode"].ToString();
            string parentFirmName = dtParentSet.Rows[0]["FatherFirmName"].ToString();
            string[] sonFirmList = GetSonFirmList(dtSonFirmSet);

            #region 获得后台的别名数组
            // All four aliases are empty, so DealAliasArray returns a zero-length array and the
            // alias query below receives no item aliases.
            string[] aliasArray = { "", "", "", ""};
            string[] newAliasArray = DealAliasArray(aliasArray);
            #endregion

            #region 07年新增加的
            string[] investRightItemArr;//科目名称别名数组
            string[] investRightItemNameArray;//科目名称数组
            #endregion

            #region 获得相关数据
            DataSet data = GetFourSonFirmValueByAlias(sampleID, sonFirmList, newAliasArray, period);//获得入表数据
            // Fills the two out arrays in parallel, so name i matches alias i. It returns values
            // for the same firm list, which the XML builder indexes by row position.
            DataSet appliedConsoItemData = GetAppliedConsoItemValue(sampleID,period,sonFirmList,out investRightItemNameArray,out investRightItemArr);//07年新增

            DataSet twoValueData = GetTwoFatherFirmAddTableValue(sampleID, parentFirmCode, period);//获得补充资料数据
            // Passes the whole subsidiary table so that equivalent ratios are computed over every
            // firm in the work parameters.
            EquivalentShareProportionData equitData = GetEquitRate(sampleID, period, parentFirmCode, parentFirmName, dtSonFirmSet);//获得等效持股比率

            string xml = GetInvestRightXmlByDataSource(investRightItemArr, investRightItemNameArray, appliedConsoItemData, twoValueData, equitData, dtSonFirmSet, parentFirmCode);
            return xml;
            #endregion
        }

        /// <summary>
        /// Reads the consolidation items applied to the sample from the InvestFetch table into two
        /// arrays of equal length, one for AliasName and one for ConsolidateItemName. It then
        /// queries values for every firm in firmArray by those aliases. Empty aliases stay in place
        /// so item positions remain aligned with names; the XML builder writes 0 for them. With no
        /// InvestFetch rows both arrays are empty and the grid has only its fixed columns.
        /// </summary>
        private DataSet GetAppliedConsoItemValue(string sampleID, string period, string[] firmArray, out string[] itemNameArray, out string[] itemAliasArray)
        {
            DefineDraftSystem defDraftSystem = new DefineDraftSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            //获得应用了的合并内部科目取数的数据
            InvestFetchData appliedItemData = defDraftSystem.GetInvestConsolidateItemFetchData(int.Parse(sampleID));

            int rowCount=appliedItemData.Tables["InvestFetch"].Rows.Count;

            itemAliasArray = new string[rowCount];
            itemNameArray = new string[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                itemAliasArray[i] = appliedItemData.Tables["InvestFetch"].Rows[i]["AliasName"].ToString();
                itemNameArray[i] = appliedItemData.Tables["InvestFetch"].Rows[i]["ConsolidateItemName"].ToString();
            }



            ConsolidateSystem sys = new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            DataSet valueDataSet = sys.GetSampleDataByAliasAndFirmList(sampleID, firmArray, itemAliasArray, period);


            return valueDataSet;
        }

        /// <summary>
        /// Builds the XML by string concatenation; firm and item names are escaped so markup
        /// characters in them keep the XML well formed.
        /// </summary>
        private string GetInvestRightXmlByDataSource(string[] itemAliasArray, string[] itemNameArray, DataSet appliedConsoItemData,
                                          DataSet twoValueData, EquivalentShareProportionData equitData, DataTable workParaSon,
                                          string parentFirmCode)
        {
            // Output shape: Root holds Columns, with one col per header in display order, then
            // Datas, with one Firm per subsidiary other than the parent. Each Firm lists Name,
            // InvestValue and item0 to itemN-1 matching the item columns. It then lists the total
            // and the direct and equivalent ratio, share and difference, so the child order
            // mirrors the column order.
            string strXml = "<Root>";

            strXml += "<Columns>";
            //得到投资账面值的XML部分
            strXml += "<col>长期投资帐面值</col>";

            //得到已经定义了的合并内部科目xml
            for (int j = 0; j < itemNameArray.Length; j++)
            {
                strXml += "<col>" + System.Security.SecurityElement.Escape(itemNameArray[j]) + "</col>";
            }

            strXml += "<col>权益合计</col>";
            strXml += "<col>直接持股比例(%)</col>";
            strXml += "<col>直接股权权益份额</col>";
            strXml += "<col>差额</col>";
            strXml += "<col>等效持股比率(%)</col>";
            strXml += "<col>等效股权权益份额</col>";
            strXml += "<col>差额</col>";
            strXml += "</Columns>";

            strXml += "<Datas>";
            // Counts every son row, including any row for the parent itself; that row is skipped
            // below but still uses up an index i.
            int sonFirmCount = workParaSon.Rows.Count;

            //投资明细表显示的是子子公司，而不是子公司，所以如果母公司是N级公司，而子公司有N-1级也不显示子公司。

            for (int i = 0; i < sonFirmCount; i++)
            {
                string joinFirmCode = workParaSon.Rows[i]["JoinFirmCode"].ToString();
                string joinFirmName = workParaSon.Rows[i]["JoinFirmName"].ToString();

                #region if子公司是自身则不计算此公司的权益份额和差额
                // Skipping the parent does not shift i, so row i of appliedConsoItemData still
                // belongs to this firm.
                if (joinFirmCode != parentFirmCode)
                {
                    #region 按公司从取数结果构造XML
                    //从补充资料中读出母公司给子公司的长投余额
                    string[] twoValue = FindTwoValueFromAddReport(joinFirmCode, twoValueData);
                    // Both values come back as "0" when the firm has no supplementary row or the
                    // cell is empty.
                    string investValue = twoValue[0];//从补充资料中读出的长投余额
                    string investShare = twoValue[1];//从补充资料中读出的投资比例

                    //由公司代码从此分层级公司的最末级到最高级查找等效持股比率
                    string equitValue = FindEquitProportion(joinFirmCode, equitData);

                    strXml += "<Firm>";
                    strXml += "<Name>" + System.Security.SecurityElement.Escape(joinFirmName) + "</Name>";
                    strXml += "<InvestValue>" + investValue + "</InvestValue>";//从补充资料中读出的长投余额
                    
                    // Sum of all item values for this firm; items with an empty alias add nothing.
                    double totalItemValue = 0;//存放权益合计

                    for (int j = 0; j < itemNameArray.Length; j++)
                    {
                        strXml += "<item" + j.ToString() + ">";
                        // 如果是没取得科目集数据，设定为0
                        if ("" == itemAliasArray[j])
                        {
                            strXml += "0";
                        }
                        else
                        {
                            // 从辅助表字段中取得数据
                            string itemValue = appliedConsoItemData.Tables[0].Rows[i][itemAliasArray[j]].ToString();

                            //修改点：如果不能做到省数据时报表给0的话，就要加上判断，不然会出现异常.
                            if ("" == itemValue)
                            {
                                itemValue = "0";
                            }

                            strXml += itemValue;
                            totalItemValue += Convert.ToDouble(itemValue);
                        }
                        strXml += "</item" + j.ToString() + ">";
                    }

                    // Worked example: items summing to 1000 with a direct ratio of 0.6 give a
                    // direct share of 600, and a book value of 700 leaves a direct difference of
                    // 100. An equivalent ratio of 0.45 gives 450 and a difference of 250.
                    double zhijieguquanquanyifene = (totalItemValue)*(Convert.ToDouble(investShare));//直接股权权益份额
                    double zhijiechae = Convert.ToDouble(investValue) - Convert.ToDouble(zhijieguquanquanyifene);
                    double dengxiaoguquanquanyifene = (totalItemValue)*(Convert.ToDouble(equitValue));
                    double dengxiaochae = Convert.ToDouble(investValue) - Convert.ToDouble(dengxiaoguquanquanyifene);
                    // The computed doubles are written with ToString, so their formatting follows
                    // the current culture.
                    strXml += "<quanyiheji>" + totalItemValue.ToString() + "</quanyiheji>";
                    strXml += "<zhijiechigubilv>" + investShare + "</zhijiechigubilv>";
                    strXml += "<zhijieguquanquanyifene>" + zhijieguquanquanyifene.ToString() + "</zhijieguquanquanyifene>";
                    strXml += "<zhijiechae>" + zhijiechae.ToString() + "</zhijiechae>";
                    strXml += "<dengxiaochigubilv>" + equitValue + "</dengxiaochigubilv>";
                    strXml += "<dengxiaoguquanquanyifene>" + dengxiaoguquanquanyifene.ToString() + "</dengxiaoguquanquanyifene>";
                    strXml += "<dengxiaochae>" + dengxiaochae.ToString() + "</dengxiaochae>";
                    strXml += "</Firm>";


                    #endregion
                }
                #endregion

            }

            strXml += "</Datas>";
            strXml += "</Root>";
            return strXml;
        }
        
        #region 获得别名整齐数组
        /// <summary>
        /// 获得别名
        /// </summary>
        /// <returns></returns>
        private string[] DealAliasArray(string[] OldaliasArray)
        {
            // Drops empty aliases and keeps the others in their original order, because pushing
            // from last to first and then popping reverses the order twice. Example: {"A", "",
            // "B", ""} pushes "B" then "A", and popping yields {"A", "B"}. Four empty entries give
            // a zero-length array.
            Stack stk = new Stack();
            int length = OldaliasArray.Length;
            //先进后出——排列顺序与取数结果保持一致
            for (int i = length - 1; i >= 0; i--)
            {
                if (OldaliasArray[i].ToString() != "")
                {
                    stk.Push(OldaliasArray[i].ToString());
                }
            }

           

            int leng = stk.Count;
            string[] newArray = new string[leng];
            for (int i = 0; i < leng; i++)
            {
                newArray[i] = stk.Pop().ToString();
            }
            return newArray;
        }

       

        /// <summary>
        /// Builds an attribute-based XML with XmlDocument, with one Firm element per non-parent
        /// subsidiary. Each Firm holds N0 to N3 for four item values, InvestValue and InvestShare
        /// from the supplementary data, and Equit for the equivalent ratio, each in a Value
        /// attribute. SetAttribute escapes the text itself. aliasArray needs at least four entries
        /// because FindFourValueFromReport indexes four positions.
        /// </summary>
        private string GetXmlByDataSource(DataSet fourAliasData, DataSet twoValueData, EquivalentShareProportionData equitData, string[] aliasArray, DataTable workParaSon, string parentFirmCode)
        {

            //将数据转换为XML

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Root></Root>");
            XmlElement root = doc.DocumentElement;

            //投资明细表显示的是子子公司，而不是子公司，所以如果母公司是N级公司，而子公司有N-1级也不显示子公司。

            int sonFirmCount = workParaSon.Rows.Count;

            #region 循环所有子公司并按公司从取数结果构造XML
            for (int i = 0; i < sonFirmCount; i++)
            {
                string joinFirmCode = workParaSon.Rows[i]["JoinFirmCode"].ToString();
                string joinFirmName = workParaSon.Rows[i]["JoinFirmName"].ToString();

                if (joinFirmCode != parentFirmCode)
                {
                    //构造每个公司的节点
                    XmlElement son = doc.CreateElement("Firm");
                    son.SetAttribute("Name", joinFirmName);

                    //从数据集中读出四个科目
                    string[] itemValue = FindFourValueFromReport(joinFirmCode, aliasArray, fourAliasData);

                    //按公司构造子节点
                    XmlElement[] arrNode = new XmlElement[4];
                    for (int j = 0; j < 4; j++)
                    {
                        arrNode[j] = doc.CreateElement("N" + j.ToString());
                        arrNode[j].SetAttribute("Value", itemValue[j].ToString());
                        son.AppendChild(arrNode[j]);
                    }

                    //子节点添加结束
                    //从数据集中读出补充资料中录入的两个值
                    string[] twoValue = FindTwoValueFromAddReport(joinFirmCode, twoValueData);

                    //构造该节点下补充资料的两个值的节点
                    XmlElement investValue = doc.CreateElement("InvestValue");
                    XmlElement investShare = doc.CreateElement("InvestShare");

                    investValue.SetAttribute("Value", HBBBString.ToString(twoValue[0]));
                    investShare.SetAttribute("Value", HBBBString.ToString(twoValue[1]));

                    son.AppendChild(investValue);
                    son.AppendChild(investShare);

                    //添加节点结束

                    //由公司代码从此分层级公司的最末级到最高级查找等效持股比率
                    string equitValue = FindEquitProportion(joinFirmCode, equitData);

                    //构造该节点下等效持股比率的节点
                    XmlElement equit = doc.CreateElement("Equit");

                    equit.SetAttribute("Value", equitValue);

                    son.AppendChild(equit);
                    //添加节点结束

                    //子节点添加到根节点
                    root.AppendChild(son);
                }
            }
            #endregion

            // Returns only the serialized Root element, without an XML declaration.
            return root.OuterXml;

        }
        /// <summary>
        /// Finds the firm's row by FirmCode and maps four alias slots to data columns. Each
        /// non-empty alias takes the next column, starting at 2, while an empty alias gives "0" and
        /// takes no column. For aliases {"A", "", "B", "C"} the values come from columns 2, none, 3
        /// and 4. A firm with no row gets four zeros, and empty cells also become "0".
        /// </summary>
        private string[] FindFourValueFromReport(string firmCode, string[] aliasArray, DataSet fourValueData)
        {
            string[] itemValue = new string[4];
            int index = 1;

            DataView dv = fourValueData.Tables[0].DefaultView;
            // Setting Sort changes the table's shared DefaultView. It must be set before Find,
            // which searches on the sort key and returns -1 when no row matches.
            dv.Sort = "FirmCode";

            int keyFind = dv.Find(firmCode);

            if (keyFind != -1)  //如果找到
            {
                for (int i = 0; i < 4; i++)
                {
                    if (aliasArray[i].ToString() == "")  //如果数据集中的别名为空则将该公司的该值置为零
                    {
                        itemValue[i] = "0";
                    }
                    else
                    {
                        index = index + 1;

                        itemValue[i] = HBBBString.ToString(dv[keyFind][index]);
                        if (itemValue[i] == "")
                            itemValue[i] = "0";
                    }
                }
            }
            else //如果没找到把这四个置为0
            {
                for (int i = 0; i < 4; i++)
                {
                    itemValue[i] = "0";
                }
            }

            return itemValue;

        }
        /// <summary>
        /// Looks up the firm in the supplementary data by OtherFirmCode and reads the first two
        /// columns by position as book value and investment ratio, so the query must keep that
        /// column order. Missing rows and empty cells both yield "0".
        /// </summary>
        private string[] FindTwoValueFromAddReport(string firmCode, DataSet twoValueData)
        {
            string[] towValue = new string[2];
            //在固定公司汇总表中查找账面值和持股比例
            //目标是从补充资料中读出相应的“长期投资账面值”和“投资比例”的值
            DataView dv = twoValueData.Tables[0].DefaultView;
            dv.Sort = "OtherFirmCode";

            // If several rows share the code, Find returns the index of only one of them.
            int keyFind = dv.Find(firmCode);

            
            if (keyFind != -1)  //如果找到
            {
                //从数据集中读出长期投资账面值的值
                towValue[0] = dv[keyFind][0].ToString();

                //从数据集中读出投资比例的值
                towValue[1] = dv[keyFind][1].ToString();

                if (towValue[0] == "")
                {
                    towValue[0] = "0";
                }
                if (towValue[1] == "")
                {
                    towValue[1] = "0";
                }
            }
            else //如果没找到把这两个置为0
            {
                towValue[0] = "0";
                towValue[1] = "0";
            }

            return towValue;

        }

        //由公司代码从等效持股比率数据集中找到指定公司的等效持股比率
        private string FindEquitProportion(string firmCode, EquivalentShareProportionData equitData)
        {
            // Stays empty when the firm has no row in RESTable, so the caller then receives an
            // empty string instead of a number.
            string result = "";

            DataTable dt = equitData.Tables["RESTable"];

            //对表进行视图形同的转换
            DataView dv = dt.DefaultView;
            //在其中查找otherFirmCode列值为groupUnitCode的行
            dv.Sort = "OtherFirmCode";

            int keyFind = dv.Find(firmCode);

            //根据返回在otherFirmCode列中查找groupUnitCode的索引
            if (keyFind != -1)  //如果找到
            {
                result = HBBBString.ToString(dv[keyFind]["ShareProportion"]);
            }

            return result;

        }


        private StringDictionary GetOwnerRightAliasFromDraft(string sampleID)
        {

            StringDictionary readAlias = new StringDictionary();
            return readAlias;
        }

        /// <summary>
        /// Queries the values of the given aliases for each listed firm in the given period.
        /// </summary>
        private DataSet GetFourSonFirmValueByAlias(string sampleID, string[] firmArray, string[] aliasArray, string period)
        {
            ConsolidateSystem sys = new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            DataSet valueDataSet = sys.GetSampleDataByAliasAndFirmList(sampleID, firmArray, aliasArray, period);
            return valueDataSet;
        }


        //取得补充资料
        private DataSet GetTwoFatherFirmAddTableValue(string sampleID, string parentFirmCode, string period)
        {
            // Fetches the parent firm's supplementary values per other firm.
            // FindTwoValueFromAddReport expects the first table of the result to have
            // OtherFirmCode plus the two values in columns 0 and 1.
            ConsolidateSystem sys = new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            //科目别名要从单位简表设置表中提取
            DataSet valueDataSet = sys.GetTwoSpecailValue(sampleID, parentFirmCode, period);
            return valueDataSet;
        }
        //取得等效持股比率
        private EquivalentShareProportionData  GetEquitRate(string sampleID, string period, string fatherFirmCode, string fatherFirmName, DataTable sonFirmRange)
        {
            EquivalentShareProportionData equitData = new EquivalentShareProportionData();
            // FindEquitProportion later reads the RESTable table of this result through its
            // OtherFirmCode and ShareProportion columns.
            EliminationArithmatic eliArm = new EliminationArithmatic(GetSessionStringValue(SESSION_ACCCONNSTR));
            equitData = eliArm.ComputingEquivalentShareProportion(sampleID, period, fatherFirmCode, fatherFirmName, sonFirmRange);
            return equitData;
        }

        /// <summary>
        /// Returns JoinFirmCode for each son row in row order; the position-based reads of the
        /// value data set assume this same order.
        /// </summary>
        private string [] GetSonFirmList(DataTable workPara_Son)
        {
            int count = workPara_Son.Rows.Count;
            string[] result = new string[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = workPara_Son.Rows[i]["JoinFirmCode"].ToString();
            }

            return result;
        }
        

        #endregion

        #region 样表类型转换以供显示
        /// <summary>
        /// Maps the stored type code to a display label: Y annual, H half-year, S quarterly, M
        /// monthly. Any other code, including an empty string, falls through to the daily label.
        /// </summary>
        private string DealSampleType(string sampleType)
        {
            if (sampleType.Equals("Y"))//年报
            {
                return  "年报" ;
            }
            else if (sampleType.Equals("H"))
            {
                return "半年报";
            }
            else if (sampleType.Equals("S"))
            {
                return "季报";
            }
            else if (sampleType.Equals("M"))
            {
                return "月报";
            }
            else
            {
                return "日报";
            }

        }
        #endregion
        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches Page_Load to the Load event before the base Init handling
        /// runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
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
        #endregion
    }
}
