/*
 * Turns a QuickBooks connection string into six settings on top of ProviderConnection: company id,
 * access token, access token secret, consumer key, consumer secret and sandbox. A static keyword
 * table maps both the spaced and the unspaced spelling of each key to one canonical name. The
 * string constructor reads the settings by those canonical names. The copy constructor and Clone
 * carry the parsed fields over to a new instance. Equals and GetHashCode both use the base proxy
 * data plus the same six fields, so they stay consistent with each other.
 */
using Devart.Common;
using System.Collections;
namespace Devart.Data.QuickBooks
{
	internal sealed class QuickBooksConnectionStringBuilder2 : ProviderConnection
	{
		/// <summary>
		/// Alias table shared by all instances and handed to the base constructor. The static
		/// constructor fills it before any instance can be built.
		/// </summary>
		private static readonly Hashtable keywords;

		private string companyId;

		private string accessToken;

		private string accessTokenSecret;

		private string consumerKey;

		private string consumerSecret;

		private bool sandbox;

		public QuickBooksConnectionStringBuilder2(string connectionString) : base(connectionString, QuickBooksConnectionStringBuilder2.keywords)
		{
			// Every read uses the canonical name the alias table maps to. The second argument is
			// the fallback passed to the base conversion: "" for strings and false for sandbox.
			this.companyId = base.ConvertValueToString("company id", "");
			this.accessToken = base.ConvertValueToString("access token", "");
			this.accessTokenSecret = base.ConvertValueToString("access token secret", "");
			this.consumerKey = base.ConvertValueToString("consumer key", "");
			this.consumerSecret = base.ConvertValueToString("consumer secret", "");
			this.sandbox = base.ConvertValueToBoolean("sandbox", false);
		}

		public QuickBooksConnectionStringBuilder2(QuickBooksConnectionStringBuilder2 source) : base(source)
		{
			this.companyId = source.companyId;
			this.accessToken = source.accessToken;
			this.accessTokenSecret = source.accessTokenSecret;
			this.consumerKey = source.consumerKey;
			this.consumerSecret = source.consumerSecret;
			this.sandbox = source.sandbox;
		}

		public override object Clone()
		{
			return new QuickBooksConnectionStringBuilder2(this);
		}

		public string CompanyId
		{
			get
			{
				return companyId;
			}
		}

		public string AccessToken
		{
			get
			{
				return accessToken;
			}
		}

		public string AccessTokenSecret
		{
			get
			{
				return accessTokenSecret;
			}
		}

		public string ConsumerKey
		{
			get
			{
				return consumerKey;
			}
		}

		public string ConsumerSecret
		{
			get
			{
				return consumerSecret;
			}
		}

		public bool Sandbox
		{
			get
			{
				return sandbox;
			}
		}

		public override bool Equals(object obj)
		{
			QuickBooksConnectionStringBuilder2 other = obj as QuickBooksConnectionStringBuilder2;
			// Equality needs the same proxy settings and all six parsed values to match. The
			// string comparisons are ordinal and case-sensitive.
			return other != null && (base.HasSameProxy(obj) && this.companyId == other.companyId && this.accessToken == other.accessToken && this.accessTokenSecret == other.accessTokenSecret && this.consumerKey == other.consumerKey && this.consumerSecret == other.consumerSecret && this.sandbox == other.sandbox);
		}
		public override string ToMaskedString(bool hidePassword)
		{
			if (hidePassword && !base.HasNoPassword())
			{
				// The Password key is stripped from a copy made with the copy constructor. When no
				// password is present or hiding is off, the full base string is returned instead.
				return new QuickBooksConnectionStringBuilder2(this).GetConnectionStringWithout("Password");
			}
			return base.ToString();
		}
		public override int GetHashCode()
		{
			// Combines the same fields that Equals compares, so any two equal builders produce the
			// same hash.
			return base.GetProxyHashCode() | this.companyId.GetHashCode() | this.accessToken.GetHashCode() | this.accessTokenSecret.GetHashCode() | this.consumerKey.GetHashCode() | this.consumerSecret.GetHashCode() | this.sandbox.GetHashCode();
		}
		static QuickBooksConnectionStringBuilder2()
		{
			// Each setting is registered twice so both spellings resolve to one name; for example
			// "companyid" and "company id" both lead to "company id". Hashtable.Add throws on a
			// duplicate key, so a keyword that AddCommonKeywords already registered cannot be
			// added again here.
			QuickBooksConnectionStringBuilder2.keywords = Utils.CreateHashtable(true);
			ProviderConnection.AddCommonKeywords(QuickBooksConnectionStringBuilder2.keywords);
			QuickBooksConnectionStringBuilder2.keywords.Add("company id", "company id");
			QuickBooksConnectionStringBuilder2.keywords.Add("companyid", "company id");
			QuickBooksConnectionStringBuilder2.keywords.Add("access token", "access token");
			QuickBooksConnectionStringBuilder2.keywords.Add("accesstoken", "access token");
			QuickBooksConnectionStringBuilder2.keywords.Add("access token secret", "access token secret");
			QuickBooksConnectionStringBuilder2.keywords.Add("accesstokensecret", "access token secret");
			QuickBooksConnectionStringBuilder2.keywords.Add("consumer key", "consumer key");
			QuickBooksConnectionStringBuilder2.keywords.Add("consumerkey", "consumer key");
			QuickBooksConnectionStringBuilder2.keywords.Add("consumer secret", "consumer secret");
			QuickBooksConnectionStringBuilder2.keywords.Add("consumersecret", "consumer secret");
			QuickBooksConnectionStringBuilder2.keywords.Add("sandbox", "sandbox");
		}
	}
}
