// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils
{
    // An appearance that carries a name.
    public class AppearanceObjectEx : AppearanceObject
    {
        string name = "";

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }
    }
}
