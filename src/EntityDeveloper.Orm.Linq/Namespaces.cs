// Namespaces that part 036's files name in using directives but that hold no type the files use;
// declared here so that the directives resolve. They stay empty.
namespace EntityDeveloper.Common.Data { }
namespace EntityDeveloper.Common.Dynamic { }
namespace EntityDeveloper.Linq.Design { }
namespace EntityDeveloper.Embedded { }
namespace Devart.XCommon { }
