namespace EntityDeveloper
{
  // Marks the plug-in assembly whose public key the usage base LicenseStatusBase reads
  // (typeof(DynamicInvoker).Assembly).
  internal sealed class DynamicInvoker
  {
  }
}
