namespace EntityDeveloper
{
  // A NuGet package a new model needs in its project: its id, version (null: the newest), feed, and whether it
  // is to be installed.
  public class AssemblyItem
  {
    public string AssemblyName { get; set; }
    public string Version { get; set; }
    public string Source { get; set; }
    public bool Enabled { get; set; }
    public bool AddSystemPackage { get; set; }
  }
}
