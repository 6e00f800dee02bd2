using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  // Model first: while storage synchronization is on (and the ORM synchronizes its mapping), each
  // edit of the model is passed to the model's mapper, which brings the storage names and types in line.
  public class ModelMappingSyncService : ModelChangeListener
  {
    private readonly ModelMapper modelMapper;
    private readonly Dictionary<KeyValuePair<object, string>, object> oldValues = new Dictionary<KeyValuePair<object, string>, object>();

    public ModelMappingSyncService(ModelMapper modelMapper)
      : base(modelMapper.Model)
    {
      this.modelMapper = modelMapper;
    }

    public ModelMapper ModelMapper
    {
      get { return modelMapper; }
    }

    public bool Active
    {
      get { return !IsSuspended && Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled && Model.GetModelDescriptor().IsSynchronizationMappingSupported; }
    }

    protected override void OnPropertyChanging(object owner, string propertyName)
    {
      PropertyInfo info = propertyName == null ? null : owner.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
      if (info != null && info.GetIndexParameters().Length == 0)
        oldValues[new KeyValuePair<object, string>(owner, propertyName)] = info.GetValue(owner, null);
    }

    protected override void OnPropertyChanged(object owner, string propertyName)
    {
      KeyValuePair<object, string> key = new KeyValuePair<object, string>(owner, propertyName);
      object oldValue;
      oldValues.TryGetValue(key, out oldValue);
      oldValues.Remove(key);
      if (!Active)
        return;
      if (owner is Class)
        modelMapper.ModifyClassMapping((Class)owner, propertyName, oldValue);
      else if (owner is Property)
        modelMapper.ModifyPropertyMapping((Property)owner, propertyName, oldValue);
      else if (owner is RelationProperty)
        modelMapper.ModifyRelationPropertyMapping((RelationProperty)owner, propertyName, oldValue);
      else if (owner is Association)
        modelMapper.ModifyAssociationMapping((Association)owner, propertyName, oldValue);
      else if (owner is Inheritance)
        modelMapper.ModifyInheritanceMapping((Inheritance)owner, propertyName, oldValue);
    }

    protected override void OnListChanged(object listOwner, NotifyCollectionChangedEventArgs e)
    {
      if (!Active)
        return;
      if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move)
        foreach (object item in e.OldItems)
          Removed(item);
      if (e.NewItems != null && e.Action != NotifyCollectionChangedAction.Move)
        foreach (object item in e.NewItems)
          Added(item);
    }

    private void Added(object item)
    {
      // The mapper maps a class's properties with the class.
      if (item is Class)
        modelMapper.AddClassMapping((Class)item);
      else if (item is Property)
        modelMapper.AddPropertyMapping((Property)item);
      else if (item is Association)
        modelMapper.AddAssociationMapping((Association)item);
      else if (item is Inheritance)
        modelMapper.AddInheritanceMapping((Inheritance)item);
    }

    private void Removed(object item)
    {
      if (item is Class)
        modelMapper.RemoveClassMapping((Class)item);
      else if (item is Property)
        modelMapper.RemovePropertyMapping((Property)item);
      else if (item is Association)
        modelMapper.RemoveAssociationMapping((Association)item);
      else if (item is Inheritance)
      {
        Inheritance inheritance = (Inheritance)item;
        modelMapper.RemoveInheritanceMapping(inheritance.BaseClass, inheritance.DerivedClass, inheritance.DerivedClass.InheritanceType);
      }
    }
  }
}
