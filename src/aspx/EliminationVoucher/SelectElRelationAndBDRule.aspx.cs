/*
 * Builds, on first load, the data a page needs to pick elimination relations and their
 * balance-handling rules for the current user's consolidation work. Page_Load reads the user's
 * single work-parameter row to get the sample and instance IDs. It looks up the firm that owns the
 * sample, then loads that firm's elimination relations and the balance rules stored for the
 * sample, instance and session firm. GetRelationAndRuleXmlData merges the two tables into one XML
 * string, one element per relation built by GetRelationAndRuleXmlDocument.
 * GetFirmListItemListString flattens the joining firms into a pipe-separated string, and both
 * results land in hidden inputs.
 */
using System;
using System.Xml;
using System.Web;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using System.Data;


namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
    /// <summary>
	/// 选择抵销关系及处理规则(权益数据的)
	/// </summary>
	public class SelectElRelationAndBDRule : common.PageBase
	{

        #region 定义全局变量
        /// <summary>
        /// Resource key for the error text used when the relation lookup returns null.
        /// </summary>
        private const string GETTRADERELATEFAILED = "GetTradeRelateFailed";
        /// <summary>
        /// Error code given to CommonException when the work-parameter table has no rows.
        /// </summary>
        private const long ERROR_INSTANCEDELETE = 1090L;
        /// <summary>
        /// Supplies the localized error texts put into CommonException.ErrorCause.
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Receives the merged relation-and-rule XML built in Page_Load.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtRelationXmlData;
        /// <summary>
        /// Receives the pipe-separated joining-firm string.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtFirmList;
        protected System.Web.UI.WebControls.Label Label1;

        #endregion

        #region 事件处理函数

        #region Page_Load


        private void Page_Load(object sender, System.EventArgs e)
        {
            // All loading happens only on the first request; a postback reloads nothing.
            if (!IsPostBack)
            {
                string firmCode = this.GetSessionStringValue(SESSION_FIRMCODE);//当前执行合并汇总单户工作所属的企业
                string userCode = this.GetSessionStringValue(SESSION_USERCODE);
                string accConnStr = this.GetSessionStringValue(SESSION_ACCCONNSTR);
                string sampleID, instanceID;
                ConsolidateWorkParaSystem paraSystem = new ConsolidateWorkParaSystem(accConnStr);
                ConsolidateWorkParaData paraData = paraSystem.GetConsolidateWorkParaByUserCode(userCode);
                int paraDataRowCount = paraData.ConsolidateWorkPara.Rows.Count;
                // Exactly one work-parameter row is required for the user. Zero or several rows
                // stop the page with an error, which is what makes the Rows[0] read below valid.
                if (paraDataRowCount != 1)
                {
                    CommonException e2 = new CommonException();
                    e2.ErrorCause = rm.GetString("Info.UserEliminationWorkParaIsNull");
                    throw e2;
                }
                DataRow dr = paraData.ConsolidateWorkPara.Rows[0];
                sampleID = HBBBString.ToString(dr["SampleID"]);
                instanceID = HBBBString.ToString(dr["InstanceID"]);

                // An empty sample ID stops the page; the instance ID is not checked before
                // conversion.
                if (sampleID == "" || sampleID.Equals(null))
                {
                    CommonException e2 = new CommonException();
                    e2.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw e2;
                }
                int iSampleID = HBBBString.ToInt(sampleID);
                int iInstanceID = HBBBString.ToInt(instanceID);

                SampleAttribSystem sampleSystem = new SampleAttribSystem(accConnStr);
                SampleAttribData sampleData = sampleSystem.GetSampleAttribByID(iSampleID);

                // Assumes the sample lookup returns at least one row. The relations are scoped to
                // the firm that owns the sample, not to the session firm.
                string sampleFirmCode = HBBBString.ToString(sampleData.SampleAttrib.Rows[0]["FirmCode"]);
                if (sampleFirmCode == "" || sampleFirmCode.Equals(null))
                {
                    CommonException e2 = new CommonException();
                    e2.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw e2;
                }
                //得到可用的抵销关系。
                EliminationRelateSystem relationSystem = new EliminationRelateSystem(sampleFirmCode,
                    this.GetSessionStringValue(SESSION_ACCCONNSTR));
                // A null result counts as a failed lookup. An empty list is accepted and yields an
                // empty root element.
                EliminationRelateData relationData = relationSystem.RetrieveEliminationRelateList(-1);
                if (relationData == null)
                {
                    CommonException e2 = new CommonException();
                    e2.ErrorCause = rm.GetString(GETTRADERELATEFAILED);
                    throw e2;
                }
                //得到平衡处理规则设置的数据
                BalanceDealRuleSystem bDSystem = new BalanceDealRuleSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
                // Unlike the relations, the rules are filtered by the session firm as well as by
                // sample and instance.
                BalanceDealRuleData bDRule = bDSystem.GetBalanceDealRuleDataBySampleAndInstanceID(iSampleID, iInstanceID, firmCode);
                
                this.txtRelationXmlData.Value = GetRelationAndRuleXmlData(relationData, bDRule);
                // Reuses the work-parameter data already checked above, so the empty-table check
                // inside GetFirmListItemListString cannot fire on this path.
                this.txtFirmList.Value = this.GetFirmListItemListString(paraData);

            }
        }

        /// <summary>
        /// 作用：执行合并汇总时计算机构列表
        /// </summary>
        private string GetFirmListItemListString(ConsolidateWorkParaData paraData)
        {
            DataTable tbPara = paraData.ConsolidateWorkPara;
            DataTable tbchild = paraData.ConsolidateWorkParaSon;
            //主体表被删除
            if (tbPara.Rows.Count == 0)
            {
                // An empty main table means the work parameters have no instance row; the page
                // stops with the error code above.
                CommonException e = new CommonException(ERROR_INSTANCEDELETE);
                throw e;
            }

            // The list always starts with this placeholder item, and each joining firm appends
            // "|code name". E.g. rows (01, A) and (02, B) give the placeholder followed by "|01
            // A|02 B"; with no joining firms only the placeholder is returned.
            string ret = "无";
            int joinFirmCount = tbchild.Rows.Count;
            string joinFirmCode = "";
            string joinFirmName = "";
            for(int i=0;i<joinFirmCount;i++)
			{
				joinFirmCode = HBBBString.ToString(tbchild.Rows[i]["JoinFirmCode"]);
				joinFirmName = HBBBString.ToString(tbchild.Rows[i]["JoinFirmName"]);
                ret = ret + "|" + joinFirmCode + " " + joinFirmName;
			}
            
            return ret;
        }

        /// <summary>
        /// Produces a root element with one EliminationRelate child per relation row, in the
        /// relation table's order, filled from the matching rule when one exists.
        /// </summary>
        private string GetRelationAndRuleXmlData(EliminationRelateData relationData, BalanceDealRuleData bDRuleData)
        {
            DataTable relationTable = relationData.EliminationRelate;
            DataTable ruleTable = bDRuleData.BalanceDealRule;
            string sXmlSource = "<root></root>";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sXmlSource);
            string relationID;
            string relationName;
            string oldTag;
            string firmCode;
            string firmName;
            string balanceRule;
            string isInclude;
            int ruleRowCount = ruleTable.Rows.Count;

            for (int i = 0; i < relationTable.Rows.Count; i++)
            {
                DataRow dr = relationTable.Rows[i];
                relationID = HBBBString.ToString(dr["EliminationRelateID"]);
                relationName = HBBBString.ToString(dr["EliminationRelateName"]);
                isInclude = HBBBString.ToString(dr["IsInclude"]);

                // The relation's IsInclude text is compared with "False" (bool.ToString()). A
                // match becomes "T" and anything else, an empty value included, becomes "F"; a
                // matching rule row below replaces this value.
                if (isInclude == false.ToString())
                {
                    isInclude = "T";
                }
                else
                {
                    isInclude = "F";
                }

                // With no rules at all, every relation is written with IsOld "0" and empty rule
                // fields.
                if (ruleRowCount > 0)
                {
                    DataView dv = ruleTable.DefaultView;
                    // FindRows searches on the sort key, so the view must be sorted on
                    // EliminationRelateID before the lookup.
                    dv.Sort = "EliminationRelateID";
                    DataRowView[] drv = dv.FindRows(relationID);
                    if (drv.Length > 0)
                    {
                        // Only the first matching rule row is used. IsOld "1" marks a relation
                        // that already has a saved rule, and that rule's own IsInclude overrides
                        // the value derived above.
                        oldTag = "1";
                        firmCode = HBBBString.ToString(drv[0]["PriorityFirmCode"]);
                        firmName = HBBBString.ToString(drv[0]["PriorityFirmName"]);
                        balanceRule = HBBBString.ToString(drv[0]["BalanceRule"]);
                        isInclude = HBBBString.ToString(drv[0]["IsInclude"]);
                        xmlDoc = GetRelationAndRuleXmlDocument(
                            xmlDoc, relationID, relationName, oldTag, firmCode, firmName, balanceRule, isInclude);
                    }
                    else
                    {
                        oldTag = "0";
                        xmlDoc = GetRelationAndRuleXmlDocument(
                            xmlDoc, relationID, relationName, oldTag, "", "", "", isInclude);
                    }
                }
                else
                {
                    oldTag = "0";
                    xmlDoc = GetRelationAndRuleXmlDocument(
                        xmlDoc, relationID, relationName, oldTag, "", "", "", isInclude);
                }
            }

            // Returned as the serialized markup of the whole document, root element included.
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Appends one EliminationRelate element under the root with six attributes in a fixed
        /// order and returns the same document it was given. PriorityFirm joins code and name with
        /// a space, so a relation without a rule gets a single space there.
        /// </summary>
        private XmlDocument GetRelationAndRuleXmlDocument(
            XmlDocument xmlDom, string eLID, string eLName, string isOld, string firmCode,
            string firmName, string balanceRule, string isInclude)
        {
            XmlNode root = xmlDom.DocumentElement;
            XmlNode node = xmlDom.CreateElement("EliminationRelate");

            XmlAttribute att_ID = xmlDom.CreateAttribute("ID");
            att_ID.Value = eLID;

            XmlAttribute att_Name = xmlDom.CreateAttribute("Name");
            att_Name.Value = eLName;

            XmlAttribute att_IsOld = xmlDom.CreateAttribute("IsOld");
            att_IsOld.Value = isOld;

            XmlAttribute att_PriorityFirm = xmlDom.CreateAttribute("PriorityFirm");
            att_PriorityFirm.Value = firmCode + " " + firmName;

            XmlAttribute att_BalanceRule = xmlDom.CreateAttribute("BalanceRule");
            att_BalanceRule.Value = balanceRule;

            XmlAttribute att_IsInclude = xmlDom.CreateAttribute("IsInclude");
            att_IsInclude.Value = isInclude;

            node.Attributes.Append(att_ID);
            node.Attributes.Append(att_Name);
            node.Attributes.Append(att_IsOld);
            node.Attributes.Append(att_PriorityFirm);
            node.Attributes.Append(att_BalanceRule);
            node.Attributes.Append(att_IsInclude);

            root.AppendChild(node);
            return xmlDom;
        }
        #endregion

        #endregion

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent hooks Page_Load to the Load event before the base class
        /// initialization runs.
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
