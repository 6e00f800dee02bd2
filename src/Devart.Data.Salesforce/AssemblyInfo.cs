// Own code: the design-time assembly and the tests reach the provider's internal classes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Design")]
[assembly: InternalsVisibleTo("Backend.Tests")]
