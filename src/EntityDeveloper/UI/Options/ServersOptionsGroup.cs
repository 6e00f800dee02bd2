using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace EntityDeveloper.Options
{
  // The "ServersOptions" group the server option pages edit: the core group's servers plus the
  // other servers whose infos read their options from this group, each also reachable by a typed
  // property. A server's options are kept as text: its own flags as "Name=Value" lines, then one
  // line per type mapping rule (a partial rule right after its rule, marked by a leading ">").
  // Copies (the dialog's edit copy) get their own clones of the options.
  public class ServersOptionsGroup : ServersOptionGroup
  {
    private const string BigQueryOptions = "BigQueryOptions";
    private const string ZohoBooksOptions = "ZohoBooksOptions";
    private const string ZohoDeskOptions = "ZohoDeskOptions";

    /// <summary>
    /// Every server option of the group, in the order used to copy, reset, load and save. The first
    /// three are already options of the base group, so they are only listed here.
    /// </summary>
    private readonly List<string> names = new List<string>();

    public ServersOptionsGroup()
    {
      names.Add(EntityDeveloperOptions.SQLiteOptions);
      names.Add(EntityDeveloperOptions.PgSqlOptions);
      names.Add(EntityDeveloperOptions.MySqlOptions);
      Add(EntityDeveloperOptions.OracleOptions, new OracleServerOptions());
      Add(EntityDeveloperOptions.SqlServerOptions, new SqlServerOptions());
      Add(EntityDeveloperOptions.FirebirdOptions, new FirebirdServerOptions());
      Add(EntityDeveloperOptions.SalesforceOptions, new CloudServerOptions(SalesforceServerInfo.Instance));
      Add(EntityDeveloperOptions.ZohoOptions, new CloudServerOptions(ZohoServerInfo.Instance));
      Add(EntityDeveloperOptions.SugarOptions, new CloudServerOptions(SugarServerInfo.Instance));
      Add(EntityDeveloperOptions.DynamicsOptions, new CloudServerOptions(DynamicsServerInfo.Instance));
      Add(EntityDeveloperOptions.MailChimpOptions, new CloudServerOptions(MailChimpServerInfo.Instance));
      Add(EntityDeveloperOptions.MagentoOptions, new CloudServerOptions(MagentoServerInfo.Instance));
      Add(EntityDeveloperOptions.ExactTargetOptions, new CloudServerOptions(ExactTargetServerInfo.Instance));
      Add(EntityDeveloperOptions.FreshBooksOptions, new CloudServerOptions(FreshBooksServerInfo.Instance));
      Add(EntityDeveloperOptions.QuickBooksOptions, new CloudServerOptions(QuickBooksServerInfo.Instance));
      Add(EntityDeveloperOptions.BigcommerceOptions, new CloudServerOptions(BigcommerceServerInfo.Instance));
      Add(BigQueryOptions, new CloudServerOptions(BigQueryServerInfo.Instance));
      Add(ZohoBooksOptions, new CloudServerOptions(ZohoBooksServerInfo.Instance));
      Add(ZohoDeskOptions, new CloudServerOptions(ZohoDeskServerInfo.Instance));
    }

    private void Add(string name, ServerOptions options)
    {
      // Each server starts with its stock rules and flags.
      options.Reset();
      AddOption(name, options);
      names.Add(name);
    }

    private T Get<T>(string name) where T : ServerOptions
    {
      return (T)GetValue(name);
    }

    public SQLiteServerOptions SQLiteServerOptions { get { return Get<SQLiteServerOptions>(EntityDeveloperOptions.SQLiteOptions); } }
    public PgSqlServerOptions PgSqlServerOptions { get { return Get<PgSqlServerOptions>(EntityDeveloperOptions.PgSqlOptions); } }
    public MySqlServerOptions MySqlServerOptions { get { return Get<MySqlServerOptions>(EntityDeveloperOptions.MySqlOptions); } }
    public OracleServerOptions OracleServerOptions { get { return Get<OracleServerOptions>(EntityDeveloperOptions.OracleOptions); } }
    public SqlServerOptions SqlServerOptions { get { return Get<SqlServerOptions>(EntityDeveloperOptions.SqlServerOptions); } }
    public ServerOptions SalesforceServerOptions { get { return Get<ServerOptions>(EntityDeveloperOptions.SalesforceOptions); } }
    public ServerOptions BigQueryServerOptions { get { return Get<ServerOptions>(BigQueryOptions); } }
    public ServerOptions ZohoBooksServerOptions { get { return Get<ServerOptions>(ZohoBooksOptions); } }
    public ServerOptions ZohoDeskServerOptions { get { return Get<ServerOptions>(ZohoDeskOptions); } }

    public override void SetDefaults()
    {
      base.SetDefaults();
      // Each option is replaced by a new object rather than reset in place, so objects taken from
      // it earlier stay unchanged.
      foreach (string name in names)
        SetValue(name, Fresh((ServerOptions)GetValue(name)));
    }

    // A new options object of the same server with its stock rules and flags.
    private static ServerOptions Fresh(ServerOptions options)
    {
      // A cloud server's options need its server info; every other options class needs a public
      // parameterless constructor.
      ServerOptions fresh = options is CloudServerOptions
        ? new CloudServerOptions(options.ServerInfo)
        : (ServerOptions)Activator.CreateInstance(options.GetType());
      fresh.Reset();
      return fresh;
    }

    public override void CopyTo(IOptionGroup optionGroup)
    {
      // Clones, so the edit copy can change without touching this group. Names the target does not
      // support are skipped.
      foreach (string name in names)
        if (optionGroup.IsOptionSupported(name))
          optionGroup.SetValue(name, ((ServerOptions)GetValue(name)).Clone());
    }

    public override void Load(RegistryKey key)
    {
      // A missing registry value comes back null and keeps the current options.
      foreach (string name in names)
        Decode(name, key.GetValue(name) as string);
    }

    public override void Save(RegistryKey key)
    {
      foreach (string name in names)
        key.SetValue(name, Encode((ServerOptions)GetValue(name)));
    }

    public override void Load(XmlReader xmlIn)
    {
      while (xmlIn.MoveToContent() == XmlNodeType.Element)
      {
        string name = XmlConvert.DecodeName(xmlIn.LocalName);
        // The element is read before its name is checked, so unknown elements are skipped. The
        // loop stops at the first end tag.
        string text = xmlIn.ReadElementString();
        if (names.Contains(name))
          Decode(name, text);
      }
    }

    public override void Save(XmlWriter xmlOut)
    {
      foreach (string name in names)
        xmlOut.WriteElementString(XmlConvert.EncodeLocalName(name), Encode((ServerOptions)GetValue(name)));
    }

    // The server's own switches: public settable bool properties of its options class.
    private static IEnumerable<PropertyInfo> Flags(ServerOptions options)
    {
      foreach (PropertyInfo property in options.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        if (property.PropertyType == typeof(bool) && property.CanRead && property.CanWrite)
          yield return property;
    }

    private static string Encode(ServerOptions options)
    {
      StringBuilder text = new StringBuilder();
      // A flag line such as "Name=True" has no tab, which is how Decode tells it from a rule line.
      foreach (PropertyInfo flag in Flags(options))
        text.Append(flag.Name).Append('=').Append(((bool)flag.GetValue(options, null)).ToString(CultureInfo.InvariantCulture)).Append('\n');
      foreach (ServerTypeMappingRule rule in options.TypeMappingRules)
        EncodeRule(text, rule, "");
      return text.ToString();
    }

    private static void EncodeRule(StringBuilder text, ServerTypeMappingRule rule, string prefix)
    {
      // Nine tab-separated fields: Enabled with its depth marks, server type, assembly-qualified
      // type or empty, then length, precision and scale min and max, each empty when null. For
      // example, an enabled varchar rule with only LengthMax 10 is
      // "True\tvarchar\t\t\t10\t\t\t\t".
      text.Append(prefix)
        .Append(rule.Enabled.ToString(CultureInfo.InvariantCulture)).Append('\t')
        .Append(rule.ServerTypeName).Append('\t')
        .Append(rule.Type == null ? "" : rule.Type.AssemblyQualifiedName).Append('\t')
        .Append(Number(rule.LengthMin)).Append('\t').Append(Number(rule.LengthMax)).Append('\t')
        .Append(Number(rule.PrecisionMin)).Append('\t').Append(Number(rule.PrecisionMax)).Append('\t')
        .Append(Number(rule.ScaleMin)).Append('\t').Append(Number(rule.ScaleMax)).Append('\n');
      // Partial rules follow their rule with one more '>', at any depth.
      foreach (ServerTypeMappingRule partialRule in rule.PartialRules)
        EncodeRule(text, partialRule, prefix + ">");
    }

    private static string Number(int? value)
    {
      return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "";
    }

    private static int? ParseNumber(string text)
    {
      // Empty text means null. Other text that is not an int throws, which drops the whole text in
      // Decode.
      return text.Length == 0 ? (int?)null : int.Parse(text, CultureInfo.InvariantCulture);
    }

    // Text that does not parse leaves the server's options as they were.
    private void Decode(string name, string text)
    {
      if (string.IsNullOrEmpty(text))
        return;
      try
      {
        // Built on a fresh object and stored only at the end, so a failure part way leaves the
        // current options whole. The stock rules are cleared because the text lists all rules,
        // while flags missing from the text keep their stock values.
        ServerOptions options = Fresh((ServerOptions)GetValue(name));
        options.TypeMappingRules.Clear();
        List<ServerTypeMappingRule> parents = new List<ServerTypeMappingRule>();
        foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
          string[] fields = line.Split('\t');
          if (fields.Length == 1)
          {
            string[] pair = line.Split('=');
            // Unknown names, non-bool properties and lines without exactly one '=' are skipped. A
            // value that bool.Parse rejects drops the whole text.
            PropertyInfo flag = options.GetType().GetProperty(pair[0]);
            if (pair.Length == 2 && flag != null && flag.PropertyType == typeof(bool) && flag.CanWrite)
              flag.SetValue(options, bool.Parse(pair[1]), null);
            continue;
          }
          int level = 0;
          while (level < fields[0].Length && fields[0][level] == '>')
            level++;
          // A type that cannot be loaded throws and the text is dropped, as with a line of fewer
          // than nine fields.
          ServerTypeMappingRule rule = new ServerTypeMappingRule(fields[1], fields[2].Length == 0 ? null : Type.GetType(fields[2], true));
          rule.Enabled = bool.Parse(fields[0].Substring(level));
          rule.LengthMin = ParseNumber(fields[3]);
          rule.LengthMax = ParseNumber(fields[4]);
          rule.PrecisionMin = ParseNumber(fields[5]);
          rule.PrecisionMax = ParseNumber(fields[6]);
          rule.ScaleMin = ParseNumber(fields[7]);
          rule.ScaleMax = ParseNumber(fields[8]);
          // parents[k] is the last rule read at depth k. A '>' line with no rule one level up
          // throws and drops the text.
          if (level == 0)
            options.TypeMappingRules.Add(rule);
          else
            parents[level - 1].PartialRules.Add(rule);
          // Example: depths 0, 1, 1, 0 for A, B, C, D give parents [A], then [A, B], [A, C] and
          // [D], so B and C are partial rules of A.
          parents.RemoveRange(level, parents.Count - level);
          parents.Add(rule);
        }
        SetValue(name, options);
      }
      catch (Exception ex)
      {
        // Any parse failure is traced and swallowed.
        Tracer.WriteException(ex);
      }
    }
  }
}
