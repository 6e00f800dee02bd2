// The Visual Studio hosted shell (src/Devart.Shell.Vs) is the other version of this assembly: it builds only
// the classes that differ and uses the shell's own internals from here.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Shell.Vs")]
