using System.Collections.Generic;

namespace EntityDeveloper.TypeResovler
{
  /// <summary>
  /// Base for property type lookups; results are cached per namespace, class and property, and a
  /// null result is never cached, so a miss is looked up again on the next call.
  /// </summary>
  public abstract class TypeResolver {

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeResolver"/> class.
    /// </summary>
    public TypeResolver() {
      this.types = new Dictionary<string, ResolverTypeInfo>();
    }

    /// <summary>
    /// Gets the type of the property.
    /// </summary>
    /// <param name="nmspace">The namespace.</param>
    /// <param name="className">Name of the class.</param>
    /// <param name="property">The property.</param>
    /// <returns>The resolved type info, or null.</returns>
    public ResolverTypeInfo GetPropertyType(string nmspace, string className, string property) {
      string key = this.GetKey(nmspace, className, property);
      if (this.types.ContainsKey(key)) {
        return this.types[key];
      } else {
        ResolverTypeInfo info = this.FindTypeName(nmspace, className, property);
        // The second key check guards against FindTypeName having filled the cache itself, as the
        // source file resolver does through a nested call.
        if (info != null && !this.types.ContainsKey(key)) {
          this.types.Add(key, info);
        }
        return info;
      }
    }

    /// <summary>
    /// Finds the name of the type.
    /// </summary>
    /// <param name="nmspace">The nmspace.</param>
    /// <param name="className">Name of the class.</param>
    /// <param name="property">The property.</param>
    protected abstract ResolverTypeInfo FindTypeName(string nmspace, string className, string property);

    #region Data

    protected Dictionary<string, ResolverTypeInfo> types = new Dictionary<string, ResolverTypeInfo>();

    protected string GetKey(string nmspace, string className, string property) {
      // Key is "namespace.class.property"; a class outside any namespace gives ".Customer.Name"
      // when the namespace is empty.
      return string.Format("{0}.{1}.{2}", nmspace, className, property);
    }

    #endregion
  }
}
