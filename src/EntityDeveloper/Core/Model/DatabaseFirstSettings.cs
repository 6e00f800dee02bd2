using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // Naming rules applied when classes and members are made from database objects.
  [DataContract(IsReference = true)]
  public class DatabaseFirstSettings : NotifiedPropertyObjectBase
  {
    /// <summary>
    /// DataContractSerializer skips field initializers as well as constructors. After loading,
    /// these fields hold only what the stored data supplies, and a missing bool reads false, not
    /// true.
    /// </summary>
    [DataMember] private readonly NamingRules entityRules = new NamingRules();
    [DataMember] private readonly NamingRules entitySetRules = new NamingRules();
    [DataMember] private readonly NamingRules memberRules = new NamingRules();
    [DataMember] private bool useSchemaAsPrefix = true;
    [DataMember] private bool pluralizeCollectionNavigationPropertyName = true;

    public NamingRules EntityRules { get { return entityRules; } }

    public NamingRules EntitySetRules { get { return entitySetRules; } }

    public NamingRules MemberRules { get { return memberRules; } }

    public bool UseSchemaAsPrefix
    {
      get { return useSchemaAsPrefix; }
      set
      {
        // Change events fire only when the value actually changes.
        if (useSchemaAsPrefix != value)
        {
          SendPropertyChanging("UseSchemaAsPrefix");
          useSchemaAsPrefix = value;
          SendPropertyChanged("UseSchemaAsPrefix");
        }
      }
    }
  
    // Whether a navigation property on the many side gets the plural of the related class name.
    public bool PluralizeCollectionNavigationPropertyName
    {
      get { return pluralizeCollectionNavigationPropertyName; }
      set
      {
        if (pluralizeCollectionNavigationPropertyName != value)
        {
          SendPropertyChanging("PluralizeCollectionNavigationPropertyName");
          pluralizeCollectionNavigationPropertyName = value;
          SendPropertyChanged("PluralizeCollectionNavigationPropertyName");
        }
      }
    }
  }
}
