/*
 * A user control that offers three drop-downs (firm, private database and status) and hands the
 * chosen values to its host page. On the first request Page_Load reads firms and databases through
 * AnalyseFirmSystem. It then adds an in-memory two-row status table to the same DataSet so all
 * three lists bind from one source. The host sets OperationType to pick the caption and reads
 * FirmParas to collect the selections. The connection string comes from the CR_AccConnStr session
 * entry, not from AccountConnString.
 */
namespace SELSARO.HBBB.Web.aspx.AnalyseFirm
{
  using System;
  using System.Data;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using System.Resources;
  using SELSARO.HBBB.Web.common;
  using SELSARO.HBBB.BusinessFacade;
  using Resources = SELSARO.HBBB.Common.Resources;
  using RES = SELSARO.HBBB.Common.Resources.CommonRes;

  /// <summary>
  ///	AnalyseFirmParas 的摘要说明。
  /// </summary>
  public abstract class AnalyseFirmParas : System.Web.UI.UserControl
  {
      private ResourceManager resMgr = Resources.HBBBResources.HBBBRes().HBBBResMgr;
      private DataSet dbData = new DataSet();

      /// <summary>
      /// Stays FirmAdd until the host assigns OperationType.
      /// </summary>
      private FirmOperTypeEnum operType = FirmOperTypeEnum.FirmAdd;
      private String accConnStr = string.Empty;

      protected System.Web.UI.WebControls.Label lblFirmOper;
      protected System.Web.UI.WebControls.Label lblStatus;
      protected System.Web.UI.WebControls.DropDownList drpFrim;
      protected System.Web.UI.WebControls.Label lblDbName;
      protected System.Web.UI.WebControls.DropDownList drpDb;
      protected System.Web.UI.WebControls.DropDownList drpStauts;
      protected System.Web.UI.WebControls.Label lblFirmName;

      private AnalyseFirmSystem firmSystem;
      private Style lblMsgStyleError; //错误提示信息的样式
      private Style lblMsgStyleInfo; //一般提示信息的样式

      private void Page_Load(object sender, System.EventArgs e)
      {
          // A missing CR_AccConnStr session entry throws here, and nothing in this control catches
          // it.
          firmSystem = new AnalyseFirmSystem(this.Session["CR_AccConnStr"].ToString());
          if(!this.Page.IsPostBack)
          {
              dbData = firmSystem.GetFirmAndDbList();
              // The result must contain both the Firms and PrivateDbs tables, because a missing
              // one yields null from Tables[...] and throws. An empty table simply leaves its
              // drop-down unbound and empty.
              if(dbData != null)
              {
                  if(dbData.Tables["Firms"].Rows.Count > 0)
                  {
                      this.drpFrim.DataSource = dbData;
                      this.drpFrim.DataMember = "Firms";
                      this.drpFrim.DataTextField = "FirmName";
                      this.drpFrim.DataValueField = "FirmCode";
                      this.drpFrim.DataBind();
                  }

                  if(dbData.Tables["PrivateDbs"].Rows.Count > 0)
                  {
                      this.drpDb.DataSource = dbData;
                      this.drpDb.DataMember = "PrivateDbs";
                      this.drpDb.DataTextField = "DbName";
                      this.drpDb.DataValueField = "DbRegisterCode";
                      this.drpDb.DataBind();
                  }

                  //方案启用状态
                  DataTable statusTable = new DataTable("Status");
                  DataColumn dataCol = new DataColumn("StatusName");
                  statusTable.Columns.Add(dataCol);
                  dataCol = new DataColumn("StatusValue");
                  statusTable.Columns.Add(dataCol);

                  DataRow statusRow = statusTable.NewRow();
                  statusRow["StatusName"] = this.resMgr.GetString("Content.PrivateDbOnUse");
                  statusRow["StatusValue"] = "O";
                  statusTable.Rows.Add(statusRow);

                  statusRow = statusTable.NewRow();
                  statusRow["StatusName"] = this.resMgr.GetString("Content.PrivateDbOnStop");
                  statusRow["StatusValue"] = "F";
                  statusTable.Rows.Add(statusRow);

                  // Adding a second table named Status to the DataSet throws, so the business
                  // result must not already contain one.
                  dbData.Tables.Add(statusTable);
                  this.drpStauts.DataSource = dbData;
                  this.drpStauts.DataMember = "Status";
                  this.drpStauts.DataTextField = "StatusName";
                  this.drpStauts.DataValueField = "StatusValue";
                  this.drpStauts.DataBind();
              }
          }
      }

      override protected void OnInit(EventArgs e)
      {
          //
          // CODEGEN: This call is required by the ASP.NET Web Form Designer.
          //
          InitializeComponent();
          base.OnInit(e);

          lblMsgStyleError = new Style();
          lblMsgStyleError.CssClass = "LabelMessageError";

          lblMsgStyleInfo = new Style();
          lblMsgStyleInfo.CssClass = "LabelMessageInfo";

      }
		
      /// <summary>
      ///		设计器支持所需的方法 - 不要使用代码编辑器修改
      ///		此方法的内容。
      /// </summary>
      private void InitializeComponent()
      {
          this.Load += new System.EventHandler(this.Page_Load);
      }

      public FirmOperTypeEnum OperationType
      {
          get
          {
              return operType;
          }
          set
          {
              operType = value;

              // The setter writes the caption at once, so lblFirmOper must already exist.
              // FirmTransfer and FirmDetails get their own captions, and every other value,
              // FirmAdd included, gets the add caption.
              if (operType == FirmOperTypeEnum.FirmTransfer)
              {
                  lblFirmOper.Text = this.resMgr.GetString("Content.AnalyseFirmTransfer");
              }
              else if (operType == FirmOperTypeEnum.FirmDetails)
              {

                  lblFirmOper.Text = this.resMgr.GetString("Content.AnalyseFirmDetail");

              }
              else
              {
                  lblFirmOper.Text = this.resMgr.GetString("Content.AnalyseFirmAdd");
              }

          }
      }

      public FirmParamerters FirmParas
      {
          get
          {
              // Each read overwrites and returns the one shared firmParas instance. An empty
              // drop-down has no SelectedItem, so a read then throws here.
              firmParas.FirmCode = Convert.ToString(this.drpFrim.SelectedItem.Value);
              firmParas.PrivateDbCode = Convert.ToString(this.drpDb.SelectedItem.Value);
              firmParas.status = this.drpStauts.SelectedItem.Value;

              return firmParas;
          }
      }

      public DataSet AnalyseFirmData
      {
          get
          {
              // Only stored and returned, and nothing in this control reads it.
              return anlyseFirmData;
          }
          set
          {
              anlyseFirmData = value;
          }
      }

      public string AccountConnString
      {
          get
          {
              return accConnStr; 
          }
          set
          {
              // Only stored, because Page_Load takes its connection string from the session
              // instead.
              accConnStr = value;
          }
      }

      private FirmParamerters firmParas = new FirmParamerters();

      private DataSet anlyseFirmData;

  }
}
