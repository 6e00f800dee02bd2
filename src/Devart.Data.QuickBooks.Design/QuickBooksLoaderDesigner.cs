using System.ComponentModel;
using System.Reflection;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
    // Designer of QuickBooksLoader: a new connection assigned to the loader refreshes the loader's properties.
    public class QuickBooksLoaderDesigner : DbLoaderDesigner
    {
        private ComponentEventMonitor connectionMonitor;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The monitor watches only the Connection property declared on QuickBooksLoader
            // itself, not one inherited from a base class.
            connectionMonitor = ComponentEventMonitor.RegisterEvent(ccs, typeof(QuickBooksLoader), false, new PropertyInfo[] {
                typeof(QuickBooksLoader).GetProperty("Connection", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance) });
            Utils.DesignMode = true;
        }
    }
}
