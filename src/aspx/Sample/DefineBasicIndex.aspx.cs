/*
 * Prepares the page on which a template's basic indexes are defined. On the first load it reads
 * SampleID, SampleGUID and SampleName from the request and rejects an empty SampleID. It records a
 * lock entry for this session on the template's GUID and loads the template's index data of kind
 * "basic". It writes the BasicIndex and SampleAlias tables into a hidden field as one XML string
 * wrapped in a root element. SampleID and SampleGUID are stored as assistant data under the
 * "SampleAttrib" key. Postbacks run none of this.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Text;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// DefineBasicIndex 的摘要说明。
	/// </summary>
	public class DefineBasicIndex : SELSARO.HBBB.Web.common.PageBase
	{
	
		
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtFirm;
        protected System.Web.UI.WebControls.TextBox txtSample;
        /// <summary>
        /// Hidden field that carries the XML index string built on the first load.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtIndexData;

        /// <summary>
        /// Assigned only in the first-load branch of Page_Load.
        /// </summary>
        private string strConn;//数据库链接字符串
        /// <summary>
        /// Page_Load
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

            if (!IsPostBack)
            {
                this.strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);

                //从链接串中获得参数
                string sampleID = HBBBString.ToString(Request.Params["SampleID"]);
                string sampleGUID = HBBBString.ToString(Request.Params["SampleGUID"]);
                string sampleName = HBBBString.ToString(Request.Params["SampleName"]);

                string firmName = GetSessionStringValue(PageBase.SESSION_FIRMNAME);

                // An empty SampleID stops the page with the resource text for a missing parameter;
                // a non-numeric one passes this check, and int.Parse below then throws.
                if(sampleID == "" || sampleID.Equals(null))
                {
                    SELSARO.HBBB.SystemFramework.UserException.CommonException ex =
                            new SELSARO.HBBB.SystemFramework.UserException.CommonException();
                    ex.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw ex;
                }

                //锁定当前操作函数
                LockInfo lockinfo = new LockInfo();
			    // The lock entry ties the session, user, time, client host, this function's code
			    // and the template GUID together before the index data is read.
			    lockinfo.sessionID = Session.SessionID;
			    lockinfo.userName = GetSessionStringValue(PageBase.SESSION_USERNAME);
			    lockinfo.currentTiem = System.DateTime.Now;
			    // The client host name as reported by the server is recorded; it may be the
			    // address itself when no name is available.
			    lockinfo.hostName = Request.UserHostName;
			    lockinfo.funcCode = "DefineBasicIndex"; 
			    // The template is identified by its GUID here, not by the numeric SampleID.
			    lockinfo.funcData = sampleGUID;  
			    lockinfo.operate = "正在定义此样表的基础指标";
			    Lock.GetSampleLock(lockinfo);
            

                SELSARO.HBBB.Common.Data.IndexData indexData = new IndexData();
                SELSARO.HBBB.BusinessFacade.IndexDefineSystem indexDefineSystem = 
                    new SELSARO.HBBB.BusinessFacade.IndexDefineSystem(this.strConn);

                // "basic" selects the basic index set for the numeric template id.
                indexData = indexDefineSystem.GetDefineIndexNeedDataBySampleID(int.Parse(sampleID), "basic");

                //初始化页头
                this.txtFirm.Text = firmName;
                this.txtSample.Text = sampleName;
            
                /// 绑定表里的数据
                //初始化页面表格数据存放隐含值
                this.txtIndexData.Value = GetBasicIndexDataXmlAttributeTypeString(indexData);


                /// 将参数赋值，让8020来取
                SetAssistantData("SampleAttrib", "SampleID", sampleID);
                SetAssistantData("SampleAttrib", "SampleGUID", sampleGUID);
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //

            FunctionCode = "DefineIndex";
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

        /// <summary>
        /// 生成基础指标数据的XmlAtrribute类型字符串。
        /// </summary>
        /// <param name="data">基础指标数据集。结构如各数据表所示。</param>
        /// <returns>生成的XmlAttribite类型的字符串。</returns>
        private string GetBasicIndexDataXmlAttributeTypeString(SELSARO.HBBB.Common.Data.IndexData data)
        {
            // Gives an empty string for null data rather than an empty root element.
            string basStrXmlAttributeType;
            string aliasStrXmlAttributeType;
            string strXmlAttributeType;

            if (data != null)
            {
                basStrXmlAttributeType = SampleEditDataExpression.GetBasicIndexXmlStringAttributeTypeByTable(data.Tables["BasicIndex"]);
                aliasStrXmlAttributeType = SampleEditDataExpression.GetAliasXmlStringAttributeTypeByTable(data.Tables["SampleAlias"]);
                // Basic index attributes come first and alias attributes second, inside a single
                // root element.
                strXmlAttributeType = "<root>" + basStrXmlAttributeType + aliasStrXmlAttributeType + "</root>";
            }
            else
            {
                strXmlAttributeType = "";
            }

            return strXmlAttributeType;
        }

        /// <summary>
        /// Resource manager used for the missing-parameter message; as a field initializer it is
        /// ready before Page_Load runs.
        /// </summary>
        private System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

	}
}
