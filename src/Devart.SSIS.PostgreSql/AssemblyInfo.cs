using System.Runtime.CompilerServices;

// The data flow components that use the connection manager's Instance are not among the parts: the example host
// plays their part (and the tests run it).
[assembly: InternalsVisibleTo("SsisHost")]
[assembly: InternalsVisibleTo("Backend.Tests")]
