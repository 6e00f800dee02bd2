/*
 * Shared helpers for the designer UI: argument checks, flattened exception messages, message
 * boxes, OAuth 1.0a and OAuth 2 token retrieval over HttpWebRequest, and a modal wait form backed
 * by a BackgroundWorker. For OAuth 1.0a, GetRequestToken and then GetAccessToken each build and
 * HMAC-SHA1-sign a parameter set. GetToken sends that set as a query string and parses the token
 * pair. The OAuth 2 helper posts an authorization code and extracts named JSON fields.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualStudio.Data;

#endregion

namespace Devart.Common.Vs.DDEX
{
	#region Check

	internal static class Check
	{
		public static void NotNull(object value, string argumentName)
		{
			if (value == null)
				throw new ArgumentNullException(argumentName);
		}

		/// <summary>
		/// Whitespace-only strings are rejected too, and every rejection raises
		/// ArgumentNullException.
		/// </summary>
		public static void NotNullOrEmpty(string value, string argumentName)
		{
			if (String.IsNullOrEmpty(value) || value.Trim().Length == 0)
				throw new ArgumentNullException(argumentName);
		}
	}

	#endregion

	#region Messenger

	public static class ExceptionMessageHelper
	{
		public static string GetExceptionText(Exception ex)
		{
			StringBuilder sb = new StringBuilder();
			AppendInnerMessage(ex, sb);
			return sb.ToString();
		}

		/// <summary>
		/// Recurses through AggregateException children and TargetInvocationException wrappers and
		/// writes one line per innermost message, so an aggregate of two failures gives two lines.
		/// </summary>
		private static void AppendInnerMessage(Exception ex, StringBuilder messageBuilder)
		{
			if (ex is AggregateException)
			{
				foreach (Exception e in (ex as AggregateException).InnerExceptions)
					AppendInnerMessage(e, messageBuilder);
			}
			else if (ex is TargetInvocationException)
				AppendInnerMessage(ex.InnerException, messageBuilder);
			else
				messageBuilder.AppendLine(ex.Message);
		}
	}

	public static class Messenger
	{
		public static void ShowMessage(string message, string productName)
		{
			MessageBox.Show(message, productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void ShowWarning(string message, string productName)
		{
			MessageBox.Show(message, productName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowError(Exception ex, string productName)
		{
			ShowError(ExceptionMessageHelper.GetExceptionText(ex), productName);
		}

		public static void ShowError(string message, string productName)
		{
			MessageBox.Show(message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Returns true only when the user presses OK; Cancel gives false.
		/// </summary>
		public static bool ShowQuestion(string message, string productName)
		{
			return MessageBox.Show(message, productName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
		}

		public static DialogResult ShowQuestion(string message, MessageBoxButtons buttons, string productName)
		{
			return MessageBox.Show(message, productName, buttons, MessageBoxIcon.Question);
		}
	}

	#endregion

	#region OAuth1

	internal static class OAuth1Helper
	{
		private const string OAUTH_SIGNATURE_METHOD = "HMAC-SHA1";
		private const string OAUTH_VERSION = "1.0";
		
		public static void GetRequestToken(string url, string callbackUrl, string consumerKey, string consumerSecret, string productName,
			out string token, out string tokenSecret)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{"oauth_callback", callbackUrl},
				{"oauth_consumer_key", consumerKey},
				{"oauth_nonce", Guid.NewGuid().ToString("n")},
				{"oauth_signature_method", OAUTH_SIGNATURE_METHOD},
				{"oauth_timestamp", GetTimestamp()},
				{"oauth_version", OAUTH_VERSION}
			};
			// No token exists yet, so the signing key is the consumer secret followed by '&' and
			// an empty token secret. The signature is added only after signing, so it is not part
			// of its own base string.
			parameters["oauth_signature"] = GetSignature(consumerSecret + "&", "GET", url, parameters);

			GetToken(url, parameters, productName, out token, out tokenSecret);
		}

		public static void GetAccessToken(string url, string consumerKey, string consumerSecret, string oauthVerifier, string oauthToken, string oauthTokenSecret,
			string productName, out string token, out string tokenSecret)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{"oauth_consumer_key", consumerKey},
				{"oauth_nonce", Guid.NewGuid().ToString("n")},
				{"oauth_signature_method", OAUTH_SIGNATURE_METHOD},
				{"oauth_timestamp", GetTimestamp()},
				{"oauth_token", oauthToken},
				{"oauth_verifier", oauthVerifier},
				{"oauth_version", OAUTH_VERSION}
			};
			// Here the key joins the consumer secret and the token secret from the request step,
			// for example "cs&ts".
			parameters["oauth_signature"] = GetSignature(consumerSecret + "&" + oauthTokenSecret, "GET", url, parameters);

			GetToken(url, parameters, productName, out token, out tokenSecret);
		}
		
		private static void GetToken(string url, Dictionary<string, string> parameters, string productName,
			out string token, out string tokenSecret)
		{
			token = null;
			tokenSecret = null;

			var request = (HttpWebRequest)WebRequest.Create(getUrl(url, parameters));
			request.Method = "GET";
			request.UserAgent = productName;

			HttpWebResponse response = null;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				// Any error body is read and dropped before the original WebException is rethrown.
				if (ex.Response != null)
					GetResponse((HttpWebResponse)ex.Response);

				throw;
			}

			var result = GetResponse(response);
			if (!string.IsNullOrEmpty(result))
			{
				// Parses a form-encoded reply such as "oauth_token=abc&oauth_token_secret=def&x=1"
				// and ignores unknown keys. Values are taken as sent, without URL-decoding.
				foreach (string line in result.Split(new[] { '&' }))
				{
					var parts = line.Split(new[] { '=' });
					if (parts[0] == "oauth_token_secret")
						tokenSecret = parts[1];
					else if (parts[0] == "oauth_token")
						token = parts[1];
				}
			}

			// An empty reply, or one missing either value, is treated as a failure.
			if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(tokenSecret))
				throw new InvalidOperationException("Empty response from server.");
		}

		/// <summary>
		/// Keys are appended raw and values escaped, in the dictionary's enumeration order, after
		/// an unconditional '?'.
		/// </summary>
		private static string getUrl(string url, Dictionary<string, string> parameters)
		{
			var sb = new StringBuilder();
			sb.Append(url);
			sb.Append("?");
			bool notfirst = false;

			foreach (var p in parameters)
			{
				if (notfirst)
					sb.Append("&");
				sb.Append(p.Key).Append("=").Append(Uri.EscapeDataString(p.Value));
				notfirst = true;
			}
			return sb.ToString();
		}

		/// <summary>
		/// The base string is METHOD&amp;escaped-url&amp;escaped-params. The params are sorted by
		/// key, each value is escaped, and then the whole list is escaped again, so a space in a
		/// value becomes %20 and then %2520. The HMAC-SHA1 digest of that string under the key is
		/// returned as Base64.
		/// </summary>
		private static string GetSignature(string token, string method, string url, Dictionary<string, string> parameters)
		{
			var paramSb = new StringBuilder();
			foreach (string key in parameters.Keys.OrderBy(x => x))
			{
				if (paramSb.Length > 0)
					paramSb.Append("&");
				paramSb.Append(key).Append("=").Append(Uri.EscapeDataString(parameters[key]));
			}

			string signatureBase = method + "&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(paramSb.ToString());

			var hmacsha1 = new HMACSHA1(Encoding.ASCII.GetBytes(token));
			var bytes = Encoding.ASCII.GetBytes(signatureBase);
			bytes = hmacsha1.ComputeHash(bytes);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Whole seconds since the Unix epoch in UTC; the fraction is truncated, so 90.7 seconds
		/// gives "90".
		/// </summary>
		private static string GetTimestamp()
		{
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
			return ((long)ts.TotalSeconds).ToString();
		}

		private static string GetResponse(HttpWebResponse response)
		{
			Stream stream = response.GetResponseStream();
			if (response.ContentEncoding == "gzip")
				stream = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);

			using (var sr = new StreamReader(stream))
				return sr.ReadToEnd();
		}
	}

	#endregion

	#region OAuth2

	internal static class OAuth2Helper
	{
		/// <summary>
		/// Exchanges an authorization code at tokenEndpoint and returns the requested fields of the
		/// JSON reply. tokenName is a comma-separated list of field names. Extra headers are added
		/// to the POST as given.
		/// </summary>
		public static string ConnectionOAuthResult(string code, string clientId, string clientSecret, string redirectUri,
			string tokenEndpoint, string tokenName, string productName, bool jsonBody = false, string contentType = @"application/x-www-form-urlencoded;charset=""utf-8""",
			Dictionary<string, string> headers = null)
		{
			if (String.IsNullOrEmpty(code))
				throw new InvalidOperationException("Authorization failed.");

			StringBuilder sb = new StringBuilder();
			// The body is either form-encoded or a hand-built JSON object; form values are
			// URL-encoded, JSON values are inserted without escaping.
			if (!jsonBody)
			{
				// A form body looks like
				// code=XYZ&grant_type=authorization_code&client_id=ID&redirect_uri= . client_id
				// and client_secret appear only when non-empty, and a null redirectUri gives an
				// empty value.
				sb.Append("code=").Append(Uri.EscapeDataString(code));
				sb.Append("&grant_type=authorization_code");

				if (!String.IsNullOrEmpty(clientId))
					sb.Append("&client_id=").Append(Uri.EscapeDataString(clientId));

				if (!String.IsNullOrEmpty(clientSecret))
					sb.Append("&client_secret=").Append(Uri.EscapeDataString(clientSecret));

				sb.Append("&redirect_uri=").Append(Uri.EscapeDataString(redirectUri ?? ""));
			}
			else
			{
				sb.AppendLine("{");
				sb.AppendLine(@"""code"":""" + code + @""",");
				sb.AppendLine(@"""grant_type"":""authorization_code"",");
				if (!String.IsNullOrEmpty(clientId))
					sb.AppendLine(@"""client_id"":""" + clientId + @""",");
				if (!String.IsNullOrEmpty(clientSecret))
					sb.AppendLine(@"""client_secret"":""" + clientSecret + @""",");
				// The last member has no trailing comma, which keeps the object valid whether or
				// not the optional members were written.
				sb.AppendLine(@"""redirect_uri"":""" + redirectUri + @"""");
				sb.AppendLine("}");
			}

			byte[] data = Encoding.UTF8.GetBytes(sb.ToString());

			var request = (HttpWebRequest)WebRequest.Create(tokenEndpoint);
			request.Headers.Add("Accept-Encoding", "gzip");
			request.UserAgent = productName;
			request.Method = "POST";
			request.ContentType = contentType;
			request.ContentLength = data.Length;
			if (headers != null)
			{
				foreach (var header in headers)
					request.Headers.Add(header.Key, header.Value);
			}

			using (var sw = request.GetRequestStream())
			    sw.Write(data, 0, data.Length);

			HttpWebResponse response = null;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				// An HTTP error with a body becomes an InvalidOperationException carrying the raw
				// body text. Failures without a response are rethrown.
				if (ex.Response != null)
				{
					response = (HttpWebResponse)ex.Response;
					throw new InvalidOperationException(GetErrorResponse(response));
				}

				throw;
			}

			return GetResponse(response, tokenName);
		}

		private static string GetErrorResponse(HttpWebResponse response)
		{
			Stream stream = response.GetResponseStream();
			if (response.ContentEncoding == "gzip")
				stream = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);

			using (var sr = new StreamReader(stream))
				return sr.ReadToEnd();
		}

		/// <summary>
		/// The JSON reply is read as XML through JsonReaderWriterFactory. Every element, at any
		/// depth, whose name is in the list takes that element's text. Fields not found stay empty,
		/// so asking for two names when only one is sent yields one value and one empty slot.
		/// Repeated names in tokenName make ToDictionary throw.
		/// </summary>
		private static string GetResponse(HttpWebResponse response, string tokenName)
		{
			Dictionary<string, string> map = tokenName.Split(',').ToDictionary(x => x, x => "");
			
			Stream stream = response.GetResponseStream();
			if (response.ContentEncoding == "gzip")
				stream = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);

			using (var decompress = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas()))
			{
				decompress.Read();
				while (!decompress.EOF)
				{
					// ReadElementContentAsString already moves past the element, so Read is called
					// only in the other branch.
					if (decompress.NodeType == XmlNodeType.Element && map.ContainsKey(decompress.Name))
						map[decompress.Name] = decompress.ReadElementContentAsString();
					else
						decompress.Read();
				}
			}
			return string.Join(",", map.Values.ToArray());
		}
	}

	#endregion

	#region WaitForm

	/// <summary>
	/// Modal progress dialog. Once shown, it starts the supplied action on a BackgroundWorker and
	/// displays its progress reports. It closes when the work completes or Cancel is pressed.
	/// Closing requests cancellation, which the action has to check through CancellationPending.
	/// </summary>
	internal class WaitForm : Form
	{
		private Action<BackgroundWorker> actionDelegate;
		private BackgroundWorker worker;
		private long lastTicks;
		private string productName;

		private IContainer components;
		private Panel pnMain;
		private Button btCancel;
		private Label lbText;
		private ProgressBar progressBar;

		private WaitForm()
		{
			InitializeComponent();
		}

		public WaitForm(string productName, Action<BackgroundWorker> action)
			: this()
		{
			this.productName = productName;
			Check.NotNull(action, "action");

			actionDelegate = action;
			worker = new BackgroundWorker()
			{
				WorkerSupportsCancellation = true,
				WorkerReportsProgress = true,
			};
			worker.DoWork += DoWorkMethod;
			worker.ProgressChanged += OnProgressChanged;
			worker.RunWorkerCompleted += RunWorkerCompletedMethod;
		}

		void WaitForm_Shown(object sender, EventArgs e)
		{
			if (worker != null)
				worker.RunWorkerAsync();
		}

		private void DoWorkMethod(object sender, DoWorkEventArgs e)
		{
			actionDelegate(worker);
		}

		/// <summary>
		/// A string UserState replaces the label text. A non-negative percentage drives the bar in
		/// stages: the first report records the time, and the bar stays in marquee mode until a
		/// report arrives more than 3 seconds later (30,000,000 ticks of 100 ns). From then on
		/// lastTicks is -1 and each percentage is shown in continuous mode.
		/// </summary>
		private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			string t = e.UserState as string;
			if (t != null)
				lbText.Text = t;

			if (e.ProgressPercentage >= 0)
			{
				if (lastTicks == 0)
					lastTicks = DateTime.Now.Ticks;
				else if (lastTicks > 0)
				{
					if (DateTime.Now.Ticks - lastTicks > 30000000) //3
						lastTicks = -1;
				}

				if (lastTicks == -1)
				{
					progressBar.Style = ProgressBarStyle.Continuous;
					progressBar.Value = e.ProgressPercentage;
				}
			}
		}

		/// <summary>
		/// A failure that was not cancelled sets DialogResult to Abort and is shown through
		/// Messenger. Success and cancellation leave the result unchanged.
		/// </summary>
		private void RunWorkerCompletedMethod(object sender, RunWorkerCompletedEventArgs e)
		{
			Close();

			if (!e.Cancelled && e.Error != null)
			{
				DialogResult = DialogResult.Abort;
				Messenger.ShowError(e.Error, productName);
			}
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Any close, by Cancel or after completion, asks the worker to cancel unless that was
		/// already requested.
		/// </summary>
		private void WaitForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (worker != null && !worker.CancellationPending)
				worker.CancelAsync();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: a fixed dialog without a control box, which leaves Cancel as the
		/// visible way to close it. The bar starts in marquee mode.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnMain = new Panel();
			this.btCancel = new Button();
			this.lbText = new Label();
			this.progressBar = new ProgressBar();
			this.pnMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnMain
			// 
			this.pnMain.Controls.Add(this.btCancel);
			this.pnMain.Controls.Add(this.lbText);
			this.pnMain.Controls.Add(this.progressBar);
			this.pnMain.Dock = DockStyle.Fill;
			this.pnMain.Location = new Point(0, 0);
			this.pnMain.Name = "pnMain";
			this.pnMain.Size = new Size(280, 79);
			this.pnMain.TabIndex = 18;
			// 
			// btCancel
			// 
			this.btCancel.Location = new Point(107, 50);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(75, 23);
			this.btCancel.TabIndex = 8;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// lbText
			// 
			this.lbText.AutoSize = true;
			this.lbText.Location = new Point(9, 10);
			this.lbText.Name = "lbText";
			this.lbText.Size = new Size(213, 13);
			this.lbText.TabIndex = 7;
			this.lbText.Text = "Waiting for a background operation to finish";
			// 
			// progressBar
			// 
			this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar.Location = new Point(9, 29);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(264, 15);
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.progressBar.TabIndex = 6;
			// 
			// WaitForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(280, 79);
			this.ControlBox = false;
			this.Controls.Add(this.pnMain);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitForm";
			this.RightToLeftLayout = true;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.FormClosed += new FormClosedEventHandler(this.WaitForm_FormClosed);
			this.Shown += new EventHandler(this.WaitForm_Shown);
			this.pnMain.ResumeLayout(false);
			this.pnMain.PerformLayout();
			this.ResumeLayout(false);
		}
	}

	#endregion
}
