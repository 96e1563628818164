/*
 * Lists the elimination relations available to the user's work parameters so that they can be
 * chosen on the client. OnInit builds the grid columns on every request: a selection checkbox, the
 * relation name, two fixed drop-downs and an include checkbox. On the first request, Page_Load
 * follows a chain of lookups to find the firm that owns the relations. It goes from the user's
 * work parameters to their SampleID, then to that sample's FirmCode, then to
 * EliminationRelateSystem. It then binds the returned relation table and writes its row count into
 * a hidden field. The nested MultiStatesCheckColumn template hides the include checkbox for rows
 * already included and wires each checkbox to a client click handler keyed by EliminationRelateID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using UserException = SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Implement.Facade;
using SELSARO.HBBB.Common.Reqeust;
using SELSARO.HBBB.Common.Reqeust.QueryReqParams;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Exceptions;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
    /// <summary>
    /// SelectEliminationRelation 的摘要说明。
    /// </summary>
    public class SelectEliminationRelation : PageBase
    {
        /// <summary>
        /// This field holds the number of bound relation rows as text, for the client script.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden RowCount;
        /// <summary>
        /// This grid receives its columns from InitializeTable during OnInit and its data in
        /// Page_Load.
        /// </summary>
        protected TableCtlNoNavi EliminationList;
        /// <summary>
        /// 资源管理类
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;
        /// <summary>
        /// 获取企业抵销关系出现错误
        /// </summary>
        private const string GETTRADERELATEFAILED = "GetTradeRelateFailed";	
        /// <summary>
        /// 如果合并单位被删除，工作参数记录也会被删除
        /// </summary>
        private const long ERROR_INSTANCEDELETE = 1090;
		
        /// <summary>
        /// Data is bound only on the first request. The columns themselves are rebuilt on every
        /// request in OnInit.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // The chain reads row 0 of the user's work-parameter table for SampleID, converts
                // it with HBBBString.ToInt, and then reads row 0 of that sample's attributes for
                // FirmCode.
                EliminationRelateSystem system = new EliminationRelateSystem(new SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleAttribByID(HBBBString.ToInt(new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetConsolidateWorkParaByUserCode(GetSessionStringValue(PageBase.SESSION_USERCODE)).ConsolidateWorkPara.Rows[0]["SampleID"])).SampleAttrib.Rows[0]["FirmCode"].ToString(),
                    GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // A null result is turned into the GETTRADERELATEFAILED user exception before any
                // binding is done.
                EliminationRelateData eliminationRelateData = system.RetrieveEliminationRelateList(-1);
                if( eliminationRelateData == null)
                {
                    UserException.CommonException e1 = new  UserException.CommonException();
                    e1.ErrorCause= rm.GetString(GETTRADERELATEFAILED);
                    throw e1;
                }
                // The count is taken from the same table that is bound below, so the client sees
                // exactly as many rows as the grid shows.
                this.RowCount.Value= eliminationRelateData.Tables["EliminationRelate"].Rows.Count.ToString();
                this.EliminationList.DataSource = eliminationRelateData;
                // DataMember picks the EliminationRelate table out of the returned data set.
                this.EliminationList.DataMember = "EliminationRelate";
                this.EliminationList.DataBind();
            }
        }

        /// <summary>
        /// 对抵销关系表进行初始化
        /// </summary>
        private void InitializeTable()
        {                   		
            //"左复选框"左复选框的标识.保存被选择的记录.消去和增加都对此组件有影响 
            TemplateColumn templateColumn = this.EliminationList.AddCheckBoxColumn(); 
            templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            ((CheckBoxColumnTemplate)templateColumn.ItemTemplate).IdentityColumnCaption = "EliminationRelateID";

            //抵销关系名称
            templateColumn = this.EliminationList.AddData2Column(rm.GetString("Content.EliminationRelateName"),null);
            ((DataColumnTemplate2)templateColumn.ItemTemplate).BindColumnCaption = "EliminationRelateName";
           
               
          


            //优先抵销合并单位
            templateColumn =this.EliminationList.AddDropDownListColumn();
            templateColumn.HeaderText = rm.GetString("Content.PriorityFirm");
            templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).IsDropDownListColumnBind = false;
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).IdentityColumnCaption = "EliminationRelateID";
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).ColumnFixedItemCollection= GetPriorityFirmListItemCollection();
		
            //的差额处理模式
            templateColumn =this.EliminationList.AddDropDownListColumn();
            // The balance-deal column follows the same pattern as the priority-firm column, but
            // uses the six fixed rule items.
            templateColumn.HeaderText = rm.GetString("Content.BanlanceDeal");
            templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).IsDropDownListColumnBind = false;
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).IdentityColumnCaption = "EliminationRelateID";
            ((DropDownListColumnTemplate)templateColumn.ItemTemplate).ColumnFixedItemCollection= GetBalanceDealRuleListItemCollection();

            //是否选取
            templateColumn = new TemplateColumn();
            templateColumn.HeaderText=rm.GetString("Content.IsInclude");
            this.EliminationList.Columns.Add(templateColumn);
            templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            BuildColumn(templateColumn);
        }

        private void BuildColumn(TemplateColumn templateColumn)
        {
            // The template reads the IsInclude field to decide whether a row's checkbox is usable.
            templateColumn.ItemTemplate =new MultiStatesCheckColumn();
            ((MultiStatesCheckColumn)templateColumn.ItemTemplate).BindColumnCaption= "IsInclude";
            ((MultiStatesCheckColumn)templateColumn.ItemTemplate).IdentityColumnCaption = "EliminationRelateID";
            
        }

        /// <summary>
        /// 将这些相关合并单位的名字放在下来列表中供选择
        /// </summary>
        /// <returns></returns>
        private ListItemCollection GetPriorityFirmListItemCollection()
        {
            //与此企业有抵销关系的合并单位名字
            //增加一个空
            ListItemCollection priorityFirmListItemCollection= new ListItemCollection();
            // The first entry has an empty value, so "无" means that no priority firm is chosen.
            // One entry per joined firm follows.
            priorityFirmListItemCollection.Add(new ListItem("无",""));
			
            string strUserCode = GetSessionStringValue(PageBase.SESSION_USERCODE);

            ConsolidateWorkParaSystem system = new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            ConsolidateWorkParaData consolidateWorkParaData = system.GetConsolidateWorkParaByUserCode(strUserCode);

            DataTable  mainTable     = consolidateWorkParaData.Tables["ConsolidateWorkPara"];
            DataTable  sonTable      = consolidateWorkParaData.Tables["ConsolidateWorkParaSon"]; 
            // An empty main table throws CommonException with code ERROR_INSTANCEDELETE instead of
            // building the list.
            if (mainTable.Rows.Count==0)
            {
                UserException.CommonException e=new UserException.CommonException(ERROR_INSTANCEDELETE);
                throw e;
            }
			

            int sonTableCount =sonTable.Rows.Count;
            string strJoinFirmCode= "";
            string strJoinFirmName= "";
            //添加其他合并单位
            for (int j = 0; j <sonTableCount; j ++)
            {
                // Each item shows the firm name and posts back the firm code.
                strJoinFirmCode = HBBBString.ToString(sonTable.Rows[j]["JoinFirmCode"]);
                strJoinFirmName = HBBBString.ToString(sonTable.Rows[j]["JoinFirmName"]);
                priorityFirmListItemCollection.Add(new ListItem(strJoinFirmName,strJoinFirmCode));
            }
            return priorityFirmListItemCollection;
        }

        /// <summary>
        /// 将差额处理模式放在下来列表中供选择
        /// </summary>
        /// <returns></returns>
        private ListItemCollection GetBalanceDealRuleListItemCollection()
        {
            ListItemCollection balanceDealRuleListItemCollection= new ListItemCollection();

            // The six rules post back the values N, G, S, D, L and A. For example, choosing the
            // Content.GetAverage entry posts "A".
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.NotDeal"),"N"));
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.Max"),"G"));
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.Min"),"S"));
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.GetDebtor"),"D"));
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.GetLender"),"L"));
            balanceDealRuleListItemCollection.Add(new ListItem(rm.GetString("Content.GetAverage"),"A"));

            return balanceDealRuleListItemCollection;
        }


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // The columns are built before base.OnInit and on every request, so the grid has its
            // columns on postbacks as well as on the first load.
            InitializeTable();
            //设置功能代码
            FunctionCode = "GenerateEliminationVoucher";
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
        /// 选择框列模板
        /// 如果该记录已经被选择,则该复选框无效
        /// </summary>
        private class MultiStatesCheckColumn: Control,ITemplate 
        {
            /// <summary>
            /// These two fields hold the column names read by Bind: one for the include flag and
            /// one for the row identity.
            /// </summary>
            private string bindColumnCaption;
            private string identityColumnCaption;
			
            public string BindColumnCaption
            {
                get
                {
                    return this.bindColumnCaption;
                }

                set
                {
                    this.bindColumnCaption=value;
                }
            }
            public string IdentityColumnCaption
            {
                get
                {
                    return this.identityColumnCaption;
                }

                set
                {
                    this.identityColumnCaption=value;
                }
            }

            /// <summary>
            /// Each cell gets a single new checkbox. Its settings are applied only later, when data
            /// binding raises Bind.
            /// </summary>
            public void InstantiateIn(Control container)
            {
                CheckBox chk = new CheckBox();	
                chk.DataBinding += new EventHandler(this.Bind);
                container.Controls.Add(chk);
            }

            /// <summary>
            /// Bind reads the row bound to the checkbox's DataGridItem container, then sets the
            /// checkbox's state and its client click handler.
            /// </summary>
            private void Bind(Object sender,  EventArgs e)
            {
                //得到继承了IDataItemContainer的复选框
                CheckBox chk = (CheckBox) sender;
                DataGridItem container;

                //得到行绑定数据集
                container = (DataGridItem) chk.NamingContainer;

                bool flag;
                // When no bind column is set, the checkbox keeps its default enabled and visible
                // state.
                if(bindColumnCaption!=null)
                {
                    //获得一个字段是否允许不许编辑
                    flag =(bool) ((DataRowView)container.DataItem)[this.bindColumnCaption];
                    if (!flag)
                    {
                        chk.Enabled=true;
                        chk.Visible = true;
                    }
                    else
                    {
                        chk.Enabled=false;
                        chk.Visible = false;
                    }
                }

                //使得需要消去时将对应的工作计划名赋值给chkColumnID
                String strID = ((DataRowView)container.DataItem)[this.identityColumnCaption].ToString();
                // The client handler receives the checkbox's ClientID and the row's identity
                // value, both as single-quoted script strings.
                chk.Attributes.Add("OnClick","CheckBoxRight_Click('" + chk.ClientID + "','" + strID +"');");
            }
        }

        /// <summary>
        /// Each cell built by this template holds a text box, a button labelled "参照" and a second
        /// text box of zero width, in that order.
        /// </summary>
        private class RefButtonColumn: Control,ITemplate 
        {
        
            public void InstantiateIn(Control container)
            {
                TextBox tbk = new TextBox();
                TextBox tbknull = new TextBox();
                // A width of zero keeps this second text box in the cell without taking up any
                // visible width.
                tbknull.Width = Unit.Pixel(0);
                Button btnkResult = new Button();
                btnkResult.Text="参照";
                btnkResult.Attributes.Add("class", "ref");
                btnkResult.DataBinding+=new EventHandler(RefButtonBind);		
                container.Controls.Add(tbk);
                container.Controls.Add(btnkResult);
                container.Controls.Add(tbknull);
            }
            private void RefButtonBind(Object sender,  EventArgs e)
            {
                Button button   =(Button)sender;
                DataGridItem container; 

                //得到行绑定数据集
                container=(DataGridItem)button.NamingContainer; 
                // On binding, the button's click calls RefButton_Click with the button's own
                // ClientID.
                button.Attributes.Add("OnClick","RefButton_Click('" + button.ClientID +"');");
            }
        }
    }
}
