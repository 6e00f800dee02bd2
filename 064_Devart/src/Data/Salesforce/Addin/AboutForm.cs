/*
 * After designer setup, fills in the About dialog: the dbMonitor row with its detected version,
 * the edition and version text, and the link targets for the web and mail labels.
 */
using System;
using System.Windows.Forms;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Addin
{
    // class AboutForm
    partial class AboutForm : Form
    {
        // Methods
        public AboutForm()
        {
            this.InitializeComponent();
            lbDbMonitor.Visible = true;
            lbDbMonitorVer.Visible = true;
          if (DbMonitorDesigner.IsDbMonitorInstalled())
          {
            // If dbMonitor is installed but reports no version, the label shows NotSupported
            // rather than staying empty.
            lbDbMonitorVer.Text = !String.IsNullOrEmpty(DbMonitorDesigner.DbMonitorVersion) ? DbMonitorDesigner.DbMonitorVersion : NotSupported;
          }
          else
          {
            lbDbMonitorVer.Text = NotAvailable;
          }

          lbEdition.Text = "Trial Edition";
            lbVersion.Text = "5.1.10.0";
            // Each link spans the whole label text and keeps its target in LinkData, which the
            // click handlers pass to Process.Start.
            lbWeb.Links.Add(0, lbWeb.Text.Length, "http://www.vendor-site.example/dotconnect/salesforce");
            lbMail.Links.Add(0, lbMail.Text.Length, "mailto:support@vendor-site.example");
        }
    }
}
