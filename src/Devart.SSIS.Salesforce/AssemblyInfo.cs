using System.Runtime.CompilerServices;

// The designer creates the component UIs (internal) by name, and the data flow components that map the fields'
// types are not among the parts: the tests play both parts.
[assembly: InternalsVisibleTo("Backend.Tests")]
