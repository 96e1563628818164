// Stands in for the third-party validator Ultra.Toolkit.Validation.ValidatorControl: a validator of
// one text box that checks its length in bytes (a Chinese character counts two, as in the database's
// original character set) and characters it must not contain, on the server only.
using System;
using System.Web.UI.WebControls;

namespace Ultra.Toolkit.Validation
{
	public class ValidatorControl : BaseValidator
	{
		/// <summary>Longest value in bytes; 0 means no limit.</summary>
		public int MaxByteLength
		{
			get { return ViewState["MaxByteLength"] == null ? 0 : (int)ViewState["MaxByteLength"]; }
			set { ViewState["MaxByteLength"] = value; }
		}

		/// <summary>Characters the value must not contain.</summary>
		public string InvalidChars
		{
			get { return ViewState["InvalidChars"] == null ? "" : (string)ViewState["InvalidChars"]; }
			set { ViewState["InvalidChars"] = value; }
		}

		/// <summary>A placed validator that names no text box (the private-database form has such) has nothing to check.</summary>
		protected override bool ControlPropertiesValid()
		{
			return ControlToValidate == "" || base.ControlPropertiesValid();
		}

		/// <summary>It checks on the server only: rendered as a client-side validator it would name no client function.</summary>
		protected override bool DetermineRenderUplevel()
		{
			return false;
		}

		protected override bool EvaluateIsValid()
		{
			if (ControlToValidate == "")
			{
				return true;
			}
			string value = GetControlValidationValue(ControlToValidate);
			if (value == null)
			{
				return true;
			}
			int bytes = 0;
			foreach (char c in value)
			{
				bytes += c < 128 ? 1 : 2;
			}
			return (MaxByteLength == 0 || bytes <= MaxByteLength) && value.IndexOfAny(InvalidChars.ToCharArray()) < 0;
		}
	}
}
