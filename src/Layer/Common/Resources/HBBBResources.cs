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
}
