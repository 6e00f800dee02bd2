using System.Reflection;

[assembly: AssemblyVersion("6.3.10.0")]
