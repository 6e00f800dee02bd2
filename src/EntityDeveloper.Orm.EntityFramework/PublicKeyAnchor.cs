namespace EntityDeveloper
{
  // Marks the plug-in assembly whose public key OrmLicenseBase reads (typeof(PublicKeyAnchor).Assembly).
  internal sealed class PublicKeyAnchor
  {
  }
}
