using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
	public static class Extensions
	{
		static readonly Regex StripHtmlRegEx = new Regex("<(.|\\n)*?>");

		public static string StripHtml(this string html)
		{
			// Null or empty input yields null, not an empty string; tags are removed before
			// "&nbsp;" becomes a space.
			if (!string.IsNullOrEmpty(html))
				return StripHtmlRegEx.Replace(html, "").Replace("&nbsp;", " ");

			return null;
		}

		public static string SafeTrim(this string text)
		{
			// Null becomes an empty string, so the result is never null.
			return (text ?? string.Empty).Trim();
		}
	}
}
