/*
 * Writes the Visual Basic version of the generated query program, and builds sample query text for
 * a class. The configuration, the mapping and the query are escaped for VB string literals, and
 * the program always loads the mapping XML through AddXml, whatever mappingMode is. A driver class
 * is appended only when a driver name is set. BuildQueryExpression makes a LINQ query over a class
 * in the model's template language, with a range variable taken from the first letter of the class
 * name.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace EntityDeveloper.NHibernate {

  public partial class HibernateQueryInvoker : QueryInvoker {

    protected override string CreateVbCode() {
      // VB escapes a double quote inside a string literal by doubling it. Line breaks are removed
      // so that each value fits on the single line of its literal in the generated code.
      var configurationVB = new StringBuilder(configuration);
      configurationVB.Replace(@"""", @"""""");
      configurationVB.Replace("\n", "");
      configurationVB.Replace("\r", "");

      var mappingVB = new StringBuilder(mapping);
      mappingVB.Replace(@"""", @"""""");
      mappingVB.Replace("\n", "");
      mappingVB.Replace("\r", "");

      var QueryVB = new StringBuilder(base.Query);
      QueryVB.Replace(@"""", @"""""");
      QueryVB.Replace("\n", "");
      QueryVB.Replace("\r", "");

      var sb = new StringBuilder();

      sb.Append(@"Imports System
Imports System.Collections
Imports System.Collections.Generic
Imports System.IO
Imports System.Linq
Imports System.Text
Imports System.Xml
Imports NHibernate
Imports NHibernate.Cfg

Namespace QueryInvoker
    Public Class QueryInvoker
        Private Session As ISession
        Public Function Execute() As IList
            Dim TextReader As TextReader = New StringReader(""" + configurationVB + @""")
            Dim Reader As XmlReader = New XmlTextReader(TextReader)
            Dim Mapping As String = """ + mappingVB + @"""
            Dim SessionFactory As ISessionFactory = New Configuration().Configure(Reader).AddXml(Mapping).BuildSessionFactory()
            Session = SessionFactory.OpenSession()
            Dim Query As IQuery = session.CreateQuery(""" + QueryVB + @""")
            Return Query.List()
        End Function
        Public ReadOnly Property Context As Object
            Get
                Return Session
            End Get
        End Property
    End Class
End Namespace
");

      if (driver != "") {
        CreateDriverVbCode(sb);
      }
      return sb.ToString();
    }

    protected void CreateDriverVbCode(StringBuilder sb) {
      sb.Append(@"
Namespace NHibernate.Driver
    Public Class DevartDriver
        Inherits ReflectionBasedDriver
        Public Sub New()
            MyBase.New(");

      // Uses the same assembly and type name pattern as the C# driver; here {0} is the driver name
      // and {1} is the class prefix.
      sb.AppendFormat(@"""Devart.Data.{0}_"", ""Devart.Data.{0}.NHibernate.NHibernate{1}Connection"", ""Devart.Data.{0}.NHibernate.NHibernate{1}Command""", driver, providerSpecificClassPrefix);

      sb.Append(@")
        End Sub
        Public Overrides ReadOnly Property UseNamedPrefixInSql As Boolean
            Get
                Return True
            End Get
        End Property
        Public Overrides ReadOnly Property UseNamedPrefixInParameter As Boolean
            Get
                Return True
            End Get
        End Property
        Public Overrides ReadOnly Property NamedPrefix As String
            Get
                Return ""@""
            End Get
        End Property
    End Class
End Namespace
");
    }

    internal static string BuildFromClause(Class cls) {
      return string.Format("from {0}", cls.Name);
    }

    /// <summary>
    /// An empty or null class name gives an empty string instead of a query.
    /// </summary>
    internal static string BuildQueryExpression(Class cls) {
      if (string.IsNullOrEmpty(cls.Name))
        return string.Empty;

      // determine variable name
      int nameIndex = 0;
      char variable = cls.Name[nameIndex];
      // Skips non-letter characters to find the variable letter. For the name _Order, the loop
      // reads _ and then O, so the result is from o in Query<_Order>() select o. A name made only
      // of non-letters falls back to a.
      while (!char.IsLetter(variable) && nameIndex < cls.Name.Length)
        variable = cls.Name[nameIndex++];
      if (!char.IsLetter(variable))
        variable = 'a';

      string query;
      // Only C# and VB are handled; any other template language throws NotSupportedException.
      switch (Services.GetActionProvider(cls.Model).TemplateLanguage) {
      case ModelLanguage.CSharp:
        query = string.Format("Query<{0}>()", cls.Name);
        break;
      case ModelLanguage.VB:
        query = string.Format("Query(Of {0})()", cls.Name);
        break;
      default:
        throw new System.NotSupportedException("language");
      }

      return string.Format("from {1} in {0} select {1}", query, variable.ToString().ToLower());
    }
  }  
}
