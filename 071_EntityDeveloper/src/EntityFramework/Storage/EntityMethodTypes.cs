/*
 * A callback delegate and storage enums for parameter type semantics, change actions, and table or
 * view kinds.
 */
namespace EntityDeveloper.EntityFramework.Storage
{
  delegate void StorageCallback();

  public enum StorageParameterTypeSemantics
  {
		ExactMatchOnly,
		AllowImplicitPromotion,
		AllowImplicitConversion
  }

  public enum ChangeAction
  {
  	None,
		Cascade,
		Restrict
  }

  public enum StorageEntityType
  {
		Table,
		View
  }    
}
