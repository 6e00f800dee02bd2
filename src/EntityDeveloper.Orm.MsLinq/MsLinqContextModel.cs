using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  // The model of a LINQ to SQL data context (run by System.Data.Linq): it makes the LINQ to SQL
  // associations and methods.
  [DataContract(IsReference = true)]
  public class MsLinqContextModel : LinqContextModel
  {
    // The types a property or a method result may have: shown name -> CLR type name.
    private static readonly Dictionary<string, string> dataTypes = new Dictionary<string, string>
    {
      { "Boolean", "System.Boolean" },
      { "Byte", "System.Byte" },
      { "Byte[]", "System.Byte[]" },
      { "Char", "System.Char" },
      { "DateTime", "System.DateTime" },
      { "DateTimeOffset", "System.DateTimeOffset" },
      { "Decimal", "System.Decimal" },
      { "Double", "System.Double" },
      { "Guid", "System.Guid" },
      { "Int16", "System.Int16" },
      { "Int32", "System.Int32" },
      { "Int64", "System.Int64" },
      { "Object", "System.Object" },
      { "SByte", "System.SByte" },
      { "Single", "System.Single" },
      { "String", "System.String" },
      { "TimeSpan", "System.TimeSpan" },
      { "UInt16", "System.UInt16" },
      { "UInt32", "System.UInt32" },
      { "UInt64", "System.UInt64" },
      { "XElement", "System.Xml.Linq.XElement" }
    };

    public override string RuntimeProviderName
    {
      get { return "System.Data.Linq"; }
    }

    public override string RuntimeProviderAssemblyName
    {
      get { return "System.Data.Linq"; }
    }

    public override Dictionary<string, string> DataTypes
    {
      get { return dataTypes; }
    }

    public override Association CreateNewAssociation()
    {
      MsLinqAssociation association = new MsLinqAssociation();
      association.IntitializeModel(this);
      return association;
    }

    public override Method CreateNewMethod()
    {
      MsLinqMethod method = new MsLinqMethod();
      method.ContextModel = this;
      return method;
    }
  }
}
