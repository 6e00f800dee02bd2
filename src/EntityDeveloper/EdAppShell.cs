using Devart.Shell;
using Devart.Shell.Studio;

namespace EntityDeveloper
{
    /// The program's standalone shell; its splash shows the placeholder art Images/Splash.png.
    public class EdAppShell : StudioShell
    {
        public EdAppShell(StudioInitParameters parameters)
            : base(parameters)
        {
            parameters.SplashSettings.ImageResourceAssembly = typeof(EdAppShell).Assembly;
            parameters.SplashSettings.ImageResourceName = "Images.Splash.png";
        }

        public static void GetService<T>(out T service) where T : class
        {
            service = ServiceManager.GetService<T>();
        }
    }
}
