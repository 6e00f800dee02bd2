/*
 * Extends MethodParameter with the stored-procedure details a LINQ mapping needs: a database type,
 * a source name and a position. New parameters default to type System.String, database type
 * varchar and Input direction, with an empty source and position -1. Source and DbType send change
 * notifications around actual changes only.
 */
namespace EntityDeveloper.Linq
{
  using System;
  using System.ComponentModel;

  public class LinqMethodParameter : MethodParameter
  {
    private string dbtype;
    private string source;
    private int position;

    public LinqMethodParameter()
        : this("")
    {
    }

    public LinqMethodParameter(string name)
        : this(name, "System.String", "varchar", ParameterDirection.Input)
    {
    }

    public LinqMethodParameter(string name, object type, string dbType, ParameterDirection direction)
        : base(name)
    {
      this.Type = type;
      this.dbtype = dbType;
      this.direction = direction;
      this.source = string.Empty;
      this.position = -1;
    }

    [Category("General")]
    [Description("The name of the stored procedure parameter.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Source")]
    public string Source
    {
      get
      {
        // A null or empty source falls back to Name, so Source shows the parameter name until a
        // source is set.
        if( String.IsNullOrEmpty(this.source) ) 
          return Name; 
        else
          return this.source; 
      }

      set
      { 
        if( this.source != value )
        {
          SendPropertyChanging("Source");
          this.source = value;
          SendPropertyChanged("Source");
        }
      }
    }

    public string DbType
    {
      get { return this.dbtype; }
      set
      {
        if (this.dbtype != value)
        {
          SendPropertyChanging("DbType");
          this.dbtype = value;
          SendPropertyChanged("DbType");
        }
      }
    }

    [Browsable(false)]
    public int ProcedurePosition
    {
      // Hidden from the property grid and changed without notifications; -1 means no position is
      // set.
      get { return this.position; }
      set { this.position = value; }
    }
  }
}
