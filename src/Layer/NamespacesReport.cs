// Namespaces that the report pages and ReportService name only in using directives; each needs one type to exist.
namespace SELSARO.HBBB.Common.Security
{
	internal class ReportNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Exceptions
{
	internal class ReportNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.FuncPlugin
{
	internal class ReportNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.CellWrapLib
{
	internal class ReportNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.SystemFramework.BinTransSvr
{
	internal class ReportNamespaceAnchor
	{
	}
}
