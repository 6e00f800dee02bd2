/*
 * Stores the component metadata and service provider given to Initialize, then Edit opens a modal
 * editor built from them plus the package variables and connections. Edit reports whether the user
 * accepted the dialog. Help, New and Delete do nothing.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Devart.SSIS.Salesforce;
using Devart.SSIS.Salesforce.Properties;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Devart.SSIS.Salesforce.Design
{
    class SalesforceSourceComponentUI: IDtsComponentUI
    {
        /// <summary>
        /// Stays null until Initialize runs; Edit hands it to the editor unchecked, so Initialize
        /// must come first.
        /// </summary>
        IDTSComponentMetaData100 componentMetadata = null;
        System.IServiceProvider sp;

        public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, System.IServiceProvider serviceProvider)
        {
            sp = serviceProvider;
            componentMetadata = dtsComponentMetadata;
        }

        public void Help(IWin32Window parentWindow)
        {
        }

        public void New(IWin32Window parentWindow)
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Variables vars, Microsoft.SqlServer.Dts.Runtime.Connections cons)
        {
            SalesforceSourceEditor frm = new SalesforceSourceEditor(sp, componentMetadata, vars, cons, true);

            // Only an OK result counts as an edit; any other dialog result returns false.
            if (frm.ShowDialog(parentWindow) == DialogResult.OK)
            {
                return true;
            }
            else
                return false;
        }
    }
}
