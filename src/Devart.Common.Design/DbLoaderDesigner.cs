using System.ComponentModel;
using System.ComponentModel.Design;

namespace Devart.Common.Design
{
    // The designer of a provider's loader; the provider's designer watches the loader's properties through the host's
    // change service.
    public abstract class DbLoaderDesigner : ComponentDesigner
    {
        protected IComponentChangeService ccs;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
        }
    }
}
