/*
 * Builds a tree that groups item mappings by the chain of parent properties each one lies under.
 * The public constructor copies the list and starts a root at depth 0 with an empty path. Each
 * node keeps the mappings whose path ends at its own path in Items. It groups the remaining
 * mappings by the next property in their path and calls CreateChild once per group, which
 * recurses. The subclasses differ only in the item type they accept and in building children of
 * their own type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Collections.ObjectModel;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFramework.Serialization
{
  abstract class MappingPartition
  {
    private MappingPartition _parent;
    private List<ItemMapping> _itemMappings;
    private List<MappingPartition> _childs;
    private Property _property;
    private Collection<Property> _propertiesPath;
    private int _level;

    /// <summary>
    /// Depth is one more than the parent's, so it equals the length of the node's path; the root
    /// has depth 0.
    /// </summary>
    MappingPartition(MappingPartition parent)
    {
      _parent = parent;
      _itemMappings = new List<ItemMapping>();
      _childs = new List<MappingPartition>();
      _propertiesPath = new Collection<Property>();

      if (parent == null)
        _level = 0;
      else
        _level = parent.Depth + 1;
    }

    public MappingPartition(IList itemMappings)
      : this(null, GetItemMappings(itemMappings))
    {

    }

    /// <summary>
    /// Copies an untyped list into a typed collection. The foreach cast throws InvalidCastException
    /// for any element that is not an ItemMapping.
    /// </summary>
    static Collection<ItemMapping> GetItemMappings(IList source)
    {
      var itemMappings = new Collection<ItemMapping>();
      foreach (ItemMapping itemMapping in source)
        itemMappings.Add(itemMapping);

      return itemMappings;
    }

    /// <summary>
    /// The path must be set before filtering, because filtering compares each mapping with it.
    /// Example with paths [], [Address], [Address, Geo] and [Phone]: the root keeps [] and makes
    /// children for Address and Phone; the Address child keeps [Address] and makes a depth-2 child
    /// for [Address, Geo]. An empty list yields a bare root.
    /// </summary>
    protected MappingPartition(MappingPartition parent, Collection<ItemMapping> itemMappings)
      : this(parent)
    {
      SetProperty(itemMappings);

      var remainingItemMappings = FilterChildItemMappings(itemMappings);

      if (remainingItemMappings.Count > 0)
      {
        var nextLevelMappings = GetNextLevleDataArray(_propertiesPath, remainingItemMappings);

        foreach (var propertyInfo in nextLevelMappings.Keys)
        {
          // CreateChild runs inside this base constructor, before any derived constructor body, so
          // an override must not rely on fields set by a derived constructor.
          var child = CreateChild(this, nextLevelMappings[propertyInfo]);
          _childs.Add(child);
        }
      }
    }

    void SetProperty(Collection<ItemMapping> source)
    {
      // Takes the first Depth properties of the first mapping's path. The group was formed by the
      // property at this depth and is never empty, so source[0] serves as its representative. The
      // root skips this step and keeps an empty path.
      if (_level > 0 && source[0].ParentProperties.Count >= _level)
      {
        for (int i = 0; i < _level; i++)
          _propertiesPath.Add(source[0].ParentProperties[i]);

        _property = _propertiesPath[_propertiesPath.Count - 1];
      }
    }

    Collection<ItemMapping> FilterChildItemMappings(Collection<ItemMapping> source)
    {
      var remainingMappings = new Collection<ItemMapping>();
      foreach (var itemMapping in source)
      {
        // An empty difference puts the mapping in this node's Items; a non-empty one means its
        // path goes deeper, so it is passed on.
        var diff = GetPathDifference(_propertiesPath, itemMapping.ParentProperties);
        if (diff.Count == 0)
          Items.Add(itemMapping);
        else
          remainingMappings.Add(itemMapping);
      }

      return remainingMappings;
    }

    /// <summary>
    /// With an empty base path, the whole path is the difference. Otherwise, when the base path
    /// matches the start of the other path by property Type, the difference is the remaining tail:
    /// [Address] against [Address, Geo] gives [Geo]. Every other case gives an empty collection.
    /// </summary>
    Collection<Property> GetPathDifference(Collection<Property> properties, Collection<Property> many)
    {
      var diff = new Collection<Property>();

      if (properties.Count == 0)
      {
        foreach (var property in many)
          diff.Add(property);
      }
      else if (many.Count > 0 && many.Count >= properties.Count)
      {
        bool sourcesIsParentOfMany = true;

        for (int i = 0; i < properties.Count; i++)
          if (properties[i].Type != many[i].Type)
          {
            sourcesIsParentOfMany = false;
            break;
          }

        if (sourcesIsParentOfMany && many.Count > properties.Count)
          for (var i = properties.Count; i < many.Count; i++)
            diff.Add(many[i]);
      }

      return diff;
    }

    Dictionary<Property, Collection<ItemMapping>> GetNextLevleDataArray(Collection<Property> properties, Collection<ItemMapping> mappings)
    {
      var itemMappingDictionary = new Dictionary<Property, Collection<ItemMapping>>();

      foreach (var itemMapping in mappings)
      {
        // Index 0 is safe, since only mappings with a non-empty difference reach here. Grouping
        // uses the Dictionary's key equality for Property.
        var property = GetPathDifference(properties, itemMapping.ParentProperties)[0];
        if (!itemMappingDictionary.ContainsKey(property))
          itemMappingDictionary.Add(property, new Collection<ItemMapping>());

        itemMappingDictionary[property].Add(itemMapping);
      }

      return itemMappingDictionary;
    }

    protected abstract MappingPartition CreateChild(MappingPartition parent, Collection<ItemMapping> itemMappings);

    /// <summary>
    /// The root returns "IsRoot". Other nodes return their path names joined by dots, such as
    /// "Address.Geo", and fall back to the type name when the path is empty.
    /// </summary>
    public override string ToString()
    {
      if (IsRoot)
        return "IsRoot";

      StringBuilder sb = new StringBuilder();
      foreach (Property property in _propertiesPath)
      {
        if (sb.Length > 0)
          sb.Append(".");

        sb.Append(property.Name);
      }

      if (sb.Length > 0)
        return sb.ToString();
      
      return base.ToString();
    }


    public MappingPartition Parent
    {
      get { return _parent; }
    }

    public Property LastProperty
    {
      get { return _property; }
    }

    public List<MappingPartition> Children
    {
      get { return _childs; }
    }

    public List<ItemMapping> Items
    {
      get { return _itemMappings; }
    }

    public Collection<Property> Properties
    {
      get { return _propertiesPath; }
    }

    public int Depth
    {
      get { return _level; }
    }

    public bool IsRoot
    {
      get { return _level == 0; }
    }
  }

  class ColumnMappingPartition : MappingPartition
  {
    public ColumnMappingPartition(Collection<ColumnMapping> itemMappings) : base(itemMappings) { }

    protected ColumnMappingPartition(MappingPartition parent, Collection<ItemMapping> itemMappings) : base(parent, itemMappings) { }

    protected override MappingPartition CreateChild(MappingPartition parent, Collection<ItemMapping> itemMappings)
    {
      return new ColumnMappingPartition(parent, itemMappings);
    }
  }

  class FunctionArgumentPartition : MappingPartition
  {
    public FunctionArgumentPartition(Collection<EntityFuctionMappingArgument> itemMappings) : base(itemMappings) { }

    protected FunctionArgumentPartition(MappingPartition parent, Collection<ItemMapping> itemMappings) : base(parent, itemMappings) { }

    protected override MappingPartition CreateChild(MappingPartition parent, Collection<ItemMapping> itemMappings)
    {
      return new FunctionArgumentPartition(parent, itemMappings);
    }
  }

  class ClassMethodPartition : MappingPartition
  {
    public ClassMethodPartition(Collection<EntityClassMethodMappingResult> itemMappings) : base(itemMappings) { }

    protected ClassMethodPartition(MappingPartition parent, Collection<ItemMapping> itemMappings) : base(parent, itemMappings) { }

    protected override MappingPartition CreateChild(MappingPartition parent, Collection<ItemMapping> itemMappings)
    {
      return new ClassMethodPartition(parent, itemMappings);
    }
  }
}
