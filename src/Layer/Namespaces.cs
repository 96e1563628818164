// Namespaces that the code names only in using directives; each needs one type to exist.
namespace SELSARO.HBBB.Common.Initialization
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Const
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.ConstCode
{
	internal class NamespaceAnchor
	{
	}
}
