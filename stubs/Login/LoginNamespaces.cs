// Stands in for the sign-in COM component and its login-context framework: the template guide pages
// import these namespaces but call nothing in them, so only the namespaces exist here.
namespace U8Login
{
	internal class NamespaceAnchor
	{
	}
}

namespace SelsaRo.U8.Framework.LoginContext
{
	internal class NamespaceAnchor
	{
	}
}
