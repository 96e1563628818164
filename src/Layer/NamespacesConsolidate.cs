// Namespaces that the consolidation pages name only in using directives; each needs one type to exist.
// UFSSystemSetting is named only by a using alias (modules/control/ConsolidateInstanceModule.ascx.cs).
namespace SELSARO.HBBB.SystemFramework.Common
{
	internal class ConsolidateNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Web.modules.system
{
	internal class ConsolidateNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.BusinessFacade.UFSSystemSetting
{
	internal class ConsolidateNamespaceAnchor
	{
	}
}
