/*
 * Declares two internal delegate types: a handler that takes a sender and a BTChangeEventArgs, and
 * a parameterless handler that returns nothing.
 */
using System.Data.Common;
using System.Windows.Forms;
using System.Xml.Serialization;
using Devart.Common;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Serialization;
using System.ComponentModel.Design;
using Devart.Shell;
using EntityDeveloper.NetShell;
using EntityDeveloper.Mapping;

namespace EntityDeveloper
{
    internal delegate void BTChangeEventHandler(object sender, BTChangeEventArgs args);

    internal delegate void ContextModelModifiedEventHandler();
}
