/*
 * Saves the draft definitions of a new sample through the firm's connection string.
 */
using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 内置模板（aspx/Template/TemplateData.xml）中属于单位自己的数据。
	/// </summary>
	public class TemplateSystem
	{
		private string strConn;

		public TemplateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>
		/// 写入新样表的底稿定义。合并项目和抵销关系由它们自己的部分保存，内置模板中没有这两部分数据。
		/// </summary>
		public bool InsertTemplatePrivateData(int sampleID, DefineDraftData draftData, ConsolidateItemData itemData, EliminationRelateData relateData)
		{
			// Only the DraftDefine table of draftData is written, by DefineDraftSystem.SaveDraft
			// inside one transaction.
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				DefineDraftSystem.SaveDraft(transaction, sampleID, draftData.Tables["DraftDefine"]);
			});
			return true;
		}
	}
}
