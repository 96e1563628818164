/*
 * Plain value bundle describing one operation state, from its image and tooltip to its enabled
 * flag and script.
 */
namespace SELSARO.HBBB.Web.modules.component
{
	//操作状态
	public struct State 
	{
		public string Value;
		public string ImageUrl;
		public string ToolTip;
		public string ConfirmMsg;
		public bool   Enabled;
		public string EventName;
		public string ScriptBlock;
			
	}
}
