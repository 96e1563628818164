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

namespace SELSARO.HBBB.Common.ValueControl
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.FunctionProxy.FunctionImplement
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Data.Constant
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Web.web.PrivateDB
{
	internal class NamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Web.aspx.UserGroupManage
{
	internal class NamespaceAnchor
	{
	}
}
