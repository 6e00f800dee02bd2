using System.Collections.Generic;

namespace EntityDeveloper.TypeResovler
{
  /// <summary>
  /// TypeResolverManager
  /// </summary>
  public sealed class TypeResolverManager
  {
    public TypeResolverManager() {
      this.typeResolvers = new List<TypeResolver>();
    }

    /// <summary>
    /// Registers the type resolver.
    /// </summary>
    /// <param name="resolver">The resolver.</param>
    public void RegisterTypeResolver(TypeResolver resolver) {
      this.typeResolvers.Add(resolver);
    }      

    /// <summary>
    /// UnRegisters the type resolver.
    /// </summary>
    /// <param name="resolver">The resolver.</param>
    public bool UnRegisterTypeResolver(TypeResolver resolver) {
      // Returns false when the resolver was not registered.
      return this.typeResolvers.Contains(resolver) && this.typeResolvers.Remove(resolver);
    }

    /// <summary>
    /// Resolves the type of the property.
    /// </summary>
    /// <param name="nmspace">The namespace.</param>
    /// <param name="className">Name of the class.</param>
    /// <param name="property">The property.</param>
    public ResolverTypeInfo ResolvePropertyType(string nmspace, string className, string property) {
      foreach (TypeResolver resolver in this.typeResolvers) {
        try {
          ResolverTypeInfo info = resolver.GetPropertyType(nmspace, className, property);
          if (info != null) {
            return info;
          }
        } catch 
        {
          continue;
        }
      }
      return null;
    }

    /// <summary>
    /// Clears the type resolvers.
    /// </summary>
    public void ClearTypeResolvers() {
      this.typeResolvers.Clear();
    }

    #region Data
    private List<TypeResolver> typeResolvers;
    #endregion
  }
}
