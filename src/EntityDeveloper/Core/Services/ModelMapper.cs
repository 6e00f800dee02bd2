namespace EntityDeveloper
{
  // Model first: gives the model's classes, properties, associations and inheritances their
  // storage names and types on the target server. Each ORM maps its own objects.
  public abstract class ModelMapper
  {
    private readonly ContextModel model;

    protected ModelMapper(ContextModel model)
    {
      this.model = model;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    protected ModelFirstSettings ModelFirstSettings
    {
      get { return model.Settings.ModelFirstSettings; }
    }

    public ServerInfoBase ServerInfo
    {
      get { return ModelFirstSettings.TargetServerInfo.TargetServer; }
    }

    // The default schema of the model's database connection, in which new tables are made; empty
    // while the connection is not open.
    protected string CurrentSchema
    {
      get
      {
        Vendor vendor = Services.GetVendor(model);
        return vendor == null ? string.Empty : vendor.CurrentSchema;
      }
    }

    protected string GetDbObjectName(string name, NamingRules rules)
    {
      return NamesValidator.GetValidName(name, rules);
    }

    public abstract void AddClassMapping(Class cls);

    public abstract void ModifyClassMapping(Class cls, string changedAttribute, object oldValue);

    public virtual void RemoveClassMapping(Class cls)
    {
    }

    public abstract void AddPropertyMapping(Property property);

    public abstract void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue);

    public virtual void RemovePropertyMapping(Property property)
    {
    }

    public virtual void AddAssociationMapping(Association association)
    {
    }

    public virtual void ModifyAssociationMapping(Association association, string changedAttribute, object oldValue)
    {
    }

    public virtual void RemoveAssociationMapping(Association association)
    {
    }

    public virtual void ModifyRelationPropertyMapping(RelationProperty relationProperty, string changedAttribute, object oldValue)
    {
    }

    public abstract void AddInheritanceMapping(Inheritance inheritance);

    public virtual void ModifyInheritanceMapping(Inheritance inheritance, string changedAttribue, object oldValue)
    {
    }

    public abstract void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType);

    // Maps the whole model anew.
    public virtual void RegenerateMapping()
    {
      RemoveModelMapping();
      AddModelMapping();
    }

    // After the target server changed from oldServerInfo, the storage types are those of the
    // new server.
    public void MigrateDatabaseServer(ServerInfoBase oldServerInfo)
    {
      MigrateDatabaseServerInternal(oldServerInfo);
    }

    protected virtual void MigrateDatabaseServerInternal(ServerInfoBase oldServerInfoBase)
    {
      RegenerateMapping();
    }

    // Each ORM's AddClassMapping maps the class's properties with it.
    protected virtual void AddModelMapping()
    {
      foreach (Class cls in model.Classes)
        AddClassMapping(cls);
      foreach (Association association in model.Associations)
        AddAssociationMapping(association);
      foreach (Inheritance inheritance in model.Inheritances)
        AddInheritanceMapping(inheritance);
    }

    protected abstract void RemoveModelMapping();
  }
}
