/*
 * The first HBBBRes call creates one HBBBResources and stores it in a static field. Every later
 * caller shares that single ResourceManager over this assembly's embedded HBBBResources resources.
 */
using System;
using System.Resources;

namespace SELSARO.HBBB.Common.Resources
{
	/// <summary>
	/// 界面文字资源（HBBBResources.resx）。
	/// </summary>
	public class HBBBResources
	{
		private static HBBBResources instance;
		private ResourceManager resMgr;

		private HBBBResources()
		{
			resMgr = new ResourceManager("SELSARO.HBBB.Common.Resources.HBBBResources", typeof(HBBBResources).Assembly);
		}

		public static HBBBResources HBBBRes()
		{
			if (instance == null)
			{
				instance = new HBBBResources();
			}
			return instance;
		}

		public ResourceManager HBBBResMgr
		{
			get { return resMgr; }
		}
	}

	/// <summary>
	/// 资源类的另一个名字：分析账套的页面为它定义了别名 RES，但不使用它。
	/// </summary>
	public class CommonRes
	{
		private CommonRes()
		{
		}
	}
}
