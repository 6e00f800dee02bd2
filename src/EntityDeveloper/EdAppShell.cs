using Devart.Shell;
using Devart.Shell.Studio;

namespace EntityDeveloper
{
    /// The program's standalone shell.
    public class EdAppShell : StudioShell
    {
        public EdAppShell(StudioInitParameters parameters)
            : base(parameters)
        {
        }

        public static void GetService<T>(out T service) where T : class
        {
            service = ServiceManager.GetService<T>();
        }
    }
}
