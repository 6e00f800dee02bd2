using System.Runtime.InteropServices;

namespace EntityDeveloper.NetShell
{
    // The LINQ models (.lqml, .dbml) of LinqConnect and LINQ to SQL, which share both extensions: a
    // file opens through EdModelManager.LoadFromFile (the ORM serving the file's provider), and a new
    // model is made for the ORM that New Model passes as the view.
    [Guid("5D3B7E21-8A4C-4F96-B0E5-2C71A9D4F618")]
    internal sealed class LinqDocumentFactory : EdDocumentFactory
    {
        public static readonly EdDocumentFactory Instance = new LinqDocumentFactory();

        private LinqDocumentFactory()
        {
        }

        protected override ModelDescriptor GetModelDescriptor(string view)
        {
            ModelDescriptor msLinq = EdConfiguration.GetMsLinqDescriptor();
            return msLinq != null && view == msLinq.OrmDescription ? msLinq : EdConfiguration.GetLinqConnectDescriptor();
        }
    }
}
