/*
 * One query pair that is added to a web view's URL, edited in the inspector (NGUIWebview).
 */
using System;

namespace ActTransmission
{
	[Serializable]
	public class GetData
	{
		public string Key;
		public string Value;

		/// <summary>
		/// The pair as a URL fragment to append to a query, "&amp;key=value", both escaped.
		/// </summary>
		public override string ToString()
		{
			return PublicMethod.StringBuild("&", PublicMethod.MyEscapeURL(Key), "=", PublicMethod.MyEscapeURL(Value));
		}
	}
}
