// Namespaces that the code names only in using directives; each needs one type to exist.
namespace SELSARO.HBBB.Common.Initialization
{
	internal class NamespaceAnchor
	{
	}
}
