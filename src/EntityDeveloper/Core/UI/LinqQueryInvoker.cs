namespace EntityDeveloper
{
  // Runs LINQ queries against a model's context; here the query text that lists a class's objects.
  public class LinqQueryInvoker
  {
    // "Orders" of a derived class Customer gives "from o in Orders.OfType<Ns.Customer>() select o"; no entity set gives "".
    public static string GetSelectClass(Class cls)
    {
      string from = cls.EntitySet;
      if (string.IsNullOrEmpty(from))
        return string.Empty;
      char v = 'a';
      foreach (char c in from)
        if (char.IsLetter(c)) { v = char.ToLowerInvariant(c); break; }
      if (cls.BaseClass != null)
        from = string.Format("{0}.OfType<{1}>()", from, cls.NamespaceUsed + "." + cls.Name);
      return string.Format("from {1} in {0} select {1}", from, v);
    }
  }
}
