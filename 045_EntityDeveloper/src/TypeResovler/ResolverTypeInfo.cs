using System;

namespace EntityDeveloper.TypeResovler
{
  /// <summary>
  /// ResolverTypeInfo
  /// </summary>
  public class ResolverTypeInfo {
    /// <summary>
    /// Initializes a new instance of the <see cref="ResolverTypeInfo"/> class.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    public ResolverTypeInfo(string typeName) {
      this.TypeName = typeName;
    }

    /// <summary>
    /// Gets the name of the type.
    /// </summary>
    /// <value>The name of the type.</value>
    public string TypeName {
      get;
      private set;
    }

    /// <summary>
    /// Gets a value indicating whether [nullable].
    /// </summary>
    /// <value><c>true</c> if [nullable]; otherwise, <c>false</c>.</value>
    public bool Nullable { get; set; }

    /// <summary>
    /// Gets the name of the element type.
    /// </summary>
    /// <value>The name of the element type.</value>
    public string ElementTypeName {
      get;
      set;
    }
  }
}
