namespace Devart.EntityDeveloper.Vs
{
  using EntityDeveloper = global::EntityDeveloper;

  // The designer's framework checks, for the code of this namespace, which names the designer's namespace by an
  // alias only.
  internal static class TargetFrameworkExtensions
  {
    public static bool IsDotNet(this EntityDeveloper.TargetFramework targetFramework)
    {
      return EntityDeveloper.TargetFrameworkExtensions.IsDotNet(targetFramework);
    }

    public static bool IsNetCore(this EntityDeveloper.TargetFramework targetFramework)
    {
      return EntityDeveloper.TargetFrameworkExtensions.IsNetCore(targetFramework);
    }
  }
}
