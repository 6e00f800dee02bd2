/*
 * Provides the single factory instance whose model descriptor comes from
 * EdConfiguration.GetEntityFrameworkDescriptor; the private constructor keeps Instance the only
 * one.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Shell;
using System.ComponentModel.Design;
using Devart.Shell.Controls;
using System.Drawing.Design;
using Devart.Shell.Utils;
using System.Windows.Forms;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    [Guid("9B01472F-59F1-4b05-B326-C6C6ACEDB80D")]
    internal class EntityDocumentFactory : EdDocumentFactory
    {
        public static readonly EdDocumentFactory Instance = new EntityDocumentFactory();

        private EntityDocumentFactory()
        {
        }

        /// <summary>
        /// The view argument is ignored; every view gets the same descriptor.
        /// </summary>
        protected override ModelDescriptor GetModelDescriptor(string view)
        {
            return EdConfiguration.GetEntityFrameworkDescriptor();
        }
    }
}
