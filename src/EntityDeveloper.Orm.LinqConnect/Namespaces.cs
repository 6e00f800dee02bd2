// Namespaces that part 037's files name in using directives but that hold no type the files use;
// declared here so that the directives resolve. They stay empty.
namespace EntityDeveloper.CodeGeneration { }
namespace EntityDeveloper.CodeGeneration.Linq { }
namespace EntityDeveloper.Orm.Linq.Common { }
