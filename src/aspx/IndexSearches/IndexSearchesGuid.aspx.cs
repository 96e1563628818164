/*
 * Code-behind for the entry page of index searches. It lists in a drop-down the samples the
 * session's firm may use, its own first and then the ones delegated to it. On the first request,
 * Page_Load builds the list and preselects the requested sample or the first one, then shows that
 * sample's type. It checks chkVolve when the selection is a delegated sample. It also records the
 * own-sample count, the selected name and the search types in assistant data. txtSampleTypeList
 * holds the types of all listed samples in list order, and Frm_PreRender attaches the drop-down's
 * client onchange handler.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
    /// <summary>
    /// IndexSearchesGuid 的摘要说明。
    /// </summary>
    public class IndexSearchesGuid : SELSARO.HBBB.Web.common.PageBase
    {
        /// <summary>
        /// 资源管理器
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// 页面控件声明
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList drpSample;
        protected System.Web.UI.WebControls.TextBox txtSearchesTable;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label1;
        /// <summary>
        /// 访问账套字符串
        /// </summary>
        private string strConn;
        protected System.Web.UI.WebControls.TextBox txtSampleTypeList;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.CheckBox chkVolve;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.Label Label13;
        protected System.Web.UI.WebControls.Label Label14;
        protected System.Web.UI.WebControls.Label Label15;
        protected System.Web.UI.WebControls.Label Label16;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //获取访问账套字符串
                strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);

                //获取企业编码
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

                // The Request indexer looks the name up in the query string, form, cookies and
                // server variables in turn.
                string sSampleID = HBBBString.ToString(Request["SampleID"]);
                string sSearchesTableName = HBBBString.ToString(Request["SearchesTableName"]);
                string sSearchesType = HBBBString.ToString(Request["SearchesType"]);
                string sAnalyType = HBBBString.ToString(Request["AnalyType"]);

                string sSampleType;
                string sSampleTypeList = "";
                // An empty firm code stops the page with a CommonException carrying the
                // Error.ParaIsNull resource text.
                if ((firmCode == "") || firmCode.Equals(""))
                {
                    CommonException err = new CommonException();
                    err.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw (err);
                }

                SampleAttribData sampleData = new SampleAttribData();
                SampleAttribSystem sampleSys = new SampleAttribSystem(strConn);
                
                //获取用户自与编报项目
                sampleData = (SampleAttribData)sampleSys.GetCanUsedSampleByFirmID(firmCode);
                // The own count is taken before delegated rows are appended, so it marks where
                // delegated items start. With 3 own and 2 delegated samples, positions 0–2 are own
                // and 3–4 are delegated.
                int iOrgSample = sampleData.Tables["SampleAttrib"].Rows.Count;
                SetAssistantData("Searches","OwnSampleCount",iOrgSample.ToString());


                //获取被委托的编报项目
                SampleAttribData devolveSample = new DevolveSystem(strConn).GetDevolveSampleListByFirmCode(firmCode);

                System.Data.DataTable dtDevolveSample = devolveSample.Tables["SampleAttrib"];

                // ImportRow copies each delegated row into the same SampleAttrib table, after the
                // own rows.
                for (int i = 0; i < dtDevolveSample.Rows.Count; ++i)
                {
                    ((SampleAttribData)sampleData).Tables["SampleAttrib"].ImportRow(dtDevolveSample.Rows[i]);
                }

                System.Data.DataTable dt = sampleData.Tables["SampleAttrib"];
                int j = dt.Rows.Count;
                // With no rows, the drop-down stays empty and nothing below is set; only
                // OwnSampleCount was stored above.
                if (j > 0)
                {
                    for (int i = 0; i < j; i++)
                    {
                        string sSName = HBBBString.ToString(dt.Rows[i]["SName"]);
                        string sSampleAttribID = HBBBString.ToString(dt.Rows[i]["SampleAttribID"]);
                        sSampleType = HBBBString.ToString(dt.Rows[i]["SType"]);
                        // Types are comma-joined in drop-down order, e.g. "T1,T2" for two samples.
                        if (sSampleTypeList == "")
                        {
                            sSampleTypeList = sSampleType;
                        }
                        else
                        {
                            sSampleTypeList = sSampleTypeList + "," + sSampleType;
                        }

                        ListItem li = new ListItem(sSName, sSampleAttribID);

                        this.drpSample.Items.Add(li);
                        // The item whose ID matches the requested SampleID is selected and its
                        // type name shown.
                        if (sSampleAttribID.Equals(sSampleID))
                        {
                            li.Selected = true;
                            this.txtSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(sSampleType));
                        }
                    }

                    // Otherwise, when HBBBString.IsNull reports no SampleID, the first item and
                    // the first row's type are used.
                    if (j > 0 && HBBBString.IsNull(sSampleID))   //为了能让程序让子可以直接跳转到指标查询页面，将if(j > 0)和if(HBBBString.IsNull(sSampleID))换位置   2005-09-01
                    {
                        this.drpSample.Items[0].Selected = true;
                        sSampleType = HBBBString.ToString(dt.Rows[0]["SType"]);
                        this.txtSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(sSampleType));
                    }

                    // A selected position at or above the own count means a delegated sample. With
                    // 3 own samples, position 3 checks chkVolve and position 2 clears it.
                    if (this.drpSample.SelectedIndex < iOrgSample)
                    {
                        this.chkVolve.Checked = false;
                    }
                    else
                    {
                        this.chkVolve.Checked = true;
                    }

                    // The type list and table name are kept in text boxes for the page's client
                    // script and later requests.
                    this.txtSampleTypeList.Text = sSampleTypeList;

                    this.txtSearchesTable.Text = sSearchesTableName;

                    // The selected sample's name, the search type and the analysis type are stored
                    // for later requests.
                    SetAssistantData("SampleValue", "Name", HBBBString.ToString(this.drpSample.SelectedItem.Text));
                    SetAssistantData("Searches", "Type", sSearchesType);
                    SetAssistantData("Searches", "AnalyType", sAnalyType);
                }
            }

        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "IndexSearches";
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
            this.PreRender += new System.EventHandler(this.Frm_PreRender);

        }
        #endregion
        #region 向前台写入事件
        /// <summary>
        /// 前台写  编辑框的  onchange事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frm_PreRender(object sender, System.EventArgs e)
        {
            // Changing the drop-down selection calls drpSample_OnClick on the client.
            this.drpSample.Attributes.Add("onchange", "drpSample_OnClick()");
        }
        #endregion
    }
}
