using System.Runtime.CompilerServices;

// The tests call the key and SSH packet code (internal, as 052 declares it) directly: its caller, the SSH tunnel, is not built.
[assembly: InternalsVisibleTo("Backend.Tests")]
