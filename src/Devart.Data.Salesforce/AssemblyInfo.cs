// Own code: the tests reach the provider's internal classes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Backend.Tests")]
