/*
 * Parses and builds connection strings for the QuickBooks provider by adding six login settings to
 * the keyword table shared through SqlShimConnectionStringBuilder. The static constructor builds
 * two tables once: an array of canonical names indexed by keyword number, and a hashtable mapping
 * every accepted spelling to that number. The base class dispatches by number to GetAt, SetAt and
 * Reset, and those reach the cached fields below. Each property setter writes the value to the
 * base store under its canonical name and then caches it in a field, so the two stay in step.
 */
using System;
using System.Collections;
using Devart.Common;
using System.ComponentModel;
using System.Data.Common;

namespace Devart.Data.QuickBooks
{
  public class QuickBooksConnectionStringBuilder : SqlShimConnectionStringBuilder
  {
    /// <summary>
    /// Numbers 0x12 to 0x17 (18 to 23) are the slots for these settings in the 24-entry name array;
    /// the new modifier hides a Keywords class of the base type.
    /// </summary>
    private new static class Keywords
    {
      public const int CompanyId = 0x12;
      public const int AccessToken = 0x13;
      public const int AccessTokenSecret = 0x14;
      public const int ConsumerKey = 0x15;
      public const int ConsumerSecret = 0x16;
      public const int Sandbox = 0x17;
    }
    /// <summary>
    /// Canonical name per keyword number, handed to the base constructor.
    /// </summary>
    private static readonly string[] validKeywords;
    /// <summary>
    /// Maps each accepted keyword spelling, with and without spaces, to its keyword number.
    /// </summary>
    private static readonly Hashtable keywords;
    /// <summary>
    /// Cached values; the constructor and Reset both set them to "" or false.
    /// </summary>
    private string companyId;
    private string accessToken;
    private string accessTokenSecret;
    private string consumerKey;
    private string consumerSecret;
    private bool sandbox;

    [Category("Login")]
    [DisplayName("Company Id")]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("QuickBooksConnectionString_CompanyId")]
    public string CompanyId
    {
      get
      {
        return this.companyId;
      }
      set
      {
        // The name passed here must match the entry in validKeywords for this keyword number.
        this.SetValue("Company Id", value);
        this.companyId = value;
      }
    }

    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName("Access Token")]
    [LocalizedDescription("QuickBooksConnectionString_AccessToken")]
    public string AccessToken
    {
      get
      {
        return this.accessToken;
      }
      set
      {
        this.SetValue("Access Token", value);
        this.accessToken = value;
      }
    }

    [PasswordPropertyText(true)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Login")]
    [DisplayName("Access Token Secret")]
    [LocalizedDescription("QuickBooksConnectionString_AccessTokenSecret")]
    public string AccessTokenSecret
    {
      get
      {
        return this.accessTokenSecret;
      }
      set
      {
        this.SetValue("Access Token Secret", value);
        this.accessTokenSecret = value;
      }
    }

    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName("Consumer Key")]
    [LocalizedDescription("QuickBooksConnectionString_ConsumerKey")]
    public string ConsumerKey
    {
      get
      {
        return this.consumerKey;
      }
      set
      {
        this.SetValue("Consumer Key", value);
        this.consumerKey = value;
      }
    }

    [Category("Login")]
    [PasswordPropertyText(true)]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Consumer Secret")]
    [LocalizedDescription("QuickBooksConnectionString_ConsumerSecret")]
    public string ConsumerSecret
    {
      get
      {
        return this.consumerSecret;
      }
      set
      {
        this.SetValue("Consumer Secret", value);
        this.consumerSecret = value;
      }
    }

    [LocalizedDescription("QuickBooksConnectionString_Sandbox")]
    [DefaultValue(false)]
    [Category("Login")]
    [DisplayName("Sandbox")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Sandbox
    {
      get
      {
        return this.sandbox;
      }
      set
      {
        this.SetValue("Sandbox", value);
        this.sandbox = value;
      }
    }

    static QuickBooksConnectionStringBuilder()
    {
      // Length 24 is 0x17 + 1, so a new keyword with a higher number needs a larger array.
      string[] keywordNames = new string[24];
      Hashtable keywordIndexes = Utils.CreateHashtable(true);
      // The common keywords are added first; a QuickBooks spelling that repeats one of their keys
      // would make Hashtable.Add throw and break type initialization.
      SqlShimConnectionStringBuilder.AddCommonKeywords(keywordNames, keywordIndexes);
      keywordNames[Keywords.CompanyId] = "Company Id";
      keywordNames[Keywords.AccessToken] = "Access Token";
      keywordNames[Keywords.AccessTokenSecret] = "Access Token Secret";
      keywordNames[Keywords.ConsumerKey] = "Consumer Key";
      keywordNames[Keywords.ConsumerSecret] = "Consumer Secret";
      keywordNames[Keywords.Sandbox] = "Sandbox";
      // Each login setting is accepted both spaced and run together, e.g. "Company Id" and
      // "CompanyId" both give 0x12; Sandbox has one spelling.
      keywordIndexes.Add((object)"Company Id", (object)Keywords.CompanyId);
      keywordIndexes.Add((object)"CompanyId", (object)Keywords.CompanyId);
      keywordIndexes.Add((object)"Access Token", (object)Keywords.AccessToken);
      keywordIndexes.Add((object)"AccessToken", (object)Keywords.AccessToken);
      keywordIndexes.Add((object)"Access Token Secret", (object)Keywords.AccessTokenSecret);
      keywordIndexes.Add((object)"AccessTokenSecret", (object)Keywords.AccessTokenSecret);
      keywordIndexes.Add((object)"Consumer Key", (object)Keywords.ConsumerKey);
      keywordIndexes.Add((object)"ConsumerKey", (object)Keywords.ConsumerKey);
      keywordIndexes.Add((object)"Consumer Secret", (object)Keywords.ConsumerSecret);
      keywordIndexes.Add((object)"ConsumerSecret", (object)Keywords.ConsumerSecret);
      keywordIndexes.Add((object)"Sandbox", (object)Keywords.Sandbox);
      QuickBooksConnectionStringBuilder.keywords = keywordIndexes;
      QuickBooksConnectionStringBuilder.validKeywords = keywordNames;
    }

    public QuickBooksConnectionStringBuilder()
      : this(null)
    {
    }

    /// <summary>
    /// Defaults are set before parsing so that values in the string overwrite them; a null or empty
    /// string leaves only the defaults.
    /// </summary>
    public QuickBooksConnectionStringBuilder(string connectionString)
      : base(QuickBooksConnectionStringBuilder.validKeywords, QuickBooksConnectionStringBuilder.keywords)
    {
      this.companyId = "";
      this.accessToken = "";
      this.accessTokenSecret = "";
      this.consumerKey = "";
      this.consumerSecret = "";
      this.sandbox = false;
      if (connectionString == null || connectionString == "")
        return;
      this.ConnectionString = connectionString;
    }

    /// <summary>
    /// With loginOnly, CompanyId is compared with ==, the token and key values through
    /// Utils.Compare with its flag set, and Sandbox by value. Without it, the base overload does
    /// the comparison. Any builder that is not a QuickBooksConnectionStringBuilder gives false.
    /// </summary>
    public override bool EquivalentTo(Devart.Common.DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
    {
      QuickBooksConnectionStringBuilder connectionStringBuilder1 = connectionStringBuilder as QuickBooksConnectionStringBuilder;
      if (connectionStringBuilder1 == null)
        return false;
      if (loginOnly)
        return this.CompanyId == connectionStringBuilder1.CompanyId && Utils.Compare(this.AccessToken, connectionStringBuilder1.AccessToken, true) && (Utils.Compare(this.AccessTokenSecret, connectionStringBuilder1.AccessTokenSecret, true) && Utils.Compare(this.ConsumerKey, connectionStringBuilder1.ConsumerKey, true)) && (Utils.Compare(this.ConsumerSecret, connectionStringBuilder1.ConsumerSecret, true) && this.Sandbox == connectionStringBuilder1.Sandbox);
      else
        return base.EquivalentTo(connectionStringBuilder);
    }

    /// <summary>
    /// Sandbox is returned as a boxed bool and the others as strings; unknown numbers go to the
    /// base class.
    /// </summary>
    protected override object GetAt(int index)
    {
      switch (index)
      {
        case 0x12:
          return (object)this.CompanyId;
        case 0x13:
          return (object)this.AccessToken;
        case 0x14:
          return (object)this.AccessTokenSecret;
        case 0x15:
          return (object)this.ConsumerKey;
        case 0x16:
          return (object)this.ConsumerSecret;
        case 0x17:
          return (object)this.Sandbox;
        default:
          return base.GetAt(index);
      }
    }

    /// <summary>
    /// Goes through the property setters, so both the base store and the field are updated;
    /// Convert.ToString turns a null value into "".
    /// </summary>
    protected override void SetAt(int index, string keyword, object value)
    {
      switch (index)
      {
        case 0x12:
          this.CompanyId = Convert.ToString(value);
          break;
        case 0x13:
          this.AccessToken = Convert.ToString(value);
          break;
        case 0x14:
          this.AccessTokenSecret = Convert.ToString(value);
          break;
        case 0x15:
          this.ConsumerKey = Convert.ToString(value);
          break;
        case 0x16:
          this.ConsumerSecret = Convert.ToString(value);
          break;
        case 0x17:
          this.Sandbox = Utils.ObjectToBoolean(value);
          break;
        default:
          base.SetAt(index, keyword, value);
          break;
      }
    }

    /// <summary>
    /// Writes the fields directly, not the properties, so SetValue is not called here; only the
    /// cached value returns to its constructor default.
    /// </summary>
    protected override void Reset(int index)
    {
      switch (index)
      {
        case 0x12:
          this.companyId = "";
          break;
        case 0x13:
          this.accessToken = "";
          break;
        case 0x14:
          this.accessTokenSecret = "";
          break;
        case 0x15:
          this.consumerKey = "";
          break;
        case 0x16:
          this.consumerSecret = "";
          break;
        case 0x17:
          this.sandbox = false;
          break;
        default:
          base.Reset(index);
          break;
      }
    }
  }
}
