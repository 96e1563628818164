/*
 * Lists the registered private databases in a grid and lets the user delete one or go to the add
 * page. Page_Load builds a PrivateDbSystem from the session connection string on every request.
 * Only on the first request does it fetch the list into dbData and bind the "DbRegister" table.
 * While the grid builds, ItemCreated adds a delete confirmation and ItemDataBound sets each row's
 * cells and client events from dbData. The delete handler reads the row key from DataKeys, calls
 * DeletePrivateDb and redirects. Each handler shows errors in lblMessage with the error style
 * prepared in OnInit.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Resources;
using System.ServiceProcess;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.web.PrivateDB;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	/// <summary>
	/// DBParasList 的摘要说明。
	/// </summary>
	public class DBParasList : PageBase
	{
		protected System.Web.UI.WebControls.DataGrid dgrDbRegister;

		/// <summary>
		/// Recreated in every Page_Load, so postback handlers such as the delete command use a
		/// facade built for the current session's connection string.
		/// </summary>
		PrivateDbSystem pdbSystem = null;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.Label lblMessage;
		
		/// <summary>
		/// Set only in the first-request branch of Page_Load; ItemDataBound reads it by row
		/// position, so it relies on DataBind running in that same request.
		/// </summary>
		PrivateDbData dbData = null;
		protected System.Web.UI.WebControls.Label lblDbList;

		ResourceManager resMgr = null;

		/// <summary>
		/// Both styles are created in OnInit, which runs before Page_Load and the event handlers,
		/// so they are ready wherever they are applied.
		/// </summary>
		Style     lblMsgStyleError = null; //error
		Style     lblMsgStyleInfo = null; //info

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			resMgr = HBBBResources.HBBBRes().HBBBResMgr;

			pdbSystem = new PrivateDbSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			// Cleared on each request so a message set on an earlier postback is not carried
			// forward by view state.
			lblMessage.Text = string.Empty;

			if(!Page.IsPostBack)
			{
				try
				{
					dbData = pdbSystem.GetPrivateDbList();
					// If dbData is null, neither branch runs, so the grid stays unbound and no
					// message is shown.
					if (dbData != null && dbData.Tables[0].Rows.Count > 0)
					{
						dgrDbRegister.DataSource = dbData;
						// DataMember selects the table named "DbRegister", while the row-count
						// checks above look at Tables[0].
						dgrDbRegister.DataMember = "DbRegister";
						dgrDbRegister.DataBind();
					}
					else if(dbData != null && dbData.Tables[0].Rows.Count == 0)
					{
                       lblMessage.ApplyStyle(lblMsgStyleInfo);
                       lblMessage.Text = resMgr.GetString("Info.NoPrivateParas");
					}
				}
				catch (DbQueryException qe) //数据库操作异常
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = qe.Message;
				}
				catch (Exception ex)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = ex.Message;
				}
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
			lblMsgStyleError = new Style();
			lblMsgStyleError.CssClass = "LabelMessageError";
			lblMsgStyleInfo = new Style();
			lblMsgStyleInfo.CssClass = "LabelMessageInfo";
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.dgrDbRegister.ItemCreated+=new DataGridItemEventHandler(dgrDbRegister_ItemCreated);
			this.dgrDbRegister.ItemCommand+=new DataGridCommandEventHandler(dgrDbRegister_ItemCommand);
			this.dgrDbRegister.DeleteCommand+=new DataGridCommandEventHandler(dgrDbRegister_DeleteCommand);
			this.dgrDbRegister.ItemDataBound+=new DataGridItemEventHandler(dgrDbRegister_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
                Response.Redirect("PrivateDBAdd.aspx",false);
			}
			catch (Exception exception)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = exception.Message;
			}
		}

		private void dgrDbRegister_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{				
				if(e.Item.DataItem!=null)
				{	
					// Reads the table row at the same position as the grid item. A row with
					// FirmCount 3 has its delete cell (cell 1) blanked and disabled. A row with
					// FirmCount 0 keeps its delete link and shows "0" in cell 6.
					if((int)dbData.Tables[0].Rows[e.Item.ItemIndex]["FirmCount"] > 0)
					{
						e.Item.Cells[1].Enabled=false;
						e.Item.Cells[1].Text=string.Empty;
					}
					else
						((DataGridItem)e.Item).Cells[6].Text="0"; //暂时设置项目数为0，即预算ExpNumber字段

					//设置鼠标双击事件，双击某行可跳入该行的详细资料页面
					string drID = dbData.Tables[0].Rows[e.Item.ItemIndex]["DbRegisterID"].ToString();
					// For DbRegisterID 12 this emits ShowDetails('?DbRegisterID=12') on
					// double-click.
					e.Item.Attributes.Add("OnDblClick","javascript:ShowDetails('?DbRegisterID="+drID+"');");
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");       
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");       
				}				
			}
			catch (Exception exception)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = exception.Message;
			}
		}
		
		// 删除帐套注册信息
		private void dgrDbRegister_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			try
			{
				lblMessage.Text="";
				if(dgrDbRegister.DataKeys!=null)
				{
					// DataKeys is indexed by the item's position, and the cast needs the key field
					// to hold an int.
					int drID = (int)this.dgrDbRegister.DataKeys[e.Item.ItemIndex];
					try
					{
						// If the call returns false, no message is set.
						bool isSuccess = pdbSystem.DeletePrivateDb(drID);
						if (isSuccess)
						{
							lblMessage.ApplyStyle(lblMsgStyleInfo);
							lblMessage.Text = resMgr.GetString("Info.PrivateDbParaDeleteSuccess");
						}
					}
					catch(PrivateDbDeleteException ex)
					{
						lblMessage.ApplyStyle(lblMsgStyleError);
						lblMessage.Text = ex.Message;
					}
					// The redirect runs both after success and after a PrivateDbDeleteException,
					// because the inner catch handles that exception. Passing false lets the
					// request finish rather than end at this line.
					Response.Redirect("PrivateDBList.aspx",false);
				}
			}
			catch(PrivateDbDeleteException de)//删除此帐套信息异常
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = de.Message;
			}
			catch(Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}

		private void dgrDbRegister_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{
				if(e.Item != null)
				{
					// Only data and edit rows get the confirmation; header, footer and pager items
					// are skipped.
					if(e.Item.ItemType == ListItemType.AlternatingItem || 
						e.Item.ItemType == ListItemType.EditItem ||
						e.Item.ItemType == ListItemType.Item)
					{
						TableCell tc = e.Item.Cells[1];
						if (tc.Controls.Count > 0)
						{
							// The first control in cell 1 is cast to LinkButton; if it is another
							// type, the cast throws and the catch below shows the error.
							LinkButton lb = (LinkButton) tc.Controls[0];
							// If the user cancels the confirm, the script returns false, no
							// postback happens, and DeleteCommand never fires.
							lb.Attributes.Add("onclick", "return confirm('"+
								resMgr.GetString("Info.ConfirmDeletePrivateDb")+"');");
						}
					}
				}
			}
			catch(Exception exception)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = exception.Message;
			}
		}
		

		private void dgrDbRegister_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
		}
	}
}
