/*
 * Checks three rules of the shared layer directly, without the site. The hidden-field XML helpers
 * keep values apart by kind, section and key. FirmAuth refuses a function for a firm status it
 * does not list, with exception 121. Exception 124 renders its texts as XML and is found inside a
 * wrapping exception. The static constructor supplies the exception and firm-auth XML these
 * classes read, so it runs before any fact.
 */
using System;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using Xunit;

namespace HBBB.Tests
{
	/// <summary>The rules the start jobs rest on, through the layer's own classes.</summary>
	public class RuleTests
	{
		/// <summary>
		/// Exceptions 121 and 124 get marked texts such as C121, so an assertion can tell which
		/// entry produced a message. ConsolidateOnly is listed for status 1 only, and AnyFirm for
		/// 1, 0 and -1.
		/// </summary>
		static RuleTests()
		{
			CommonException.ExceptionFileContext = "<Exceptions>"
				+ "<Exception Number=\"121\" Title=\"T121\" Cause=\"C121\" Resolve=\"R121\" Person=\"P\"/>"
				+ "<Exception Number=\"124\" Title=\"T124\" Cause=\"C124\" Resolve=\"R124\" Person=\"P\"/></Exceptions>";
			FirmAuth.FirmAuthFileContext = "<FirmAuth><Function Code=\"ConsolidateOnly\" Status=\"1\"/>"
				+ "<Function Code=\"AnyFirm\" Status=\"1,0,-1\"/></FirmAuth>";
		}

		/// <summary>
		/// A later write to the same kind, section and key replaces the value. A kind never
		/// written, or text that is not XML, reads back as an empty string.
		/// </summary>
		[Fact]
		public void HiddenFieldXmlKeepsEachKindSectionAndKeyApart()
		{
			string xml = CommonFunction.SetValueToXml("", "System", "StateBar", "Tip", "a<b&\"c\"");
			xml = CommonFunction.SetValueToXml(xml, "Event", "StateBar", "Tip", "event");
			xml = CommonFunction.SetValueToXml(xml, "System", "StateBar", "Tip", "second");
			Assert.Equal("second", CommonFunction.GetValueFormXml(xml, "System", "StateBar", "Tip"));
			Assert.Equal("event", CommonFunction.GetValueFormXml(xml, "Event", "StateBar", "Tip"));
			Assert.Equal("", CommonFunction.GetValueFormXml(xml, "Assistant", "StateBar", "Tip"));
			Assert.Equal("", CommonFunction.GetValueFormXml("not xml", "System", "StateBar", "Tip"));
		}

		/// <summary>
		/// Status 0 and an empty status are both refused, with the cause of entry 121. A null
		/// function code passes the check.
		/// </summary>
		[Fact]
		public void FirmAuthRefusesAFunctionForAFirmStatusItDoesNotList()
		{
			CommonException refused = Assert.Throws<CommonException>(() => FirmAuth.Check("ConsolidateOnly", "0"));
			Assert.Equal("C121", refused.ErrorCause);
			Assert.Throws<CommonException>(() => FirmAuth.Check("ConsolidateOnly", ""));
			FirmAuth.Check("ConsolidateOnly", "1");
			FirmAuth.Check("AnyFirm", "");
			FirmAuth.Check(null, "0");
		}

		/// <summary>
		/// GetException returns the CommonException inside a wrapper, and any other exception as it
		/// is.
		/// </summary>
		[Fact]
		public void TheTimeOutErrorCarriesItsTextsAndIsFoundInsideAWrapper()
		{
			CommonException timeout = new CommonException(124);
			Exception wrapped = new System.Web.HttpUnhandledException("wrapped", timeout);
			Assert.Same(timeout, CommonException.GetException(wrapped));
			Assert.Equal("<Error Number=\"124\" Title=\"T124\" Cause=\"C124\" Resolve=\"R124\" Person=\"P\" />", timeout.XmlError);
			Exception other = new InvalidOperationException();
			Assert.Same(other, CommonException.GetException(other));
		}
	}
}
