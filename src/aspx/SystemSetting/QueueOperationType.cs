namespace SELSARO.HBBB.Web.aspx.SystemSetting
{
	/// <summary>
	/// 主管控制用的公共类
	/// </summary>
	public enum QueueOperationType
	{
		/// <summary>
		/// Implicit values run 0 to 3 in declared order; keep it if numbers are stored.
		/// </summary>
		QueueModify,		//机构调整界面打开
		QueueDetail,		//机构明细界面打开
		QueueDelete,		//删除机构
		QueueAdd			//增加机构
	}
}
