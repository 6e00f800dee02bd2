/*
 * Enumerates the three association cardinalities: one-to-many, one-to-one and many-to-many.
 */
namespace EntityDeveloper.EntityDAC
{
  public enum AssociationCardinality
  {
    OneToMany,
    OneToOne,
    ManyToMany
  }
}
