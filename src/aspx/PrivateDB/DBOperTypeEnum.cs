namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	/// <summary>
	/// 私有库界面的类型
	/// </summary>
	public enum DBOperTypeEnum
	{
		/// <summary>
		/// Implicit values 0, 1, 2 follow declaration order; inserting shifts them.
		/// </summary>
		DBAdd,			//添加
		DBModify,		//修改
		DBDetails		//明细
	}
}
