namespace EntityDeveloper
{
  public struct NuGetCacheAssemblyInfo
  {
    public string AssemblyPath;
    public string PackageVersion;
    public string TargetFrameworkMoniker;
  }
}
