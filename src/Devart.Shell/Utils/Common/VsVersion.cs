namespace Devart.Common.Design
{
  // The Visual Studio version installed, as far as the program needs it (its help system).
  public enum VsVersion
  {
    Unknown,
    Vs2008,
    Vs2010,
    Vs2012,
    Vs2013,
    Vs2015,
    // Visual Studio 2017, 2019 and 2022 (their major versions).
    v15,
    v16,
    v17
  }
}
