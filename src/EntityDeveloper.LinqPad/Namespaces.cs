// Namespaces that part 044's files name in using directives but that hold no type the files use;
// declared here so that the directives resolve. They stay empty.
namespace Devart.LinqConnect.Design { }
namespace Devart.Data.Linq.Designer { }
namespace Devart.Data.Linq.Entity { }
