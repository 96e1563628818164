/*
 * Exceptions for private database registration; four take their message from the caller, and two
 * read a localized message from the resource manager by key.
 */
using System;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.SystemFramework.UserException
{
	/// <summary>私有库连不上或不是合并报表的私有库</summary>
	public class DbConnectionException : Exception
	{
		public DbConnectionException(string message) : base(message)
		{
		}
	}

	/// <summary>读取私有库注册信息失败</summary>
	public class DbQueryException : Exception
	{
		public DbQueryException(string message) : base(message)
		{
		}
	}

	/// <summary>注册编码或数据库已经注册过</summary>
	public class PrivateDbAlreadyHaveException : Exception
	{
		public PrivateDbAlreadyHaveException(string message) : base(message)
		{
		}
	}

	/// <summary>私有库还有账套使用，不能删除</summary>
	public class PrivateDbDeleteException : Exception
	{
		public PrivateDbDeleteException(string message) : base(message)
		{
		}
	}

	/// <summary>账套已经关联了数据库</summary>
	public class FirmDbLinkExistException : Exception
	{
		/// <summary>
		/// The resource lookup runs each time the exception is constructed, so the message follows
		/// the resources current at that moment.
		/// </summary>
		public FirmDbLinkExistException() : base(HBBBResources.HBBBRes().HBBBResMgr.GetString("Error.FirmDbLinkExist"))
		{
		}
	}

	/// <summary>私有库已经被其他账套使用</summary>
	public class FirmDbAlreadyUsedException : Exception
	{
		public FirmDbAlreadyUsedException() : base(HBBBResources.HBBBRes().HBBBResMgr.GetString("Error.FirmDbAlreadyUsed"))
		{
		}
	}
}
