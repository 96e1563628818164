// Namespaces that the elimination pages import without using a type from them.
namespace SELSARO.HBBB.Common.Implement.Facade
{
	internal class EliminationNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Reqeust
{
	internal class EliminationNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Reqeust.QueryReqParams
{
	internal class EliminationNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.QueueSystem
{
	internal class EliminationNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Exc
{
	internal class EliminationNamespaceAnchor
	{
	}
}

namespace SELSARO.HBBB.Common.Implement.InstanceData
{
	internal class EliminationNamespaceAnchor
	{
	}
}
