// Namespaces named by using directives of the wizard pages and editor dialogs (051). Their types
// are built in the EntityDeveloper namespace here, so these stay empty.
namespace EntityDeveloper.Common { }
namespace EntityDeveloper.Common.Diagram { }
namespace EntityDeveloper.Common.Wizards.ORM { }
namespace EntityDeveloper.Orm.Common { }
namespace EntityDeveloper.Orm.Common.Actions { }
namespace EntityDeveloper.Orm.Common.Actions.Synchronization { }
namespace EntityDeveloper.Orm.Common.Synchronizing { }
namespace EntityDeveloper.EditorDialogs.ORM { }
namespace SetupHelpers { }
namespace Devart.Shell.Interfaces { }
namespace Devart.Shell.UIHelpers { }
namespace Devart.XData { }
namespace Devart.XGrid { }
