namespace EntityDeveloper
{
  // Marks the plug-in assembly whose public key OrmUsageInfo reads (typeof(TrialUtils).Assembly).
  internal sealed class TrialUtils
  {
  }
}
