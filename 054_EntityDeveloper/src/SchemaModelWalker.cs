/*
 * Walks an object model depth-first from a root element and raises events for each element and for
 * each list of children it owns. GetElementInfo picks an element's children by its runtime type.
 * It wraps single-valued members in one-item lists, so every child group comes back as an IList.
 * DoTraverse raises Visit for an element, then VisitList for each child group, and recurses into
 * the items unless a Visit handler set Cancel. Traverse wraps the walk in StartTraverse and
 * EndTraverse and reports whether it was stopped early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.ObjectModel;
using EntityDeveloper.Mapping;

namespace EntityDeveloper
{
  #region SchemaModelWalker

  /// <summary>
  /// Provides recursive traversing features for the whole schemas tree.
  /// </summary>
  public class SchemaModelWalker : IWalker
  {
    /// <summary>
    /// Gets the information about the whole element tree.
    /// </summary>
    /// <param name="element">The element to get info from.</param>
    /// <returns>The information about the element tree.</returns>
    protected virtual List<IList> GetElementInfo(object element)
    {
      // Groups are returned in the order they are added here, and DoTraverse raises VisitList and
      // recurses in that same order.
      List<IList> collections = new List<IList>();
      #region Extended properties
      // These two checks are independent ifs rather than part of the chain below, so an element
      // can add its storage, its attributes and its type-specific children all at once.
      if (element is ExtendedObjectProperty)
        collections.Add(((ExtendedObjectProperty)element).Storage);
      if (element is AttributedModelObject)
        collections.Add(((AttributedModelObject)element).Attributes);
      #endregion
      #region Model
      // From here on, the branches form one else-if chain. Only the first branch whose type test
      // succeeds adds children, so an object that passes several of these tests gets only the
      // earlier branch's groups.
      if (element is ContextModel) {
        ContextModel model = (ContextModel)element;
        // Extended properties
        foreach (ExtendedPropertiesOwner owner in Enum.GetValues(typeof(ExtendedPropertiesOwner)))
          collections.Add(model.ExtendedPropertiesStorage.GetProperties(owner));
        // Lists
        collections.Add(model.Classes);
        collections.Add(model.ComplexTypes);
        collections.Add(model.Associations);
        collections.Add(model.Inheritances);
        collections.Add(model.Methods);
        collections.Add(model.EnumTypes);
        // Single properties
        collections.Add(new List<Connection>() {model.Connection});
        // A single-valued member becomes a one-element list so it is visited like any list item.
        // If the member is null, the list holds one null item, which DoTraverse returns on without
        // raising Visit.
        collections.Add(new List<ModelSettings>() {model.Settings});
      }
      else if (element is ModelSettings) {
        // Single properties
        collections.Add(new List<DatabaseFirstSettings>() { ((ModelSettings)element).DatabaseFirstSettings });
        collections.Add(new List<ModelFirstSettings>() { ((ModelSettings)element).ModelFirstSettings });
        // Lists
        collections.Add(((ModelSettings)element).Diagrams);
        collections.Add(((ModelSettings)element).Templates);
        collections.Add(((ModelSettings)element).AttributeAssemblies);
        collections.Add(((ModelSettings)element).NewClassProperties);
      }
      else if (element is ModelTemplate) {
        collections.Add(((ModelTemplate)element).Properties);
      }
      else if (element is ObjectPropertyValue) {
        ObjectPropertyValue objPropertyValue = (ObjectPropertyValue)element;
        // The value is walked only when it implements both change-notification interfaces. A value
        // with just one or neither of them is treated as a leaf and gets no child group.
        if (objPropertyValue.Value is INotifyPropertyChanging && objPropertyValue.Value is INotifyPropertyChanged)
          collections.Add(new List<object>() {objPropertyValue.Value});
      }
      else if (element is DatabaseFirstSettings) {
        // Single properties
        collections.Add(new List<NamingRules>() { ((DatabaseFirstSettings)element).EntityRules });
        collections.Add(new List<NamingRules>() { ((DatabaseFirstSettings)element).EntitySetRules });
        collections.Add(new List<NamingRules>() { ((DatabaseFirstSettings)element).MemberRules });
      }
      else if (element is ModelFirstSettings) {
        // Single properties
        collections.Add(new List<NamingRules>() { ((ModelFirstSettings)element).DbObjectRules });
        collections.Add(new List<NamingRules>() { ((ModelFirstSettings)element).DbObjectMemberRules });
        collections.Add(new List<TargetServerInfo>() { ((ModelFirstSettings)element).TargetServerInfo });
      }
      #endregion
      #region Entity
      else if (element is Class) {
        // Lists
        collections.Add(((Class)element).Properties);
        collections.Add(((Class)element).RelationProperties);
        collections.Add(((Class)element).IdGeneratorCollection);
        // Single properties
        collections.Add(new List<Documentation>() {((Class)element).Documentation});
        // Mapping
        collections.Add(new List<ClassMethodMapping>() { ((Class)element).InsertMethodMapping });
        collections.Add(new List<ClassMethodMapping>() { ((Class)element).UpdateMethodMapping });
        collections.Add(new List<ClassMethodMapping>() { ((Class)element).DeleteMethodMapping });
      }
      else if (element is Property) {
        // Single properties
        collections.Add(new List<Documentation>() {((Property)element).Documentation});
        // This nested test is inside the Property branch, so only properties that are also
        // MapableProperty add a mapping group. Other properties contribute only their
        // documentation.
        if (element is MapableProperty)
          collections.Add(new List<PropertyMappingBase>() {((MapableProperty)element).PropertyMapping});
      }
      else if (element is PropertyMappingBase) {
        PropertyMappingBase propertyMapping = (PropertyMappingBase)element;
        // SourceValue is a single object and is wrapped, while SpecificSource is added directly as
        // a list. When this walker reaches that source value, the PropertyMappingValue branch then
        // yields its Columns.
        collections.Add(new List<PropertyMappingValue> { propertyMapping.SourceValue } );
        collections.Add(propertyMapping.SpecificSource);
      }
      else if (element is PropertyMappingValue) {
        PropertyMappingValue propertyMappingValue = (PropertyMappingValue)element;
        collections.Add(propertyMappingValue.Columns);
      }
      #endregion
      #region Complex type
      else if (element is ComplexType) {
        // Lists
        collections.Add(((ComplexType)element).Properties);
        collections.Add(((ComplexType)element).RelationProperties);
        // Single properties
        collections.Add(new List<Documentation>() {((ComplexType)element).Documentation});
      }
      #endregion
      #region Enum type
      else if (element is EnumType) {
        // Lists
        collections.Add(((EnumType)element).Members);
        // Single properties
        collections.Add(new List<Documentation>() {((EnumType)element).Documentation});
      }
      else if (element is EnumTypeMember) {
        // Single properties
        collections.Add(new List<Documentation>() { ((EnumTypeMember)element).Documentation });
      }
      #endregion
      #region Association
      else if (element is Association) {
        // Single properties
        collections.Add(new List<Documentation>() {((Association)element).Documentation});
      }
      #endregion
      #region Method
      else if (element is Method) {
        // Lists
        collections.Add(((Method)element).Parameters);
        // Single properties
        collections.Add(new List<Documentation>() {((Method)element).Documentation});
        // The wrapped ResultTypeMapping is later matched by the MethodResultTypeMapping branch
        // below, which supplies its ResultPropertyMappings as the next level.
        collections.Add(new List<MethodResultTypeMapping>() {((Method)element).ResultTypeMapping});
      }
      else if (element is MethodResultTypeMapping) {
        // Lists
        collections.Add(((MethodResultTypeMapping)element).ResultPropertyMappings);
      }
      #endregion
      #region Properties and entities
      else if (element is RelationProperty) {
        // Single properties
        collections.Add(new List<Documentation>() {((RelationProperty)element).Documentation});
        // Lists
        collections.Add(((RelationProperty)element).Properties);
      }
      #endregion
      #region Attribute Assemblies
      else if (element is AttributeAssembly) {
        // Lists
        collections.Add(((AttributeAssembly)element).Types);
      }
      else if (element is AttributeType) {
        // Lists
        collections.Add(((AttributeType)element).Properties);
        collections.Add(((AttributeType)element).Constructors);
      }
      else if (element is AttributeConstructor) {
        // Lists
        collections.Add(((AttributeConstructor)element).ConstructorParameters);
      }
      else if (element is AttributeValue) {
        // Lists
        collections.Add(((AttributeValue)element).ConstructorParameters);
        collections.Add(((AttributeValue)element).Properties);
      }
      #endregion
      // An element that matches no test gets an empty list. It is then a leaf: it is visited, but
      // no VisitList is raised for it and nothing below it is walked.
      return collections;
    }

    #region IWalker implementation

    /// <summary>
    /// Recursively traverses passes the schemas model.
    /// </summary>
    /// <param name="element">The root element to start traverse from.</param>
    /// <returns>Returns true if the traverse operation was canceled; otherwise, returns false = by default.</returns>
    public bool Traverse(object element)
    {
      // StartTraverse fires before the first Visit. EndTraverse also fires after a cancelled walk,
      // but an exception thrown by a handler leaves this method before EndTraverse is raised.
      if (StartTraverse != null)
        StartTraverse(this, EventArgs.Empty);
      // The result is true only when some Visit handler set Cancel on some element.
      bool result = DoTraverse(element);
      if (EndTraverse != null)
        EndTraverse(this, EventArgs.Empty);
      return result;
    }

    /// <summary>
    /// Occurs during the each element visiting.
    /// </summary>
    public event VisitEventHandler Visit;

    /// <summary>
    /// Occurs during the each element list visiting.
    /// </summary>
    public event VisitListEventHandler VisitList;

    /// <summary>
    /// Occurs at the starting of element tree traversing.
    /// </summary>
    public event EventHandler StartTraverse;

    /// <summary>
    /// Occurs at the ending of element tree traversing.
    /// </summary>
    public event EventHandler EndTraverse;

    private bool OnVisit(object element)
    {
      // The args object is created even with no subscribers, so the result then is the Cancel
      // value of a fresh VisitEventArgs. All subscribers share this one args object, so a later
      // handler sees an earlier handler's Cancel and can overwrite it.
      VisitEventArgs args = new VisitEventArgs(element);
      if (Visit != null)
        Visit(this, args);
      return args.Cancel;
    }

    private void OnVisitList(object owner, IList list)
    {
      // Each list gets its own VisitListEventArgs, and these args carry no cancel flag, so list
      // handlers cannot stop the walk.
      if (VisitList != null)
        VisitList(this, new VisitListEventArgs(owner, list));
    }

    /// <summary>
    /// Recursively traverses passes the schemas model.
    /// </summary>
    /// <param name="element"></param>
    /// <returns>Returns true if the traverse operation was canceled; otherwise, returns false = by default.</returns>
    private bool DoTraverse(object element)
    {
      // Null items, such as a wrapped single member that was never set, end here without any event
      // being raised.
      if (element == null)
        return false;

      // Visit is raised before the element's children are looked up, so a handler sees the element
      // before any of its lists.
      bool cancel = OnVisit(element);

      List<IList> collections = GetElementInfo(element);
      // VisitList is raised for every group even when cancel is already set. A cancelled element
      // still reports its lists, but the walk does not descend into them.
      foreach (IList col in collections)
        OnVisitList(element, col);

      // Returning true ends the whole walk, not just this subtree. For example, with root A whose
      // children are B and C, setting Cancel on B still reports B's lists. B then returns true
      // into A's loop, A returns true at once, and C is never visited.
      if (cancel)
        return true;
      foreach (IList col in collections)
        foreach (object item in col) {
          // Nothing records which elements have already been seen, so an object that sits in two
          // lists is visited once for each path that reaches it.
          if (DoTraverse(item))
            return true;
        }
      // A false result means this whole subtree was walked without any handler setting Cancel.
      return false;
    }

    #endregion
  }

  #endregion
}
