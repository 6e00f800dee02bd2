namespace EntityDeveloper
{
  // The descriptors of the ORMs that only the shell's document factories and the add-item wizards ask for.
  public static partial class EdConfiguration
  {
    public static ModelDescriptor GetEFCoreDescriptor()
    {
      return (ModelDescriptor)EdGenericConfiguration.Instance.GetOrmProvider("EF Core");
    }

    public static ModelDescriptor GetDataAccessDescriptor()
    {
      return (ModelDescriptor)EdGenericConfiguration.Instance.GetOrmProvider("Telerik Data Access");
    }
  }
}
