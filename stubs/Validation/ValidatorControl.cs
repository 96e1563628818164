// Stand-in for Ultra.Toolkit.Validation.ValidatorControl, a third-party input-validation control
// that the private database form places on the page. The code uses no member of it; the form's
// ASP.NET validators do the checking, so this control renders nothing.
using System.Web.UI;

namespace Ultra.Toolkit.Validation
{
	public class ValidatorControl : Control
	{
	}
}
