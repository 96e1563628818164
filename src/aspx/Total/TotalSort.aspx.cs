/*
 * Shows the total-sort entries of one sample table and lets the user delete them. OnInit builds
 * the grid columns and hooks the grid, dropdown and load events on every request, before
 * base.OnInit. The first request fills the dropdown with the firm's own samples, then its devolved
 * ones. The selected sample then drives the hidden txtSampleID field, the grid and the sample-type
 * label. Changing the selection rebinds those same pieces and sets check_type from the firm-sample
 * relation. A Delete command in a grid row reads that row's hidden ID, asks the facade to delete
 * it and rebinds on success.
 */
namespace SELSARO.HBBB.Web.aspx.Total
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Common.Security;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Enum;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.SystemFramework.UserException;
    public class TotalSort : SELSARO.HBBB.Web.common.PageBase
    {
        /// <summary>
        /// Supplies the localized captions for the hyperlink and delete columns built in
        /// InitializeTable.
        /// </summary>
        System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		
		protected System.Web.UI.WebControls.Label MessageLabel;
	    protected System.Web.UI.WebControls.Label Label2;
	    protected System.Web.UI.WebControls.Label Label1;
	    protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList DD_Sample;
		protected System.Web.UI.WebControls.Label LabSampleType;
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi Table_TotalSortList;
        protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.CheckBox check_type;
		
		//样表ID
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtType;
        protected System.Web.UI.HtmlControls.HtmlInputText Text1;
        private void Page_Load(System.Object sender, System.EventArgs e)
        {
            // BindSampleDropList only adds items and never clears the list, so it runs only on the
            // first request.
            if(!IsPostBack)
            {
			    BindSampleDropList();
				if(DD_Sample.Items.Count > 0)
				{
					// This is the item matched against the SampleID request value, or index 0 when
					// no SampleID was given.
					string sampleID = DD_Sample.SelectedItem.Value;
					//赋值给样表ID
					txtSampleID.Value = sampleID;
					BindSortListTable(sampleID);
					SetSampleType(sampleID);
				}
				else
				{
					// The firm has neither own nor devolved samples, so error 1302 is looked up
					// and thrown and the page is not rendered.
					CommonException err = new CommonException();
					err.FindErrorByNumber(1302L);
					throw err;
				}
            }
		}

		#region 样表下标

		/// <summary>
        /// 得到样表在下拉列表中的下标
		/// </summary>
		/// <param name="sampleID"></param>
		/// <returns></returns>
		private int GetSampleIndexInList(string sampleID)
		{
			// Returns the first index whose Value equals sampleID exactly and case-sensitively, or
			// -1. For example, values "5","9" with "9" give 1, and "7" gives -1.
			for(int i=0,len=DD_Sample.Items.Count;i<len;i++)
			{
				if(DD_Sample.Items[i].Value.Equals(sampleID))
				{
					return i;
				}
			}
			return -1;
		}


		#endregion

		#region 表格列

        /// <summary>
		/// 表格列初始化
		/// </summary>
		private void InitializeTable()
		{
			// The handler is attached on every request, during OnInit, so that a delete button
			// click on postback reaches ItemCommand.
			Table_TotalSortList.OnItemCommandHandler+=new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler(ItemCommand);

			
			//分类名称
			HyperLinkColumnTemplate hyperLinkColumnTemp = (HyperLinkColumnTemplate)Table_TotalSortList.AddHyperLinkColumn("../../aspx/Total/DefineTotalPara.aspx","../../../Image/hbbb/Table/manage.gif",resMgr.GetString("Total.QueryTotalResult")).ItemTemplate;
			// The link column uses the row's ID column to identify which total sort to open in
			// DefineTotalPara.aspx.
			hyperLinkColumnTemp.IdentityColumnCaption = "ID" ;
     		//删除按钮
			Table_TotalSortList.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif",resMgr.GetString("Sort.Delete"),"是否确定删除汇总分类","Delete");

			DataColumnTemplate dataColumnTemp1 = (DataColumnTemplate)Table_TotalSortList.AddDataColumn("").ItemTemplate;
			dataColumnTemp1.BindColumnCaption = "ID" ;
            // Column indexes follow the order of the Add calls: 0 is the link, 1 the delete
            // button, 2 ID, 3 SampleID, 4 SampleType. Reordering the Add calls would hide the
            // wrong columns.
            Table_TotalSortList.Columns[2].Visible = false;
			DataColumnTemplate dataColumnTemp2 =(DataColumnTemplate)Table_TotalSortList.AddDataColumn("").ItemTemplate;
			dataColumnTemp2.BindColumnCaption = "SampleID" ;
            Table_TotalSortList.Columns[3].Visible = false;
			DataColumnTemplate dataColumnTemp3 =(DataColumnTemplate)Table_TotalSortList.AddDataColumn("").ItemTemplate;
			dataColumnTemp3.BindColumnCaption = "SampleType" ;
            Table_TotalSortList.Columns[4].Visible = false;
			DataColumnTemplate dataColumnTemp4 =(DataColumnTemplate)Table_TotalSortList.AddDataColumn("分类名称").ItemTemplate;
            dataColumnTemp4.BindColumnCaption = "TotalName";

			Table_TotalSortList.IdentityColumnCaption = "ID" ;
		}
		private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if (e.CommandName == "Delete")
			{
				// The cast expects the row to contain a Label with ID "ID", the hidden ID column.
				// Any other control type makes the cast throw.
				Control control = e.Item.FindControl("ID");
				string totalID = HBBBString.ToString(((Label)control).Text);

				Delete(totalID);
			}
		}

		private void Delete(string totalID)
		{
			// On success the grid is rebound for the current dropdown selection so the deleted row
			// disappears. On failure a script alert is written into the response.
			TotalSystem totalFacade = new TotalSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			if(totalFacade.DeleteTotalSortByID(totalID))
			{
				BindSortListTable(DD_Sample.SelectedItem.Value);
			}
			else
			{
				Response.Write("<script language=\"javascript\">  alert('删除失败！');</script>");
			}
		}
		#endregion

		#region 绑定DropDownList以及其他数据
		/// <summary>
        /// 绑定汇总分类列表
		/// </summary>
		private void BindSortListTable(string sampleID)
		{
			TotalSortData totalSortData = new TotalSortData();

			string firmCode = GetSessionFirmCode();
			totalSortData = new TotalSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetTotalSortList(firmCode,sampleID);

			Table_TotalSortList.DataSource = totalSortData;
			// The grid binds to the HB_TotalSort table inside the returned data set. If that table
			// is missing, reading TableName throws.
			Table_TotalSortList.DataMember = totalSortData.Tables["HB_TotalSort"].TableName;
			Table_TotalSortList.DataBind();
		}

		/// <summary>
        /// 绑定sample的DropDownList以及其他数据
		/// </summary>
		private void BindSampleDropList()
		{
			string firmID = GetSessionFirmCode();
			// The Request indexer looks through query string, form, cookies and server variables.
			// The value only picks which dropdown item starts out selected.
			string sampleID =HBBBString.ToString(Request["SampleID"]);

			//填充公司新建主样表运营DropDownList
			SampleAttribSystem sys=new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleAttribData sampleData =new SampleAttribData();
			// Own samples are added first. A match on SampleID marks the item selected and records
			// type "S" in txtType and an unchecked check_type.
			sampleData = sys.GetCanUsedSampleByFirmID(firmID);
			DataTable sampleTable = sampleData.Tables["SampleAttrib"];
			int sampleRowCount = sampleTable.Rows.Count;
			if(sampleRowCount > 0)
			{
				for(int i = 0; i < sampleRowCount; i++)
				{
					string sampleType = HBBBString.ToString(sampleTable.Rows[i]["SName"]);
					string sampleId = HBBBString.ToString(sampleTable.Rows[i]["SampleAttribID"]);
					ListItem li = new ListItem(sampleType,sampleId);
					DD_Sample.Items.Add(li);
					//给段落函数传入样表ID参数
					if (sampleId.Equals(sampleID))
					{
						// If the same ID also appears among the devolved samples, the later loop
						// overwrites these values with "D" and checked.
						li.Selected = true;
						//将查询出来主样表的标识type赋值给文本域，供后继代码使用
						check_type.Checked = false;
						txtType.Value = "S";
					}
				}
			}

			//填充公司分发的样表的DropDownList
			SampleAttribData devolveSampleAttribData = new SampleAttribData();
			DevolveSystem devolveFacade=new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Devolved samples are appended after the own ones, so own samples always occupy the
			// lowest indexes.
			devolveSampleAttribData = devolveFacade.GetDevolveSampleListByFirmCode(firmID);
			DataTable devolveSampleTable = devolveSampleAttribData.Tables["SampleAttrib"];
			int devolveSampleRowCount = devolveSampleTable.Rows.Count;
			if(devolveSampleRowCount > 0)
			{
				for(int i = 0; i < devolveSampleRowCount; i++)
				{
					string sampleType = HBBBString.ToString(devolveSampleTable.Rows[i]["SName"]);
					string sampleId = HBBBString.ToString(devolveSampleTable.Rows[i]["SampleAttribID"]);
					ListItem li = new ListItem(sampleType,sampleId);
					DD_Sample.Items.Add(li);
					//给段落函数传入样表ID参数
					if (sampleId.Equals(sampleID))
					{
						li.Selected = true;
						//将查询出来同名的样表的标识type赋值给文本域，供后继代码使用
						check_type.Checked = true;
						txtType.Value = "D";
					}
				}
			}
			//默认选择第一张样表
			if(DD_Sample.Items.Count > 0&&HBBBString.IsNull(sampleID))
			{
				// Because own samples come first, index 0 is an own sample whenever any exist. For
				// example, 2 own and 3 devolved gives "S", while 0 own and 3 devolved gives "D".
				DD_Sample.SelectedIndex = 0;
				if(sampleRowCount>0)
				{
					check_type.Checked = false;
					txtType.Value = "S";
				}
				else
				{
					check_type.Checked = true;
					txtType.Value = "D";
				}

			}
		}
		//取出当前公司代码
		private string GetSessionFirmCode()
		{
			return HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
		}
		#endregion



		#region 事件
		override protected void OnInit(EventArgs e)
		{
			// Columns and the delete handler are built before base.OnInit so they exist when
			// postback events are raised.
			FunctionCode = "TotalSort";		
			InitializeComponent();
			//初始化表格列
			InitializeTable();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.DD_Sample.SelectedIndexChanged += new EventHandler(DD_Sample_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		/// <summary>
        /// 用户改变选择样表
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DD_Sample_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reruns the same steps as the first load for the new sample, then decides check_type
			// from the relation lookup instead of from which list the item came from.
			string selectedSampleID = DD_Sample.SelectedItem.Value;
			string firmCode =HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
			//赋值给样表ID
            txtSampleID.Value = selectedSampleID;
			//绑定段落列表
			BindSortListTable(selectedSampleID);
			SetSampleType(selectedSampleID);

			DevolveSystem relationFacade=new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Only DEVOLVEREPORT checks the box. Any other relation value clears it.
			FirmSampleRelationEnum firmSampleRelationEnum = relationFacade.GetFirmSampleRelation(selectedSampleID,firmCode);
			// 如果是分发表
			if(FirmSampleRelationEnum.DEVOLVEREPORT == firmSampleRelationEnum)
			{
				check_type.Checked = true;
			}
			else
			{
				check_type.Checked =false;
			}
		}

		/// <summary>
        /// 设置样表类型
		/// </summary>
		/// <param name="sampleID"></param>
		private void SetSampleType(string sampleID)
		{
			SampleAttribSystem sampleFacade=new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			// int.Parse throws FormatException on a non-numeric ID. Rows[0] throws
			// IndexOutOfRangeException if no sample has that ID.
			SampleAttribData sampleData  = sampleFacade.GetSampleAttribByID(int.Parse(sampleID));
			DataTable sampleTable = sampleData.Tables["SampleAttrib"];
			string sampleTypeCode = sampleTable.Rows[0]["SType"].ToString();

			LabSampleType.Text = TotalFunction.GetSampleType_Chinese(sampleTypeCode);
		}

		#endregion
    }
}
