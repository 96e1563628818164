// Namespaces that the sample pages and services name only in using directives; each needs one type to exist.
namespace SELSARO.HBBB.Common.Util.FormulaDesigner
{
	/// <summary>
	/// Each anchor file uses its own class name, so a namespace anchored from two files would still
	/// compile without a duplicate type definition.
	/// </summary>
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Util.Parse
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.DbUtil
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Data.DataConvert
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.OtherTools
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.GenerateEliminationItem
{
	/// <summary>
	/// SubmitToQueue also lives in this namespace; the anchor's different name lets both exist side
	/// by side.
	/// </summary>
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.GenerateEliminationItem.BaseDataCacheForEliminationItem
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.Configuration
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.ExceptionManager
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.LogManager
{
	internal class SampleNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Web.Resources.PubPage
{
	/// <summary>
	/// Being internal and empty, these anchors add nothing to the assembly's public types.
	/// </summary>
	internal class SampleNamespaceAnchor
	{
	}
}
