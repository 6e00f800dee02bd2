/*
 * Carries a failed API request's HTTP status code and parsed JSON body along with the message and
 * inner exception. The status stays at zero and the body at null unless the four-argument
 * constructor or the setters fill them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce
{
	internal sealed class ApiRequestException : Exception
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HttpStatusCode statusCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private JContainer jsonBody;

		public HttpStatusCode GetStatusCode()
		{
			return statusCode;
		}

		public void SetStatusCode(HttpStatusCode value)
		{
			statusCode = value;
		}

		public JContainer GetJsonBody()
		{
			return jsonBody;
		}

		public void SetJsonBody(JContainer value)
		{
			jsonBody = value;
		}

		internal ApiRequestException(string message)
			: base(message)
		{
		}

		internal ApiRequestException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Both extra values go through the setters, so they are stored exactly as the getters
		/// later return them.
		/// </summary>
		internal ApiRequestException(string message, Exception innerException, HttpStatusCode statusCode, JContainer jsonBody)
			: base(message, innerException)
		{
			SetStatusCode(statusCode);
			SetJsonBody(jsonBody);
		}
	}
}
