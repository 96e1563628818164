// Namespaces that the search pages name only in using directives; each needs one type to exist.
namespace SELSARO.HBBB.BusinessFacade.Report
{
	internal class SearchesNamespaceAnchor
	{
	}
}
namespace SELSARO.HBBB.BusinessFacade.Util
{
	internal class SearchesNamespaceAnchor
	{
	}
}
namespace SELSARO.HBBB.SystemFramework.Util
{
	internal class SearchesNamespaceAnchor
	{
	}
}
namespace SELSARO.HBBB.Security
{
	internal class SearchesNamespaceAnchor
	{
	}
}
namespace SELSARO.HBBB.Common.Interface.Index
{
	internal class SearchesNamespaceAnchor
	{
	}
}
namespace SELSARO.HBBB.Common.DS
{
	internal class SearchesNamespaceAnchor
	{
	}
}
