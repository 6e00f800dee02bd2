using Devart.Shell;
using Devart.Shell.ErrorReport;
using Devart.Shell.Studio;
using EntityDeveloper.Options;
using Microsoft.Win32;

namespace EntityDeveloper
{
    /// The program's standalone shell; its splash shows the placeholder art Images/Splash.png.
    /// It serves the program's option groups, registered under its own module as an installer would.
    public class EdAppShell : StudioShell
    {
        private readonly EdErrorHandler errorHandler;

        public EdAppShell(StudioInitParameters parameters)
            : base(parameters)
        {
            UnhandledExceptionHelper.Instance.AddErrorHandler(errorHandler = new EdErrorHandler(this));
            parameters.SplashSettings.ImageResourceAssembly = typeof(EdAppShell).Assembly;
            parameters.SplashSettings.ImageResourceName = "Images.Splash.png";
            // Check boxes bound to bool properties (CheckState) in the editor dialogs.
            System.ComponentModel.TypeDescriptor.AddAttributes(typeof(bool), new System.ComponentModel.TypeConverterAttribute(typeof(BooleanCheckStateConverter)));
            // The designer's module registers itself (and its editors, tool windows and options) as an installer would.
            EntityDeveloper.NetShell.EntityDeveloperModule.Register(RegistryRoot);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryRoot + @"Options\Groups\" + EntityDeveloperOptionGroups.ServersOptions))
                if (key.GetValue(null) == null)
                    key.SetValue(null, typeof(ShellBase).GUID.ToString("B"));
        }

        public override void Dispose()
        {
            UnhandledExceptionHelper.Instance.RemoveErrorHandler(errorHandler);
            base.Dispose();
        }

        public override IOptionGroup CreateOptionGroup(string id)
        {
            return id == EntityDeveloperOptionGroups.ServersOptions ? new ServersOptionGroup() : base.CreateOptionGroup(id);
        }

        public static void GetService<T>(out T service) where T : class
        {
            service = ServiceManager.GetService<T>();
        }
    }
}
