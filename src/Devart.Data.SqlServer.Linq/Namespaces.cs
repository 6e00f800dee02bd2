// Namespaces that part 021's files name in using directives but that hold no type the files use;
// declared here so that the directives resolve. They stay empty.
namespace Devart.Data.Linq.Provider { }
namespace Devart.Data.Linq.Types { }
namespace Devart.Data.Linq.Expressions { }
namespace Devart.Data.Utils { }
