/*
 * Holds LINQ-specific model settings: how the database/model first wizard maps entities,
 * attribute-based by default, and whether computed columns are read-only. Each setter raises
 * change notifications only when the value actually changes.
 */
using System.ComponentModel;
using System.Security;
using System.Drawing.Design;

namespace EntityDeveloper.Linq
{
  /// <summary>
  /// Mode used by the database/model first wizard to map entities to database.
  /// </summary>
  public enum LinqModelMappingMode
  {
    [Description("Native LINQ attributes on CLR entity classes")]
    Attributes,
    [Description("Given mapping in separate XML file")]
    XmlMappingFile
  }

  public class LinqModelSettings : ModelSettings
  {
    /// <summary>
    /// Runs after the base constructor and sets attribute mapping with TPT inheritance detection
    /// and read-only computed columns both off.
    /// </summary>
    public LinqModelSettings()
      : base()
    {
      this.mappingMode = LinqModelMappingMode.Attributes;
      this.detectTPTInheritance = false;
      readOnlyComputedColumns = false;
    }

    /// <summary>
    /// Modes used by the database/model first wizard to map entities to database.
    /// </summary>
    public LinqModelMappingMode MappingMode
    {
      get { return this.mappingMode; }
      set
      {
        if (this.mappingMode != value)
        {
          SendPropertyChanging("MappingMode");
          this.mappingMode = value;
          SendPropertyChanged("MappingMode");
        }
      }
    }

    LinqModelMappingMode mappingMode;

    private bool readOnlyComputedColumns;
    /// <summary>
    /// Filled from the wizard frame's read-only computed columns checkbox when that page is left.
    /// </summary>
    public bool ReadOnlyComputedColumns
    {
      get { return this.readOnlyComputedColumns; }
      set
      {
        if (this.readOnlyComputedColumns != value)
        {
          SendPropertyChanging("ReadOnlyComputedColumns");
          this.readOnlyComputedColumns = value;
          SendPropertyChanged("ReadOnlyComputedColumns");
        }
      }
    }
  }
}
