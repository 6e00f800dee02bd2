/*
 * Binds a class's insert, update or delete slot to a method. It holds the chosen method, the
 * property that takes the return value, and one argument entry per method parameter, each linking
 * the parameter to a class property and a row version. RebuildArgumentMappings creates the entries
 * from the method's parameters. RemoveProperty, ReplaceProperty and ClearArgumentsFor keep them in
 * step with the class. Setting Method does not rebuild the arguments by itself, so callers run
 * RebuildArgumentMappings or InitUpdateCheckOverride afterwards.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.Linq
{
  public class LinqClassMethodMapping : ClassMethodMapping
  {
    #region Ctor
    public LinqClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
      : base(parentClass, behavior)
    {
      returnProperty = null;
      // This class creates the collection once and only clears or edits it afterwards, so a
      // reference taken from ArgumentMappings still sees later rebuilds.
      argumentMappings = new Devart.ObjectModel.ObservableCollection<LinqClassMethodMappingArgument>();
    }
    #endregion

    #region Fields 
    private LinqProperty returnProperty;
    private Method method;
    protected Collection<LinqClassMethodMappingArgument> argumentMappings;
    #endregion

    #region Internal methods
    /// <summary>
    /// Parameters are matched to the first property whose name or source is a substring of the
    /// parameter name. For example parameter "p_CustomerId" matches a property named "CustomerId".
    /// Unmatched parameters get a null property. Every argument starts with Current.
    /// </summary>
    internal void RebuildArgumentMappings()
    {
      if (argumentMappings.Count > 0)
        argumentMappings.Clear();
      if (method != null)
      {
        foreach (MethodParameter parameterIndex in method.Parameters)
        {
            // Properties are tried in collection order. With parameter "p_CustomerIdOld" and
            // properties Id then CustomerId, Id matches first because the parameter name contains
            // "Id".
            Property property = ParentClass.Properties.OfType<LinqProperty>().FirstOrDefault(property1 => parameterIndex.Name.Contains(property1.Name) || parameterIndex.Name.Contains(property1.Source));

          // Entries follow the order of the method's parameters, one per parameter.
          argumentMappings.Add(new LinqClassMethodMappingArgument(
            (LinqMethodParameter)parameterIndex,
            (LinqProperty)property,
            RowVersion.Current));
        }
      }
    }

    /// <summary>
    /// Keeps the parameter's entry and only unbinds its property, unlike RemoveProperty, which
    /// deletes entries.
    /// </summary>
    internal void ClearArgumentsFor(LinqMethodParameter parameter)
    {
      for (int i = argumentMappings.Count - 1; i >= 0; i--)
      {
        if (argumentMappings[i].Parameter == parameter)
          argumentMappings[i].Property = null;
      }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Starts the argument mappings (with their row-version overrides) over for the current method.
    /// </summary>
    internal void InitUpdateCheckOverride()
    {
      RebuildArgumentMappings();
    }

    /// <summary>
    /// Walks backwards so that removing an entry does not shift the indexes still to be visited.
    /// The return binding is cleared through the property setter so that change notifications fire.
    /// </summary>
    public void RemoveProperty(LinqProperty property)
    {
      for (int i = argumentMappings.Count - 1; i >= 0; i--)
      {
        if (argumentMappings[i].Property == property)
          argumentMappings.Remove(argumentMappings[i]);
      }
      if (returnProperty == property)
      {
          ReturnProperty = null;
      }
    }

    /// <summary>
    /// Rebinds in place: each entry keeps its parameter and row version, and no entry is added or
    /// removed.
    /// </summary>
    public void ReplaceProperty(LinqProperty oldProperty, LinqProperty newProperty)
    {
        foreach (LinqClassMethodMappingArgument mapping in argumentMappings)
        {
            if (mapping.Property == oldProperty)
            {
                mapping.Property = newProperty;
            }
        }
        if (returnProperty == oldProperty)
        {
            ReturnProperty = newProperty;
        }
    }
    #endregion

    #region Internal static methods
    /// <summary>
    /// True when at least one of the three slots has a method.
    /// </summary>
    internal static bool HasAnyMethodMapping(LinqClass linqClass)
    {
      return linqClass.InsertMethodMapping.Method != null
        || linqClass.UpdateMethodMapping.Method != null
        || linqClass.DeleteMethodMapping.Method != null;
    }
    #endregion

    #region Public properties
    public Method Method
    {
      get { return method; }
      set
      {
        if (method != value)
        {
          SendPropertyChanging("Method");
          method = value;
          SendPropertyChanged("Method");
        }
      }
    }

    public LinqProperty ReturnProperty
    {
      get { return returnProperty; }
      set
      {
        if (returnProperty != value)
        {
          SendPropertyChanging("ReturnProperty");
          returnProperty = value;
          SendPropertyChanged("ReturnProperty");
        }
      }
    }
    public Collection<LinqClassMethodMappingArgument> ArgumentMappings
    {
      get { return argumentMappings; }
    }
    #endregion

    #region Public overrides
    /// <summary>
    /// Emptiness depends only on the method; leftover argument entries or a return property do not
    /// count.
    /// </summary>
    public override bool IsEmpty
    {
      get { return (method == null); }
    }
    
    public override string ToString()
    {
      return (method != null) ? method.MethodSignature : "(None)";
    }
    #endregion
  }
}
