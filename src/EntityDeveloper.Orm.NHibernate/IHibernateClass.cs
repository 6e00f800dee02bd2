namespace EntityDeveloper.NHibernate
{
  // A model type that a mapping names by its namespace and assembly (classes, complex types, enum types).
  public interface IHibernateClass
  {
    string Namespace { get; set; }

    string Assembly { get; set; }
  }
}
