/*
 * Enums for model settings: framework version, association method behavior, mapping conditions,
 * method kinds, concurrency and store-generated patterns.
 */
using System.ComponentModel;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// The numeric values do not follow the version numbers (Version4 is 2, Version6 is 6), so the
	/// settings serializer writes and parses these by member name.
	/// </summary>
	public enum EntityFrameworkVersion
	{
    Version1 = 1,
    Version4 = 2,
    Version5 = 3,
    Version6 = 6,
	}

  public enum AssociationMethodMappingBehavior
  {
		Insert,
		Delete
  }

  namespace Mapping
  {
    public enum MappingConditionType
    {
      Equal,
      IsNull,
      IsNotNull
    }
  }

  public enum EntityMethodKind
  {
    [Description("Function Import")]
    FunctionImport,

    [Description("Model Defined Function")]
    ModelDefinedFunction
  }

    public enum EntityConcurrencyMode
    {
        None = 0,
        Fixed = 1
    }

    public enum StoreGeneratedPattern
    {
        None = 0,
        Identity = 1,
        Computed = 2
    }
}
