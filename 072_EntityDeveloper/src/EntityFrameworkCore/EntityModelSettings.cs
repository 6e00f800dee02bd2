namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// Represents EF Core model settings.
  /// </summary>
  public class EntityModelSettings : ModelSettings
  {
    private EntityFrameworkCoreVersion entityFrameworkCoreVersion;
    private bool shadowForeignKeyProperties;
    private bool preserveColumnDetails;
    private bool preserveColumnType;
    private bool detectFunctionBasedColumnDefault;
    private bool useLazyLoadingProxies;
    private bool storeGeneratedAsReadOnlyProperty;
    private bool storeGeneratedAsContructorParameter;

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityModelSettings"/> class.
    /// </summary>
    public EntityModelSettings()
      : base()
    {
      // Column details and column types are preserved by default, shadow foreign keys and
      // lazy-loading proxies are off by default, and detection of function-based column defaults
      // is on by default.
      preserveColumnDetails = true;
      preserveColumnType = true;
      shadowForeignKeyProperties = false;
      useLazyLoadingProxies = false;
      detectFunctionBasedColumnDefault = true;

      // Defaults apply to every new model; a saved model's values presumably replace them on load,
      // so changing these affects only newly created models.
      entityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version8;
      TargetFramework = EntityDeveloper.TargetFramework.Net8;
      // Both store-generated options start off, so store-generated columns get neither read-only
      // properties nor constructor parameters unless a user opts in.
      storeGeneratedAsReadOnlyProperty = false;
      storeGeneratedAsContructorParameter = false;
    }

    /// <summary>
    /// Gets or sets the version of EF Core.
    /// </summary>
    /// <value>
    /// The version of EF Core.
    /// </value>
    public EntityFrameworkCoreVersion EntityFrameworkCoreVersion
    {
      get
      {
        return entityFrameworkCoreVersion;
      }

      set
      {
        // Raise notifications only on a real change, so assigning the same version sends no
        // Changing/Changed pair.
        if (entityFrameworkCoreVersion != value)
        {
          // Changing is sent before the field is written and Changed after it, so listeners see
          // the old value first and the new value second. Every setter in this class keeps this
          // order.
          SendPropertyChanging("EntityFrameworkCoreVersion");
          entityFrameworkCoreVersion = value;
          SendPropertyChanged("EntityFrameworkCoreVersion");
        }
      }
    }

    /// <summary>
    /// Gets the Model First settings of the current model.
    /// </summary>
    /// <value>
    /// The settings.
    /// </value>
    public new EntityModelFirstSettings ModelFirstSettings
    {
      get
      {
        // The cast holds because CreateModelFirstSettings below always returns an
        // EntityModelFirstSettings. Overriding that factory with another type would make this
        // getter throw InvalidCastException.
        return (EntityModelFirstSettings)base.ModelFirstSettings;
      }
    }

    /// <summary>
    /// Creates the model first settings.
    /// </summary>
    /// <returns></returns>
    protected override ModelFirstSettings CreateModelFirstSettings()
    {
      // The base class calls this factory to build its ModelFirstSettings instance, which fixes
      // the runtime type the ModelFirstSettings getter casts to.
      return new EntityModelFirstSettings();
    }

    /// <summary>
    /// Gets or sets a value indicating whether shadow foreign key properties should be generated.
    /// </summary>
    /// <value>
    ///   <c>true</c> if shadow foreign key properties should be generated; otherwise, <c>false</c>.
    /// </value>
    public bool ShadowForeignKeyProperties
    {
      get
      {
        return shadowForeignKeyProperties;
      }

      set
      {
        if (shadowForeignKeyProperties != value)
        {
          SendPropertyChanging("ShadowForeignKeyProperties");
          shadowForeignKeyProperties = value;
          SendPropertyChanged("ShadowForeignKeyProperties");
        }
      }
    }

    /// <summary>
    /// Gets or sets a flag pointing whether to use lazy loading proxies.
    /// </summary>
    /// <value>
    ///   <c>true</c> if lazy proxies should be used; otherwise, <c>false</c>.
    /// </value>
    public bool UseLazyLoadingProxies
    {
      get
      {
        return useLazyLoadingProxies;
      }

      set
      {
        if (useLazyLoadingProxies != value)
        {
          SendPropertyChanging("UseLazyLoadingProxies");
          useLazyLoadingProxies = value;
          SendPropertyChanged("UseLazyLoadingProxies");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to preserve column settings.
    /// </summary>
    /// <value>
    ///   <c>true</c> if to preserve column settings; otherwise, <c>false</c>.
    /// </value>
    public bool PreserveColumnDetails
    {
      get
      {
        return preserveColumnDetails;
      }
      set
      {
        if (preserveColumnDetails != value)
        {
          SendPropertyChanging("PreserveColumnDetails");
          preserveColumnDetails = value;
          SendPropertyChanged("PreserveColumnDetails");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to preserve column type.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the column type should be preserved; otherwise, <c>false</c>.
    /// </value>
    public bool PreserveColumnType
    {
      get
      {
        return preserveColumnType;
      }

      set
      {
        if (preserveColumnType != value)
        {
          SendPropertyChanging("PreserveColumnType");
          preserveColumnType = value;
          SendPropertyChanged("PreserveColumnType");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to detect function based column default.
    /// </summary>
    /// <value>
    ///   <c>true</c> if functions should be detected; otherwise, <c>false</c>.
    /// </value>
    public bool DetectFunctionBasedColumnDefault
    {
      get
      {
        return detectFunctionBasedColumnDefault;
      }
      set
      {
        if (detectFunctionBasedColumnDefault != value)
        {
          SendPropertyChanging("DetectFunctionBasedColumnDefault");
          detectFunctionBasedColumnDefault = value;
          SendPropertyChanged("DetectFunctionBasedColumnDefault");
        }
      }
    }


    /// <summary>
    /// Gets or sets a value indicating whether to generate store generated columns as read-only properties.
    /// </summary>
    /// <value>
    ///   <c>true</c> if properties should be generated; otherwise, <c>false</c>.
    /// </value>
    public bool StoreGeneratedAsReadOnlyProperty
    {
      get
      {
        return storeGeneratedAsReadOnlyProperty;
      }
      set
      {
        if (storeGeneratedAsReadOnlyProperty != value)
        {
          SendPropertyChanging("StoreGeneratedAsReadOnlyProperty");
          storeGeneratedAsReadOnlyProperty = value;
          SendPropertyChanged("StoreGeneratedAsReadOnlyProperty");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to generate store generated columns as constructor parameters.
    /// </summary>
    /// <value>
    ///   <c>true</c> if contructor parameter should be generated; otherwise, <c>false</c>.
    /// </value>
    public bool StoreGeneratedAsContructorParameter
    {
      get
      {
        return storeGeneratedAsContructorParameter;
      }
      set
      {
        if (storeGeneratedAsContructorParameter != value)
        {
          // The property name string must match the property exactly, including its spelling, or
          // bound listeners will not refresh.
          SendPropertyChanging("StoreGeneratedAsContructorParameter");
          storeGeneratedAsContructorParameter = value;
          SendPropertyChanged("StoreGeneratedAsContructorParameter");
        }
      }
    }
  }
}
