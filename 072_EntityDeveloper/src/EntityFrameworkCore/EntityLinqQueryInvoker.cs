/*
 * Generates C# or VB source for an EF Core query invoker by overriding the code-writing hooks of
 * LinqQueryInvoker. The emitted code declares a LoggerProvider field, registers it in the
 * constructor with the ILoggerFactory taken from the context's service provider, and gets SQL by
 * trimming the captured log text. The result body materialises the query with ToList, and
 * GetNamespaces adds the imports this emitted code needs. GetSelectClass builds a default query
 * expression for a class from its entity set, relations and inheritance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper.EntityFrameworkCore
{
  public class EntityLinqQueryInvoker : LinqQueryInvoker
  {
    #region Constructors and Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityLinqQueryInvoker" /> class.
    /// </summary>
    /// <param name="query">The query.</param>
    /// <param name="executionBehavior">The execution type.</param>
    /// <param name="contextNamespace">The context namespace.</param>
    /// <param name="contextClassName">The context class name.</param>
    public EntityLinqQueryInvoker(string query, ModelExecutionBehaviour executionBehavior, string contextNamespace, string contextClassName, string csBaseConstrictorParameter, string vbBaseConstrictorParameter)
      : base(query, executionBehavior, contextNamespace, contextClassName, csBaseConstrictorParameter, vbBaseConstrictorParameter)
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Returns true; the SQL is read from the log captured by the emitted LoggerProvider.
    /// </summary>
    protected override bool SqlRetrievingSupported
    {
      get 
      {
        return true;
      }
    }

    /// <summary>
    /// Matches the emitted result body, which materialises the query with ToList.
    /// </summary>
    protected override string ResultTypeName
    {
      get { return "IList"; }
    }
    #endregion

    /// <summary>
    /// These lines are appended after the base constructor text and read the emitted context field,
    /// so every message logged through that context's factory after construction is captured.
    /// </summary>
    protected override void WriteCsCodeInQueryInvokerConstructor(StringBuilder sb)
    {
      base.WriteCsCodeInQueryInvokerConstructor(sb);

      sb.AppendLine("        var loggerFactory = (ILoggerFactory)((IInfrastructure<IServiceProvider>)context).Instance.GetService(typeof(ILoggerFactory));");
      sb.AppendLine("        loggerProvider = new LoggerProvider();");
      sb.AppendLine("        loggerFactory.AddProvider(loggerProvider);");
    }

    protected override void WriteCsCodeInQueryInvokerFields(StringBuilder sb)
    {
      base.WriteCsCodeInQueryInvokerFields(sb);

      sb.AppendLine("      private LoggerProvider loggerProvider;");
    }

    protected override void WriteCsCodeInQueryInvokerGetSqlMethod(StringBuilder sb)
    {
      // The whole log is kept when the marker is missing (IndexOf returns -1) or already at the
      // start; otherwise everything before it is dropped, e.g. "Opening connection\nExecuted
      // DbCommand..." becomes "Executed DbCommand...".
      sb.AppendLine("        string sql = loggerProvider.GetLogText();");
      sb.AppendLine("        int indexOf = sql.IndexOf(\"Executed DbCommand\");");
      sb.AppendLine("        if (indexOf > 0)");
      sb.AppendLine("          sql = sql.Substring(indexOf);");
      sb.AppendLine("        return sql;");
    }

    protected override void WriteCsGetSqlFunction(StringBuilder sb)
    {
      // The emitted body returns an empty string.
      sb.AppendLine("        return \"\";");
    }

    protected override void WriteCsAdditionalCode(StringBuilder sb)
    {
      // Every logger the emitted provider creates writes to the provider's single StringWriter, so
      // messages from all categories build up in one buffer; IsEnabled returns true, so every
      // level is recorded.
      sb.AppendLine(@"
    public class LoggerProvider : ILoggerProvider
    {
      private StringWriter sqlWriter = new StringWriter();

      public LoggerProvider() {
      }

      public ILogger CreateLogger(string categoryName) {
        return new MyLogger(sqlWriter);
      }

      public void Dispose() {
        sqlWriter.Dispose();
      }

      public string GetLogText() {
        return sqlWriter.ToString();
      }
    }

  public class MyLogger : ILogger {
    
    private StringWriter sqlWriter;

    public MyLogger(StringWriter sqlWriter) {
      this.sqlWriter = sqlWriter;
    }

    public bool IsEnabled(LogLevel logLevel) {
      return true;
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) {
      sqlWriter.WriteLine(formatter(state, exception));
    }

    public IDisposable BeginScope<TState>(TState state) {
      return null;
    }
  }
");
    }

    protected override void WriteCsGetResultFunction(StringBuilder sb)
    {
      // The query text is wrapped in parentheses before ToList, so a whole query expression, such
      // as the output of GetSelectClass, is materialised.
      sb.AppendLine(string.Format("return ({0}).ToList();", Query));
    }

    protected override void WriteVbAdditionalCode(StringBuilder sb)
    {
      sb.AppendLine(@"
    Public Class LoggerProvider
        Implements ILoggerProvider, IDisposable
        Private sqlWriter As StringWriter = New StringWriter()

        Public Sub New()
            MyBase.New()
        End Sub

        Public Function CreateLogger(ByVal categoryName As String) As ILogger Implements ILoggerProvider.CreateLogger
            Return New MyLogger(Me.sqlWriter)
        End Function

        Public Sub Dispose() Implements IDisposable.Dispose
            Me.sqlWriter.Dispose()
        End Sub

        Public Function GetLogText() As String
            Return Me.sqlWriter.ToString()
        End Function
    End Class

    Public Class MyLogger
        Implements ILogger
        Private sqlWriter As StringWriter

        Public Sub New(ByVal sqlWriter As StringWriter)
            MyBase.New()
            Me.sqlWriter = sqlWriter
        End Sub

        Public Function BeginScope(Of TState)(ByVal state As TState) As IDisposable Implements ILogger.BeginScope
            Return Nothing
        End Function

        Public Function IsEnabled(ByVal logLevel As Microsoft.Extensions.Logging.LogLevel) As Boolean Implements ILogger.IsEnabled
            Return True
        End Function

        Public Sub Log(Of TState)(ByVal logLevel As Microsoft.Extensions.Logging.LogLevel, ByVal eventId As Microsoft.Extensions.Logging.EventId, ByVal state As TState, ByVal exception As System.Exception, ByVal formatter As Func(Of TState, System.Exception, String)) Implements ILogger.Log
            Me.sqlWriter.WriteLine(formatter(state, exception))
        End Sub
    End Class
");
    }

    protected override void WriteVbGetResultFunction(StringBuilder sb)
    {
      sb.AppendLine(string.Format("Return ({0}).ToList()", Query));
    }

    protected override void WriteVbCodeInQueryInvokerConstructor(StringBuilder sb)
    {
      // In VB the field is created by its initializer, so the constructor only registers it with
      // the context's logger factory.
      base.WriteVbCodeInQueryInvokerConstructor(sb);

      sb.AppendLine("        Dim loggerFactory As ILoggerFactory = DirectCast(DirectCast(Me.context, IInfrastructure(Of IServiceProvider)).Instance.GetService(GetType(ILoggerFactory)), ILoggerFactory)");
      sb.AppendLine("        loggerFactory.AddProvider(Me.loggerProvider)");
    }

    protected override void WriteVbCodeInQueryInvokerFields(StringBuilder sb)
    {
      base.WriteVbCodeInQueryInvokerFields(sb);

      sb.AppendLine("      Private Dim loggerProvider As New LoggerProvider");
    }

    protected override void WriteVbCodeInQueryInvokerGetSqlMethod(StringBuilder sb)
    {
      sb.AppendLine("        Dim sql As String = Me.loggerProvider.GetLogText()");
      sb.AppendLine("        Dim indexOf As Integer = sql.IndexOf(\"Executed DbCommand\")");
      sb.AppendLine("        If(indexOf > 0) Then");
      sb.AppendLine("          sql = sql.Substring(indexOf)");
      sb.AppendLine("        End If");
      sb.AppendLine("        Return sql");
    }

    protected override void WriteVbGetSqlFunction(StringBuilder sb)
    {
      sb.AppendLine("        Return \"\"");
    }

    /// <summary>
    /// For EntitySet "Orders" with a generated relation Customer in C#, the result is "from o in
    /// Orders.Include(rp =&gt; rp.Customer) select o"; a derived class adds
    /// .OfType&lt;Namespace.Name&gt;() after the includes. A null or empty EntitySet returns an
    /// empty string.
    /// </summary>
    public static string GetSelectClass(Class cls)
    {
      string from = cls.EntitySet;
      if (string.IsNullOrEmpty(from))
        return string.Empty;

      // Scans to the first letter for the range variable: "_Orders" yields 'O', lower-cased to 'o'
      // at the end, and a name with no letter such as "123" falls back to 'a'.
      int i = 0;
      char c = from[i];
      while (!char.IsLetter(c) && i < from.Length)
      {
        c = from[i];
        i++;
      }
      if (!char.IsLetter(c))
        c = 'a';

      string query = from;
      switch (Services.GetActionProvider(cls.Model).TemplateLanguage)
      {
        case ModelLanguage.CS:

          // Relations
          foreach (EntityRelationProperty rel in cls.RelationProperties.Where(rp => rp.Generate))
          {
            // Each generated relation becomes an Include, with its name turned into a valid
            // identifier for the target language.
            query += string.Format(".Include(rp => rp.{0})", new CsModelCodeProvider().GetValidIdentifier(rel.Name));
          }

          // Inheritance
          if (cls.BaseClass != null)
            query = string.Format("{0}.OfType<{1}>()", query, cls.NamespaceUsed + "." + cls.Name);
          break;

        case ModelLanguage.VB:

          // Relations
          foreach (EntityRelationProperty rel in cls.RelationProperties.Where(rp => rp.Generate))
          {
            query += string.Format(".Include(Function(rp) rp.{0})", new VbModelCodeProvider().GetValidIdentifier(rel.Name));
          }

          // Inheritance
          if (cls.BaseClass != null)
            query = string.Format("{0}.OfType(Of {1})()", query, cls.NamespaceUsed + "." + cls.Name);
          break;

        default:
          // Only C# and VB templates are handled; any other language throws.
          throw new NotSupportedException("language");

      }
      return string.Format("from {1} in {0} select {1}", query, c.ToString().ToLower());
    }

    /// <summary>
    /// Adds what the emitted code depends on: EF Core, its Infrastructure namespace for
    /// IInfrastructure, logging, and System.IO for StringWriter.
    /// </summary>
    protected override List<string> GetNamespaces()
    {
      List<string> namespaces = base.GetNamespaces();
      namespaces.Add("Microsoft.EntityFrameworkCore");
      namespaces.Add("Microsoft.EntityFrameworkCore.Infrastructure");
      namespaces.Add("Microsoft.Extensions.Logging");
      namespaces.Add("System.IO");
      return namespaces;
    }
  }
}
