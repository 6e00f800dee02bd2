/*
 * SSIS connection manager that keeps a Salesforce connection string in a
 * SalesforceConnectionStringBuilder, while five secrets (password, security token, proxy password,
 * client secret, refresh token) live in separate fields. Plain settings are read and written
 * straight through the builder by key. The ConnectionString property returns a copy with the
 * secrets removed, and SaveToXML writes that string plus each non-empty secret as its own node
 * marked Sensitive. LoadFromXML reverses this, and AcquireConnection copies the fields into the
 * builder before building a SalesforceConnection from the full string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using Microsoft.SqlServer.Dts.Runtime;

using Devart.SSIS.Salesforce.Attributes;
using Devart.Data.Salesforce;

namespace Devart.SSIS.Salesforce
{
	[
	EditorBrowsable(EditorBrowsableState.Never),
	DtsConnection(
	ConnectionType = "DevartSalesforce",
	DisplayName = "Devart Salesforce Connection Manager",
	Description = "Devart Connection manager for Salesforce connections",
	IconResource = "Devart.SSIS.Salesforce.Images.Sforce.ConnManager.ico",
	UITypeName = "Devart.SSIS.Salesforce.Design.SalesforceConnectionManagerUI,Devart.SSIS.Salesforce.140, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=09af7300eec23701",
	LocalizationType = typeof(SalesforceConnectionManager),
	ConnectionContact = "Devart")]
	public class SalesforceConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Constants

		/// <summary>
		/// Name of the persisted root element: LoadFromXML rejects any other root name, and
		/// validation errors use it as the source name.
		/// </summary>
		private const string CLASS_NAME = "SalesforceConnectionManager";

		private const string CONNECTION_STRING = "ConnectionString";
		/// <summary>
		/// These names double as XML element names for the secrets. Password is also a builder key
		/// removed in GetConnectionString, while the other builder keys there are spelled with
		/// spaces, e.g. "Proxy Password".
		/// </summary>
		private const string PASSWORD = "Password";
		private const string SECURITY_TOKEN = "SecurityToken";
		private const string PROXY_PASSWORD = "ProxyPassword";
		private const string CLIENT_SECRET = "ClientSecret";
		private const string REFRESH_TOKEN = "RefreshToken";

		#endregion

		#region Constructors

		/// <summary>
		/// Runs for each new instance, so creating a manager can change the TLS setting for the
		/// whole process.
		/// </summary>
		public SalesforceConnectionManager()
		{
			Enable_TLS_12();
		}

		#endregion

		#region Get/Set properties

		[Category("Login Information")]
		[ResDescription("Login_User")]
		[RefreshProperties(RefreshProperties.All)]
		public string User
		{
			// Non-secret settings go straight into the builder under its keys, so they appear in
			// ConnectionString and are persisted with it.
			get { return (string)GetValue("UserId"); }
			set { SetValue("UserId", value); }
		}

		[Category("Login Information")]
		[ResDescription("Login_Password")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public string Password
		{
			// Secrets are held in backing fields. The builder receives them only in
			// SetConnectionString or SetAdditionalProperties, and GetConnectionString strips them
			// from the exposed string.
			get { return password; }
			set { password = value; }
		}
		[Category("Login Information")]
		[ResDescription("Login_SecurityToken")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public string SecurityToken
		{
			get { return securityToken; }
			set { securityToken = value; }
		}		
		[ResDescription("SalesforceConnectionString_AuthenticationType")]
		[Category("Login Information")]
		[RefreshProperties(RefreshProperties.All)]
		public AuthenticationType Authentication
		{
			get { return (AuthenticationType)GetValue("Authentication Type"); }
			set { SetValue("Authentication Type", value); }
		}		
		[ResDescription("SalesforceConnectionString_ClientId")]
		[Category("Login Information")]
		[RefreshProperties(RefreshProperties.All)]
		public string ClientId
		{
			get { return (string)GetValue("Client Id"); }
			set { SetValue("Client Id", value); }
		}
		[Category("Login Information")]
		[ResDescription("SalesforceConnectionString_ClientSecret")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public string ClientSecret
		{
			get { return clientSecret; }
			set { clientSecret = value; }
		}
		[Category("Login Information")]
		[ResDescription("SalesforceConnectionString_RefreshToken")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public string RefreshToken
		{
			get { return refreshToken; }
			set { refreshToken = value; }
		}

		[Category("Proxy Information")]
		[ResDescription("Proxy_Host")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyHost
		{
			get { return (string)GetValue("Proxy Host"); }
			set { SetValue("Proxy Host", value); }
		}

		[Category("Proxy Information")]
		[ResDescription("Proxy_Port")]
		[RefreshProperties(RefreshProperties.All)]
		public int ProxyPort
		{
			get { return (int)GetValue("Proxy Port"); }
			set { SetValue("Proxy Port", value); }
		}

		[Category("Proxy Information")]
		[ResDescription("Proxy_User")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyUser
		{
			get { return (string)GetValue("Proxy User"); }
			set { SetValue("Proxy User", value); }
		}

		[Category("Proxy Information")]
		[ResDescription("Proxy_Password")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { proxyPassword = value; }
		}

		#endregion

		[RefreshProperties(RefreshProperties.All)]
		public override string ConnectionString
		{
			#region Get Code

			get { return GetConnectionString(); }

			#endregion

			#region Set Code

			// Setting the string also copies any non-empty secrets it contains into the fields.
			set { SetConnectionString(value); }

			#endregion
		}

		[Browsable(false)]
		public bool Direct
		{
			#region Get Code
			// False when there is no builder or no Direct key; otherwise the stored value must
			// unbox as bool.
			get { return (connectionStringBuilder != null && connectionStringBuilder.ContainsKey("Direct")) ? (bool)connectionStringBuilder["Direct"] : false; }
			
			#endregion
		}

		#region Overrides

		/// <summary>
		/// Only these four values are checked, so SecurityToken, RefreshToken and the proxy
		/// settings never fail validation. The first missing value reported ends the check.
		/// </summary>
		public override DTSExecResult Validate(IDTSInfoEvents infoEvents)
		{
			// Every authentication type other than UserNamePassword is validated as client id plus client
			// secret.
			if (Authentication == AuthenticationType.UserNamePassword)
			{
				if (string.IsNullOrEmpty(User))
				{
					infoEvents.FireError(0, CLASS_NAME, "No user name specified.", string.Empty, 0);
					return DTSExecResult.Failure;
				}
				if (string.IsNullOrEmpty(Password))
				{
					infoEvents.FireError(0, CLASS_NAME, "No login password specified.", string.Empty, 0);
					return DTSExecResult.Failure;
				} 
			}
			else
			{
				if (string.IsNullOrEmpty(ClientId))
				{
					infoEvents.FireError(0, CLASS_NAME, "No client id specified.", string.Empty, 0);
					return DTSExecResult.Failure;
				} 
				if (string.IsNullOrEmpty(ClientSecret))
				{
					infoEvents.FireError(0, CLASS_NAME, "No client secret specified.", string.Empty, 0);
					return DTSExecResult.Failure;
				} 
			}
			return DTSExecResult.Success;
		}

		public override object AcquireConnection(object txn)
		{
			// Must run first, because secrets set through the properties or loaded from XML reach
			// the builder only here.
			SetAdditionalProperties();
			// Builds the connection from the full string; this method does not open it.
			return new SalesforceConnection(connectionStringBuilder.ConnectionString);
		}

		public override void ReleaseConnection(object connection)
		{
			// A null argument passes the cast and is skipped, while an object of another type
			// throws InvalidCastException.
			SalesforceConnection con = (SalesforceConnection)connection;
			if (con != null)
			{
				if (con.State != ConnectionState.Closed)
					con.Close();
				con = null;
			}
		}
		#endregion

		#region Save/Load from XML
		public void LoadFromXML(System.Xml.XmlElement root, IDTSInfoEvents infoEvents)
		{
			#region Check DTSID
			if (root.Name != CLASS_NAME)
				throw new Exception(MessageFormatter.Format("Persisted element is not of type {0}.", CLASS_NAME));
			#endregion
			//Connection string
			XmlNode rootNode = root.SelectSingleNode(CONNECTION_STRING);
			// A missing ConnectionString node leaves the current settings unchanged.
			if (rootNode != null)
				ConnectionString = rootNode.InnerText;
			// Runs after the connection string so the separately stored secrets replace any the
			// string set. The saved string carries none, because SaveToXML writes the stripped
			// form.
			LoadSensitiveData(root);
		}

		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			// Layout: a root element named after the class, a ConnectionString child holding the
			// stripped string, then one child per non-empty secret. The root is appended to doc
			// last.
			XmlElement dtsID = doc.CreateElement(string.Empty, CLASS_NAME, string.Empty);
			XmlNode connectionString = doc.CreateNode(XmlNodeType.Element, CONNECTION_STRING,string.Empty);
			connectionString.InnerText = this.ConnectionString;
			dtsID.AppendChild(connectionString);
			SaveSensitiveData(doc, dtsID);
			doc.AppendChild(dtsID);
		}
		#endregion

		#region Private

		private void SetConnectionString(string newValue)
		{
			connectionStringBuilder.ConnectionString = newValue;
			// A secret the builder reports as "" leaves its field unchanged, so a string without
			// that secret does not erase one already held.
			if (connectionStringBuilder.Password != "")
				Password = connectionStringBuilder.Password;
			if (connectionStringBuilder.SecurityToken != "")
				SecurityToken = connectionStringBuilder.SecurityToken;
			if (connectionStringBuilder.ProxyPassword != "")
				ProxyPassword = connectionStringBuilder.ProxyPassword;
			if (connectionStringBuilder.ClientSecret != "")
				ClientSecret = connectionStringBuilder.ClientSecret;
			if (connectionStringBuilder.RefreshToken != "")
				RefreshToken = connectionStringBuilder.RefreshToken;
		}		
		private string GetConnectionString()
		{
			// Works on a copy so the live builder keeps its secrets. For example, from a string
			// holding a user id and a password, only the user id is returned.
			SalesforceConnectionStringBuilder csb = new SalesforceConnectionStringBuilder(connectionStringBuilder.ConnectionString);
			csb.Remove(PASSWORD);
			csb.Remove("Proxy Password");
			csb.Remove("Security Token");
			csb.Remove("Client Secret");
			csb.Remove("Refresh Token");
			return csb.ConnectionString;
		}		
		private void SetAdditionalProperties()
		{
			// A field value replaces the builder value whenever the two differ, so the current
			// property value is always the one used.
			if (connectionStringBuilder.Password != Password)
				connectionStringBuilder.Password = Password;
			if (connectionStringBuilder.SecurityToken != SecurityToken)
				connectionStringBuilder.SecurityToken = SecurityToken;
			if (connectionStringBuilder.ProxyPassword != ProxyPassword)
				connectionStringBuilder.ProxyPassword = ProxyPassword;
			if (connectionStringBuilder.ClientSecret != ClientSecret)
				connectionStringBuilder.ClientSecret = ClientSecret;
			if (connectionStringBuilder.RefreshToken != RefreshToken)
				connectionStringBuilder.RefreshToken = RefreshToken;
		}
		/// <summary>
		/// Keys pass to the builder unchanged, so they must match its keyword names, e.g.
		/// "Authentication Type" with the space.
		/// </summary>
		private void SetValue(string propertyName, object newValue)
		{
			connectionStringBuilder[propertyName] = newValue;
		}
		private object GetValue(string propertyName)
		{
			return connectionStringBuilder[propertyName];
		}
		private void LoadSensitiveData(XmlElement root)
		{
			// An absent node leaves that secret as it was.
			XmlNode node = root.SelectSingleNode(PASSWORD);
			if (node != null)
				Password = node.InnerText;
			node = root.SelectSingleNode(SECURITY_TOKEN);
			if (node != null)
				SecurityToken = node.InnerText;
			node = root.SelectSingleNode(PROXY_PASSWORD);
			if (node != null)
				ProxyPassword = node.InnerText;
			node = root.SelectSingleNode(CLIENT_SECRET);
			if (node != null)
				ClientSecret = node.InnerText;
			node = root.SelectSingleNode(REFRESH_TOKEN);
			if (node != null)
				RefreshToken = node.InnerText;
		}
		private void SaveSensitiveData(XmlDocument doc, XmlElement dtsID)
		{
			// Null or empty secrets are not written, so on load their fields keep their prior
			// values.
			XmlNode encryptedNode = null;
			if (!string.IsNullOrEmpty(Password))
			{
				encryptedNode = CreateNode(doc, PASSWORD, Password);
				dtsID.AppendChild(encryptedNode);
			}
			if (!string.IsNullOrEmpty(SecurityToken))
			{
				encryptedNode = CreateNode(doc, SECURITY_TOKEN, SecurityToken);
				dtsID.AppendChild(encryptedNode);
			}
			if (!string.IsNullOrEmpty(ProxyPassword))
			{
				encryptedNode = CreateNode(doc, PROXY_PASSWORD, ProxyPassword);
				dtsID.AppendChild(encryptedNode);
			}
			if (!string.IsNullOrEmpty(ClientSecret))
			{
				encryptedNode = CreateNode(doc, CLIENT_SECRET, ClientSecret);
				dtsID.AppendChild(encryptedNode);
			}
			if (!string.IsNullOrEmpty(RefreshToken))
			{
				encryptedNode = CreateNode(doc, REFRESH_TOKEN, RefreshToken);
				dtsID.AppendChild(encryptedNode);
			}
		}
		private XmlNode CreateNode(XmlDocument doc, string nodeName, string nodeValue)
		{
			// The value is written as plain inner text, and only the Sensitive="1" attribute marks
			// it for the package protection level.
			XmlAttribute sensitiveAttribute = doc.CreateAttribute("Sensitive");
			sensitiveAttribute.Value = "1";

			XmlNode node = doc.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
			node.Attributes.Append(sensitiveAttribute);
			node.InnerText = nodeValue;
			return node;
		}
		private void Enable_TLS_12()
		{
			try
			{
				// ServicePointManager.SecurityProtocol is process-wide, so the change affects
				// every other connection in the process.
				var currentProtocol = System.Net.ServicePointManager.SecurityProtocol;
				// Acts only when the current value is exactly Ssl3|Tls, Tls or Ssl3. Any other
				// value, including one that already has Tls12, is left alone.
				if (currentProtocol == (System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls) ||
					currentProtocol == System.Net.SecurityProtocolType.Tls || currentProtocol == System.Net.SecurityProtocolType.Ssl3)
				{
					// Starts from Tls alone, so Ssl3 is dropped. Tls11 is added when the enum
					// defines a member equal to 768 and Tls12 when one equals 3072, so finding
					// both gives Tls|Tls11|Tls12.
					var prot = System.Net.SecurityProtocolType.Tls;
					foreach (var val in typeof(System.Net.SecurityProtocolType).GetEnumValues())
					{
						if ((int)val == 768)
						{
							prot |= System.Net.SecurityProtocolType.Tls11;
						}
						else if ((int)val == 3072)
						{
							prot |= System.Net.SecurityProtocolType.Tls12;
						}
					}
					System.Net.ServicePointManager.SecurityProtocol = prot;
				}
			}
			catch { }
		}
		#endregion

		/// <summary>
		/// Holds every non-secret setting. After SetConnectionString or SetAdditionalProperties it
		/// holds the secrets too.
		/// </summary>
		private SalesforceConnectionStringBuilder connectionStringBuilder = new SalesforceConnectionStringBuilder();
		/// <summary>
		/// Starts as "" rather than null, so an unset secret matches the builder's empty value in
		/// SetAdditionalProperties.
		/// </summary>
		private string password = "";
		private string securityToken = "";
		private string proxyPassword = "";
		private string clientSecret = "";
		private string refreshToken = "";
	}
}
