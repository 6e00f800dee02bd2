/*
 * Implements a connection string builder for SQL Server Compact that accepts a fixed set of nine
 * keywords. Incoming keywords, including aliases such as "pwd" or "Encryption", are mapped
 * case-insensitively onto a private Keywords value. That value indexes both a canonical-name array
 * and a set of typed fields. Each typed property setter writes the canonical key and its text form
 * into the base dictionary, then updates its field. Reads such as the indexer, TryGetValue and
 * Values come from the fields, so keys that were never set report defaults. Remove, Clear and a
 * null assigned through the indexer put fields back to those defaults. A nested converter lets
 * designers serialize the builder as a call to its string constructor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Data.Common;

using Devart.Common;
using Res = Devart.Common.Res;

namespace System.Data.SqlServerCe
{
  public class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
  {
    /// <summary>
    /// Canonical keyword names, indexed by Keywords value. They also serve as the keys in the base
    /// dictionary and as the Keys collection.
    /// </summary>
    private static readonly string[] validKeywords;
    /// <summary>
    /// Maps every accepted spelling, aliases included, to a Keywords value.
    /// </summary>
    private static readonly Hashtable keywords;

    /// <summary>
    /// Typed copies of the values. GetAt reads these rather than the base dictionary.
    /// </summary>
    private string dataSource;
    private string password;
    private bool persistSecurityInfo;
    private EncryptionMode encryptionMode;
    private int maxDatabaseSize;
    private int autoshrinkThreshold;
    private int defaultLockEscalation;
    private int localeIdentifier;
    private string tempFileDirectory;

    static SqlCeConnectionStringBuilder()
    {
      // Nine slots, one for each Keywords value, 0 through 8.
      string[] tmpValidKeywords = new string[9];
      tmpValidKeywords[(int)Keywords.DataSource] = "Data Source";
      tmpValidKeywords[(int)Keywords.Password] = "Password";
      tmpValidKeywords[(int)Keywords.PersistSecurityInfo] = "Persist Security Info";
      tmpValidKeywords[(int)Keywords.EncryptionMode] = "Encryption Mode";
      tmpValidKeywords[(int)Keywords.MaxDatabaseSize] = "Max Database Size";
      tmpValidKeywords[(int)Keywords.AutoshrinkThreshold] = "Autoshrink Threshold";
      tmpValidKeywords[(int)Keywords.DefaultLockEscalation] = "Default Lock Escalation";
      tmpValidKeywords[(int)Keywords.LocaleIdentifier] = "Locale Identifier";
      tmpValidKeywords[(int)Keywords.TempFileDirectory] = "Temp File Directory";
      validKeywords = tmpValidKeywords;

      // CurrentCultureIgnoreCase lets "Data Source", "DATASOURCE" and "PWD" all match.
      Hashtable hash = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
      hash.Add("data source", Keywords.DataSource);
      hash.Add("DataSource", Keywords.DataSource);
      hash.Add("Password", Keywords.Password);
      hash.Add("pwd", Keywords.Password);
      hash.Add("Persist Security Info", Keywords.PersistSecurityInfo);
      hash.Add("Autoshrink Threshold", Keywords.AutoshrinkThreshold);
      hash.Add("Default Lock Escalation", Keywords.DefaultLockEscalation);
      hash.Add("Encryption Mode", Keywords.EncryptionMode);
      hash.Add("Encryption", Keywords.EncryptionMode);
      hash.Add("Locale Identifier", Keywords.LocaleIdentifier);
      hash.Add("Max Database Size", Keywords.MaxDatabaseSize);
      hash.Add("Temp File Directory", Keywords.TempFileDirectory);
      keywords = hash;
    }

    public SqlCeConnectionStringBuilder()
      : this(null)
    {
    }

    public SqlCeConnectionStringBuilder(string connectionString)
    {
      // These defaults must match the ones Reset restores: locale 1033, PlatformDefault
      // encryption, zeros and empty strings.
      this.dataSource = "";
      this.password = "";
      this.persistSecurityInfo = false;
      this.encryptionMode = EncryptionMode.PlatformDefault;
      this.maxDatabaseSize = 0;
      this.autoshrinkThreshold = 0;
      this.defaultLockEscalation = 0;
      this.localeIdentifier = 1033;
      this.tempFileDirectory = "";

      // Null or "" keeps the defaults. Any other string goes to the base ConnectionString setter,
      // which hands each pair to the indexer below.
      if (connectionString != null && connectionString != "")
        ConnectionString = connectionString;
    }

    public override void Clear()
    {
      // base.Clear empties the stored pairs but not the typed fields. The loop then puts each
      // field back to its default, relying on the enum values matching the array indexes 0 to 8.
      base.Clear();
      for (int i = 0; i < validKeywords.Length; i++)
        Reset((Keywords)i);
    }

    internal void ClearPropertyDescriptors()
    {
      base.ClearPropertyDescriptors();
    }

    /// <summary>
    /// Answers whether the keyword is recognised, not whether it is set. ContainsKey("pwd") is true
    /// on an empty builder.
    /// </summary>
    public override bool ContainsKey(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");
      return keywords.ContainsKey(keyword);
    }

    public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
    {
      // The builder passed in must be exactly this type, and a subclass instance gives false. With
      // loginOnly set, only DataSource is compared.
      if (connectionStringBuilder.GetType() != typeof(SqlCeConnectionStringBuilder))
        return false;

      SqlCeConnectionStringBuilder opt = (SqlCeConnectionStringBuilder)connectionStringBuilder;

      if (loginOnly)
        return Utils.Compare(DataSource, opt.DataSource, true);

      return base.EquivalentTo(connectionStringBuilder);
    }

    /// <summary>
    /// Unset keywords return the field default, for example 1033 for LocaleIdentifier.
    /// </summary>
    private object GetAt(Keywords index)
    {
      switch (index)
      {
        case Keywords.AutoshrinkThreshold:
          return AutoshrinkThreshold;
        case Keywords.DataSource:
          return DataSource;
        case Keywords.DefaultLockEscalation:
          return DefaultLockEscalation;
        case Keywords.EncryptionMode:
          return this.EncryptionMode;
        case Keywords.LocaleIdentifier:
          return LocaleIdentifier;
        case Keywords.MaxDatabaseSize:
          return MaxDatabaseSize;
        case Keywords.Password:
          return Password;
        case Keywords.PersistSecurityInfo:
          return PersistSecurityInfo;
        case Keywords.TempFileDirectory:
          return TempFileDirectory;
        default:
          throw new NotSupportedException(Res.GetString("KeywordNotSupported", validKeywords[(int)index]));
      }
    }

    private Attribute[] GetAttributeArrayFromCollection(AttributeCollection collection)
    {
      Attribute[] attributeArray = new Attribute[collection.Count];
      collection.CopyTo(attributeArray, 0);
      return attributeArray;
    }

    /// <summary>
    /// Throws NotSupportedException on an unknown keyword, whereas TryGetValue returns false.
    /// </summary>
    private Keywords GetIndex(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");
      object value;
      if (Utils.TryGetValue(keywords, keyword, out value))
        return (Keywords)value;
      throw new NotSupportedException(Res.GetString("KeywordNotSupported", keyword));
    }

    protected override void GetProperties(Hashtable propertyDescriptors)
    {
      // Every property found on this object is wrapped with isEditable false and RefreshOnChange
      // false. Each wrapper is keyed by its display name, such as "Data Source", before the base
      // adds its own descriptors.
      foreach (PropertyDescriptor propertyDescritor in TypeDescriptor.GetProperties(this, true))
      {

        bool isEditable = true, refreshOnChange = false;
        string name = Convert.ToString(propertyDescritor.DisplayName);
        isEditable = false;

        Attribute[] attributes = GetAttributeArrayFromCollection(propertyDescritor.Attributes);
        DbConnectionStringBuilderDescriptor descriptor
          = new DbConnectionStringBuilderDescriptor(propertyDescritor.Name, propertyDescritor.ComponentType, propertyDescritor.PropertyType, isEditable, attributes);
        descriptor.RefreshOnChange = refreshOnChange;
        propertyDescriptors[name] = descriptor;
      }
      base.GetProperties(propertyDescriptors);
    }

    public override bool Remove(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");
      object index;
      // An alias removes the canonical entry, so Remove("pwd") deletes "Password" and resets the
      // field to "". An unknown keyword returns false rather than throwing.
      if (Utils.TryGetValue(keywords, keyword, out index))
      {
        base.Remove(validKeywords[(int)index]);
        Reset((Keywords)index);
        return true;
      }
      return false;
    }

    private void Reset(Keywords index)
    {
      switch (index)
      {
        case Keywords.AutoshrinkThreshold:
          autoshrinkThreshold = 0;
          break;
        case Keywords.DataSource:
          dataSource = "";
          break;
        case Keywords.DefaultLockEscalation:
          defaultLockEscalation = 0;
          break;
        case Keywords.EncryptionMode:
          encryptionMode = EncryptionMode.PlatformDefault;
          break;
        case Keywords.LocaleIdentifier:
          localeIdentifier = 1033;
          break;
        case Keywords.MaxDatabaseSize:
          maxDatabaseSize = 0;
          break;
        case Keywords.Password:
          password = "";
          break;
        case Keywords.PersistSecurityInfo:
          persistSecurityInfo = false;
          break;
        case Keywords.TempFileDirectory:
          tempFileDirectory = "";
          break;
        default:
          throw new NotSupportedException(Res.GetString("KeywordNotSupported", validKeywords[(int)index]));
      }
    }

    /// <summary>
    /// Booleans are stored as "True" or "False".
    /// </summary>
    private void SetValue(string keyword, bool value)
    {
      base[keyword] = value.ToString();
    }

    private void SetValue(string keyword, int value)
    {
      base[keyword] = value.ToString();
    }

    private void SetValue(string keyword, string value)
    {
      // A null string throws, with the keyword used as the argument name. So setting DataSource to
      // null throws, while assigning null through the indexer removes the key.
      Utils.CheckArgumentNull(value, keyword);
      base[keyword] = value;
    }

    public override bool ShouldSerialize(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");
      object value;
      // Resolves an alias to its canonical name before asking the base class. "pwd" is checked as
      // "Password", and an unknown keyword gives false.
      return (Utils.TryGetValue(keywords, keyword, out value) && base.ShouldSerialize(validKeywords[(int)value]));
    }

    public override bool TryGetValue(string keyword, out object value)
    {
      object index;
      // Unlike the indexer, this returns false with a null value for an unknown keyword instead of
      // throwing.
      if (Utils.TryGetValue(keywords, keyword, out index))
      {
        value = GetAt((Keywords)index);
        return true;
      }
      value = null;
      return false;
    }

    public override ICollection Keys
    {
      get
      {
        // Always all nine canonical names, whichever of them have been set.
        return validKeywords;
      }
    }

    public override ICollection Values
    {
      get
      {
        // Same order as Keys, and includes defaults for unset keywords.
        object[] values = new object[validKeywords.Length];
        for (int i = 0; i < validKeywords.Length; i++)
          values[i] = GetAt((Keywords)i);
        return values;
      }
    }

    public override object this[string keyword]
    {
      get
      {
        Keywords index = GetIndex(keyword);
        return GetAt(index);
      }
      set
      {
        // Null is treated as removal. Any other value is converted to the property's type and
        // assigned through the property, which also updates the base dictionary.
        if (value != null)
        {
          switch (GetIndex(keyword))
          {
            case Keywords.AutoshrinkThreshold:
              this.AutoshrinkThreshold = DbConnectionStringUtil.ConvertToInt32(value);
              break;
            case Keywords.DataSource:
              this.DataSource = DbConnectionStringUtil.ConvertToString(value);
              break;
            case Keywords.DefaultLockEscalation:
              this.DefaultLockEscalation = DbConnectionStringUtil.ConvertToInt32(value);
              break;
            case Keywords.EncryptionMode:
              this.EncryptionMode = ConvertToEncryptionMode(value);
              break;
            case Keywords.LocaleIdentifier:
              this.LocaleIdentifier = DbConnectionStringUtil.ConvertToInt32(value);
              break;
            case Keywords.MaxDatabaseSize:
              this.MaxDatabaseSize = DbConnectionStringUtil.ConvertToInt32(value);
              break;
            case Keywords.Password:
              this.Password = DbConnectionStringUtil.ConvertToString(value);
              break;
            case Keywords.PersistSecurityInfo:
              this.PersistSecurityInfo = DbConnectionStringUtil.ConvertToBoolean(value);
              break;
            case Keywords.TempFileDirectory:
              this.TempFileDirectory = DbConnectionStringUtil.ConvertToString(value);
              break;
            default:
              throw new NotSupportedException(Res.GetString("KeywordNotSupported", keyword));
          }
        }
        else
        {
          Remove(keyword);
        }
      }
    }

    /// <summary>
    /// Lets design-time serializers rebuild a builder as new
    /// SqlCeConnectionStringBuilder(connectionString).
    /// </summary>
    internal sealed class SqlCeConnectionStringBuilderConverter : ExpandableObjectConverter
    {
      public SqlCeConnectionStringBuilderConverter()
        : base()
      {
      }

      public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
      {
        if (typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType)
          return true;
        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == null)
          throw new ArgumentNullException("destinationType");

        if ((typeof(InstanceDescriptor) == destinationType) && (value is SqlCeConnectionStringBuilder))
        {
          return ConvertToInstanceDescriptor((SqlCeConnectionStringBuilder)value);
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }

      private InstanceDescriptor ConvertToInstanceDescriptor(SqlCeConnectionStringBuilder options)
      {
        ConstructorInfo constructor;
        Type[] types = new Type[1];
        types[0] = typeof(string);

        object[] values = new object[1];
        values[0] = options.ConnectionString;

        // Looks up the single-string constructor. The whole state travels through ConnectionString
        // alone.
        constructor = typeof(SqlCeConnectionStringBuilder).GetConstructor(types);

        return new InstanceDescriptor(constructor, values);
      }
    }

    /// <summary>
    /// The values are array indexes into validKeywords, so they must stay contiguous from 0.
    /// </summary>
    private enum Keywords
    {
      DataSource = 0,
      Password = 1,
      PersistSecurityInfo = 2,
      EncryptionMode = 3,
      MaxDatabaseSize = 4,
      AutoshrinkThreshold = 5,
      DefaultLockEscalation = 6,
      LocaleIdentifier = 7,
      TempFileDirectory = 8,
    }

    /// <summary>
    /// Hidden from property grids. The builder reports a fixed-size key set.
    /// </summary>
    [Browsable(false)]
    public override bool IsFixedSize
    {
      get
      {
        return true;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Data Source")]
    [Category("Source")]
    public string DataSource
    {
      get
      {
        return this.dataSource;
      }
      set
      {
        // SetValue runs first, so when it throws (for example on null) the field keeps its old
        // value.
        this.SetValue("Data Source", value);
        this.dataSource = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName("Password")]
    [Category("Security")]
    public string Password
    {
      get
      {
        return this.password;
      }
      set
      {
        this.SetValue("Password", value);
        this.password = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Persist Security Info")]
    [Category("Security")]
    public bool PersistSecurityInfo
    {
      get
      {
        return this.persistSecurityInfo;
      }
      set
      {
        this.SetValue("Persist Security Info", value);
        this.persistSecurityInfo = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Encryption Mode")]
    [Category("Security")]
    public System.Data.SqlServerCe.EncryptionMode EncryptionMode
    {
      get
      {
        return this.encryptionMode;
      }
      set
      {
        // Stored in its spaced text form, such as "Engine Default", which ConvertToEncryptionMode
        // reads back.
        this.SetValue("Encryption Mode", SqlCeConnectionStringBuilder.EncryptionModeToString(value));
        this.encryptionMode = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Max Database Size")]
    [Category("Source")]
    public int MaxDatabaseSize
    {
      get
      {
        return this.maxDatabaseSize;
      }
      set
      {
        this.SetValue("Max Database Size", value);
        this.maxDatabaseSize = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Autoshrink Threshold")]
    [Category("Advanced")]
    public int AutoshrinkThreshold
    {
      get
      {
        return this.autoshrinkThreshold;
      }
      set
      {
        this.SetValue("Autoshrink Threshold", value);
        this.autoshrinkThreshold = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Default Lock Escalation")]
    [Category("Advanced")]
    public int DefaultLockEscalation
    {
      get
      {
        return this.defaultLockEscalation;
      }
      set
      {
        this.SetValue("Default Lock Escalation", value);
        this.defaultLockEscalation = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Temp File Directory")]
    [Category("Advanced")]
    public string TempFileDirectory
    {
      get
      {
        return this.tempFileDirectory;
      }
      set
      {
        this.SetValue("Temp File Directory", value);
        this.tempFileDirectory = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Locale Identifier")]
    [Category("Initialization")]
    public int LocaleIdentifier
    {
      get
      {
        return this.localeIdentifier;
      }
      set
      {
        this.SetValue("Locale Identifier", value);
        this.localeIdentifier = value;
      }
    }

    internal static System.Data.SqlServerCe.EncryptionMode ConvertToEncryptionMode(object value)
    {
      // An enum value passes through unchanged. Strings are lowercased and matched against
      // aliases: "Engine Default" becomes "engine default" and maps to EngineDefault. Any other
      // text throws ArgumentException.
      if (value is System.Data.SqlServerCe.EncryptionMode)
      {
        return (System.Data.SqlServerCe.EncryptionMode)value;
      }
      else
      {
        string str = DbConnectionStringUtil.ConvertToString(value).ToLower();
        switch (str)
        {
          case "enginedefault":
          case "engine default":
          case "engine":
            return System.Data.SqlServerCe.EncryptionMode.EngineDefault;
          case "platformdefault":
          case "platform default":
          case "platform":
            return System.Data.SqlServerCe.EncryptionMode.PlatformDefault;
          case "ppc2003compatibility":
          case "ppc2003 compatibility":
            return System.Data.SqlServerCe.EncryptionMode.PPC2003Compatibility;
          default:
            throw new ArgumentException("EncryptionMode");
        }
      }
    }

    internal static string EncryptionModeToString(System.Data.SqlServerCe.EncryptionMode value)
    {
      // Produces the spaced forms, and each of them round-trips through ConvertToEncryptionMode.
      switch (value)
      {
        case System.Data.SqlServerCe.EncryptionMode.EngineDefault:
          return "Engine Default";
        case System.Data.SqlServerCe.EncryptionMode.PlatformDefault:
          return "Platform Default";
        case System.Data.SqlServerCe.EncryptionMode.PPC2003Compatibility:
          return "PPC2003 Compatibility";
        default:
          throw new ArgumentException("EncryptionMode");
      }
    }
  }
}
