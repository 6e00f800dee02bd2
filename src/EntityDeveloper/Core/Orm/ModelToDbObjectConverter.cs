using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.UpdatingServices
{
  // Turns a model into the database objects it maps to (Model-First, Update Database From Model):
  // the tables of the classes, hierarchy by hierarchy, then the foreign keys and join tables of the
  // associations, then the procedures of the methods. Each ORM's converter says how one object
  // becomes database objects.
  public abstract class ModelToDbObjectConverter : ModelToDbObjectConverterBase
  {
    protected ModelToDbObjectConverter(ContextModel model)
      : base(model)
    {
    }

    public override void InternalConvert()
    {
      foreach (Class root in Model.Classes.Where(c => c.BaseClass == null).ToList())
        ConvertHierarchy(root);
      foreach (Association association in Model.Associations.ToList())
      {
        if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
          AddManyToManyTable(association);
        else
          AddForeignKey(association);
      }
      foreach (Method method in Model.Methods.ToList())
        AddProcedure(method);
    }

    // A root class with its table-per-hierarchy descendants shares one table; every other derived
    // class (table per type or per concrete type) is added after its base, with the path from the root.
    private void ConvertHierarchy(Class root)
    {
      List<Class> sharing = new List<Class>();
      CollectSharing(root, sharing);
      if (sharing.Count > 1)
        AddHierarchyTable(sharing, InheritanceType.TPH);
      else
        AddTableWithColumns(root);
      foreach (Class member in sharing)
        foreach (Class derived in member.DerivedClasses.Where(d => d.InheritanceType != InheritanceType.TPH))
          ConvertDerived(derived);
    }

    private void ConvertDerived(Class derived)
    {
      AddHierarchyTable(PathFromRoot(derived), derived.InheritanceType);
      foreach (Class next in derived.DerivedClasses)
        ConvertDerived(next);
    }

    private static void CollectSharing(Class cls, List<Class> sharing)
    {
      sharing.Add(cls);
      foreach (Class derived in cls.DerivedClasses.Where(d => d.InheritanceType == InheritanceType.TPH))
        CollectSharing(derived, sharing);
    }

    private static List<Class> PathFromRoot(Class cls)
    {
      List<Class> path = new List<Class>();
      for (Class c = cls; c != null; c = c.BaseClass)
        path.Insert(0, c);
      return path;
    }

    // The table of a class with a column for each of its properties.
    protected virtual void AddTableWithColumns(Class cls)
    {
      DbTable table = AddTable(cls);
      if (table == null)
        return;
      foreach (Property property in cls.Properties)
        AddColumn(table, property);
    }

    // Default mapping of a hierarchy: per hierarchy, the root's table holds the columns of every
    // class; per type, the last class of the path gets a table of its own properties; per concrete
    // type, it gets a table of all the properties along the path.
    protected virtual void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType)
    {
      Class last = hierarchy[hierarchy.Count - 1];
      DbTable table = AddTable(inheritanceType == InheritanceType.TPH ? hierarchy[0] : last);
      if (table == null)
        return;
      IEnumerable<Class> owners = inheritanceType == InheritanceType.TPT ? new[] { last } : (IEnumerable<Class>)hierarchy;
      foreach (Class owner in owners)
        foreach (Property property in owner.Properties)
          AddColumn(table, property);
    }

    // A table named after the class in the current schema.
    protected virtual DbTable AddTable(Class cls)
    {
      DbTable table = GetSchema(null).AddNewTable();
      table.Name = cls.Name;
      return table;
    }

    protected abstract void AddColumn(DbCursor table, Property property);

    protected abstract void AddForeignKey(Association association);

    // An ORM without many-to-many associations maps none to a join table.
    protected virtual void AddManyToManyTable(Association association)
    {
    }

    protected abstract void AddProcedure(Method method);
  }
}
