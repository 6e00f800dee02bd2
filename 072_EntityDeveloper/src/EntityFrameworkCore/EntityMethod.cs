/*
 * Models an EF Core method whose source is either a stored procedure or literal SQL text. The
 * Procedure, SQL and TableValuedFunction setters raise change notifications only around a real
 * change. While a procedure name is set, the SQL getter returns a call script built from the
 * server information of the model's vendor, or failing that from the model-first target server.
 * The class also attaches a return-type editor, creates its own result-type mapping and exposes
 * the context model as an EntityContextModel.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing.Design;
using System.Linq;
using EntityDeveloper;

namespace EntityDeveloper.EntityFrameworkCore
{
  public class EntityMethod : Method
  {
    /// <summary>
    /// The constructor sets all three fields to "" or false, and the setters turn null into "", so
    /// the string fields never hold null.
    /// </summary>
    private string procedureName;
    
    private string sql;
    
    private bool tableValuedFunction;

    public EntityMethod()
    {
      sql = "";
      procedureName = "";
      tableValuedFunction = false;
    }
    
    protected override Validator CreateValidator()
    {
      return new EmptyValidator(this);
    }

    /// <summary>
    /// Gets or sets the type of the return value of the method.
    /// </summary>
    /// <value></value>
    [EditorAttribute(typeof(EntityDataTypeEditor), typeof(UITypeEditor))]
    public override object ReturnType
    {
      // Both accessors pass through to the base; the override only adds the editor attribute.
      get
      {
        return base.ReturnType;
      }
      set
      {
        base.ReturnType = value;
      }
    }

    [Category("Source")]
    [Browsable(true)]
    [DisplayName("Procedure")]
    [Description("Name of the database stored procedure.")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Procedure
    {
      get
      {
        return this.procedureName;
      }
      set
      {
        if (value == null)
        {
          value = "";
        }
        // Changing is sent before the field changes and Changed after it, and nothing is sent when
        // the value is equal.
        if (procedureName != value)
        {
          SendPropertyChanging("Procedure");
          this.procedureName = value;
          SendPropertyChanged("Procedure");
        }
      }
    }
  
    [Browsable(true)]
    [Category("Source")]
    [MergableProperty(false)]
    [DefaultValue("")]
    [TypeConverterAttribute(typeof(EmptyProcedureStringConverter))]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("SQL")]
    [Description("SQL text of the query.")]
    public string SQL
    {
      get
      {
        // A non-empty Procedure hides the stored sql field. That field is kept and returned again
        // once Procedure is cleared.
        if (!string.IsNullOrEmpty(Procedure))
        {
          return GetStoredProcedureExecuteScript();
        }
        return sql;
      }
      set
      {
        if (value == null)
        {
          value = "";
        }

        // Compares against the field, not the getter, so while a procedure is set an assignment
        // updates the hidden text without changing what the getter returns.
        if (sql != value)
        {
          SendPropertyChanging("SQL");
          sql = value;
          SendPropertyChanged("SQL");
        }
      }
    }
    
    [Category("Source")]
    [Browsable(true)]
    [DefaultValue(false)]
    [MergableProperty(false)]
    [TypeConverterAttribute(typeof(ProcedureBooleanConverter))]
    [DisplayName("Table-Valued Function")]
    [Description("Specifies where database function is a table-valued function.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool TableValuedFunction
    {
      get
      {
        return tableValuedFunction;
      }
      set
      {
        if (tableValuedFunction != value)
        {
          SendPropertyChanging("TableValuedFunction");
          tableValuedFunction = value;
          SendPropertyChanged("TableValuedFunction");
        }
      }
    }

    public string GetStoredProcedureExecuteScript()
    {
      // Returns "" when there is no model or no server information.
      if (Model != null)
      {
        ServerInfoBase serverInfo = null;
        if (Model.GetVendor() != null)
        {
          serverInfo = Model.GetVendor().ServerInfo;
        }
        else
        {
          serverInfo = Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
        }

        if (serverInfo != null)
        {
          FunctionType functionType;
          // A Collection method type takes precedence; TableValuedFunction = true on a Collection
          // method still yields CollectionFunction.
          if (MethodType == MethodType.Collection)
          {
            functionType = FunctionType.CollectionFunction;
          }
          else if (TableValuedFunction)
          {
            functionType = FunctionType.TableValuedCollectionFunction;
          }
          else
          {
            functionType = FunctionType.ScalarFunction;
          }

          // MySQL and PostgreSQL pass "@" as the last argument, and every other server passes ":".
          // Output parameters are skipped: inputs a (Input), b (Output) and c (InputOutput) give
          // the names [a, c].
          if (serverInfo.ServerType == ServerType.MySQL || serverInfo.ServerType == ServerType.PostgreSQL)
          {
            return serverInfo.FormatProcedureCallSQL(Procedure,
              parameters
                .Where(p => p.Direction != ParameterDirection.Output)
                .Select(p => p.Name).ToList(), 
              functionType, "@");
          }
          else
          {
            return serverInfo.FormatProcedureCallSQL(Procedure,
              parameters
                .Where(p => p.Direction != ParameterDirection.Output)
                .Select(p => p.Name).ToList(),
              functionType, ":");
          }
        }
      }

      return "";
    }

    [Browsable(false)]
    public override bool IsResultTypeMappingDetailsEnabled
    {
      get
      {
        // Enabled only if the base allows it and the DirectCall property is either absent or true.
        return base.IsResultTypeMappingDetailsEnabled &&
               (!IsPropertyExist("DirectCall") || (bool)GetProperty("DirectCall"));
      }
    }

    public override MethodResultTypeMapping CreateMethodResultTypeMapping()
    {
      return new EntityMethodResultTypeMapping(this);
    }

    [Browsable(false)]
    internal EntityContextModel ContextModel
    {
      get
      {
        // Returns null when the stored context model is not an EntityContextModel.
        return contextModel as EntityContextModel;
      }
      set
      {
        contextModel = value;
      }
    }
  }
}
