/*
 * Test page for the formula and calculation helpers. Each testN method builds fixed inputs as
 * StringDictionary objects or string arrays and calls one helper: Calc, FormulaAnalyse,
 * FormulaAnalyseEx, FormulaClass, CommonFunction.GetIndexSqlExpression or FirmSortSystem.
 * Page_Load runs test2 alone. Results are kept in locals and the page renders nothing of its own.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.TestFolder
{
	/// <summary>
	/// testmethod 的摘要说明。
	/// </summary>
	public class testmethod : System.Web.UI.Page
	{
		
		//允许我们使用对窗体上控件的可编程方式访问。
		protected System.Web.UI.WebControls.ListBox ListBox1;
		protected System.Web.UI.WebControls.Button Button1;
		protected Microsoft.Web.UI.WebControls.TreeView TreeView1;
		

		public static void RenderMethodMyRadio(HtmlTextWriter output, System.Web.UI.Control container)
		{
			
		}
	

		/// <summary>
		/// Empty handler attached to PreRender in InitializeComponent.
		/// </summary>
		private void OnPreRender(object sender, System.EventArgs e)
		{
		}
			
		private void test1()
		{
			// StringDictionary keys are case-insensitive, so "N3" and "n3" are the same key, and
			// adding both throws ArgumentException.
			StringDictionary setCondition=new StringDictionary();
			StringDictionary setData=new StringDictionary();
			
			setCondition.Add("N3","!-1D-2&-2F-1|1+(2*-3)G-5|-(-1+2)A5&5B6&1C2");
			setCondition.Add("N4","N3+-N4+N1");
			setCondition.Add("N5","N3/-N2+(N1*2+-5)");

			setData.Add("N1","1");
			setData.Add("N2","2");
			setData.Add("N3","-3");
			setData.Add("N4",""); 
			


			StringDictionary value=Calc.CalcFormula(setData,setCondition);
			
		}
		private void test2()
		{
			string[] NameVaule={"Y1+n2A2","Y1+n2*N3"};
			StringDictionary setValue=new StringDictionary();
			setValue.Add("Y1","2");
			setValue.Add("N2","8");
			setValue.Add("N3","8");
			setValue.Add("N4","3"); 
			
			Calc.CalcExpression(setValue,NameVaule);

		}
		private void test3()
		{
			StringDictionary setCondition=new StringDictionary();
			StringDictionary setData=new StringDictionary();
			
			setCondition.Add("N6","n5*n3");
			setCondition.Add("N5","2*-n3");
			


			setData.Add("N3","1");
			setData.Add("N5","1");
			setData.Add("N6","1");
		


			Calc.CalcFormulaRecursive(setData,setCondition,null);
		
		}

		private void test4()
		{
			StringDictionary setCondition=new StringDictionary();
			
			
			setCondition.Add("N1","n5+n2");
			setCondition.Add("N2","N3*N4");
			
			// Only N1 is requested; its formula refers to N2, which has a formula of its own in
			// setCondition.
			string[] returns=new string[]{"N1"};

			FormulaAnalyse fa=new FormulaAnalyse(returns,setCondition); 
			// GetFormula is called before GetVariable on the same instance, the same order test5
			// uses.
			fa.GetFormula();

			fa.GetVariable();
			
		}
		private void test5()
		{
			StringDictionary setCondition=new StringDictionary();
			
			
			setCondition.Add("N1","n5+n2");
			setCondition.Add("N2","N3/N4");
			
			string[] returns=new string[]{"N1+N2"};

			FormulaAnalyseEx fa=new FormulaAnalyseEx(returns,setCondition); 
			fa.GetFormula();

			fa.GetVariable();
			
		}
		
		private void test6()
		{
			// Each entry has the form target=expression, and FormulaClass is built from the whole
			// array at once.
			string[] Formula=new string[]
									{
										"N1=N2*N3","N6=N7-N8",
										"N3=N6","N4=N1"
									};
			
			FormulaClass fc=new FormulaClass(Formula);

			StringDictionary multiplication=fc.DicMultiply;
			StringDictionary addition=fc.ArrAdd;
			
		}
		private void test7()
		{
			
			string[] condition={
								   "N1+N2*N3"
								   ,"N6"
								   ,"N3*N6"
								   ,"N4/N1+N5"
								   ,"1+N1"
								   ,"N1*8+10"
							   
							   };
			CommonFunction.GetIndexSqlExpression(condition);
		}
		//测试大客户合并的相关业务逻辑
		private void test11()
		{
			// The connection string comes from HBBBConfiguration, not from the session as in the
			// service methods.
			string strConnectionString = SELSARO.HBBB.Common.HBBBConfiguration.ConnectionString;
			FirmSortSystem fs=new FirmSortSystem(strConnectionString);
			// The first argument is a comma-separated pair, and the second a code list wrapped in
			// leading and trailing commas.
			fs.GetAllChildEntity("286,44",",0001,0002,0003,0004,0005,");
		}
		/// <summary>
		/// Only test2 runs on load; change this call to another testN method to exercise a
		/// different helper.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			test2();
		}

		#region Web 窗体设计器生成的代码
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
			this.PreRender += new EventHandler(this.OnPreRender);
		}
		#endregion
	}
}
