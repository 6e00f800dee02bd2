// Stand-in for DevExpress (not available here): the shell's controls override members that the grid declares protected internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Devart.Shell")]
