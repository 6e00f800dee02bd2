// Namespaces named by using directives of the options pages (051 Options). The pages use no type
// from them (what they use is built in the EntityDeveloper namespace), so these stay empty.
namespace EntityDeveloper.Orm { }
namespace Devart.Shell.Localization { }
namespace Devart.Shell.Service { }
