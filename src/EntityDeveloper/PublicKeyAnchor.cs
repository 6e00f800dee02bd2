namespace EntityDeveloper
{
  // Marks the assembly whose public key OrmLicenseBase reads (typeof(PublicKeyAnchor).Assembly): the program's, where the ORM
  // plug-ins' usage base is built; the LINQ to SQL plug-in compiles its own for its LicenseBase.
  internal sealed class PublicKeyAnchor
  {
  }
}
