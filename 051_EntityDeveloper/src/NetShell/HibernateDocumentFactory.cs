/*
 * Provides the single factory instance whose model descriptor comes from
 * EdConfiguration.GetHibernateDescriptor; the private constructor keeps Instance the only one.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Shell;
using System.ComponentModel.Design;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using System.Windows.Forms;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    [Guid("A95FDF3C-F236-4122-B71C-2FA9BC30527D")]
    internal class HibernateDocumentFactory : EdDocumentFactory
    {
        public static readonly EdDocumentFactory Instance = new HibernateDocumentFactory();

        private HibernateDocumentFactory()
        {
        }

        /// <summary>
        /// The view argument is ignored; every view gets the same descriptor.
        /// </summary>
        protected override ModelDescriptor GetModelDescriptor(string view)
        {
            return EdConfiguration.GetHibernateDescriptor();
        }
    }
}
