using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace Devart.Data.Salesforce.Addin
{
    partial class AboutForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label lbCopyright;
        private System.Windows.Forms.Label lbWebCaption;
        private System.Windows.Forms.Label lbMailCaption;
        private System.Windows.Forms.Label lbVersionCaption;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.LinkLabel lbWeb;
        private System.Windows.Forms.LinkLabel lbMail;
        private System.Windows.Forms.Label lbDbMonitor;
        private System.Windows.Forms.Label lbDbMonitorVer;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components !=null )
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Devart.Data.Salesforce.Addin.AboutForm));
            this.btClose = new System.Windows.Forms.Button();
            this.lbWeb = new System.Windows.Forms.LinkLabel();
            this.lbCopyright = new System.Windows.Forms.Label();
            this.lbWebCaption = new System.Windows.Forms.Label();
            this.lbMailCaption = new System.Windows.Forms.Label();
            this.lbMail = new System.Windows.Forms.LinkLabel();
            this.lbVersionCaption = new System.Windows.Forms.Label();
            this.lbVersion = new System.Windows.Forms.Label();
            this.lbDbMonitor = new System.Windows.Forms.Label();
            this.lbDbMonitorVer = new System.Windows.Forms.Label();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.lbEdition = new System.Windows.Forms.Label();
            this.lbTitle = new System.Windows.Forms.Label();
            this.pbBevel = new System.Windows.Forms.PictureBox();
            this.pbHeaderBevel = new System.Windows.Forms.PictureBox();
            this.lbVersionNote = new System.Windows.Forms.Label();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.Anchor=AnchorStyles.Bottom | AnchorStyles.Right;
            this.btClose.DialogResult=DialogResult.OK;
            this.btClose.Location=new Point(272, 232);
            this.btClose.Name="btClose";
            this.btClose.Size=new Size(75, 25);
            this.btClose.TabIndex=0;
            this.btClose.Text="Close";
            // 
            // lbWeb
            // 
            this.lbWeb.AutoSize=true;
            this.lbWeb.Location=new Point(104, 123);
            this.lbWeb.Name="lbWeb";
            this.lbWeb.Size=new Size(128, 14);
            this.lbWeb.TabIndex=1;
            this.lbWeb.TabStop=true;
            this.lbWeb.Text="www.vendor-site.example/dotconnect/salesforce";
            this.lbWeb.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.lbWeb_LinkClicked);
            // 
            // lbCopyright
            // 
            this.lbCopyright.AutoSize=true;
            this.lbCopyright.Location=new Point(24, 99);
            this.lbCopyright.Name="label2";
            this.lbCopyright.Size=new Size(272, 14);
            this.lbCopyright.TabIndex=3;
            this.lbCopyright.Text="Copyright © 2011-2024 Devart. All rights reserved.";
            // 
            // lbWebCaption
            // 
            this.lbWebCaption.AutoSize=true;
            this.lbWebCaption.Location=new Point(24, 123);
            this.lbWebCaption.Name="label3";
            this.lbWebCaption.Size=new Size(31, 14);
            this.lbWebCaption.TabIndex=4;
            this.lbWebCaption.Text="Web:";
            // 
            // lbMailCaption
            // 
            this.lbMailCaption.AutoSize=true;
            this.lbMailCaption.Location=new Point(24, 147);
            this.lbMailCaption.Name="label4";
            this.lbMailCaption.Size=new Size(39, 14);
            this.lbMailCaption.TabIndex=5;
            this.lbMailCaption.Text="E-mail:";
            // 
            // lbMail
            // 
            this.lbMail.AutoSize=true;
            this.lbMail.Location=new Point(104, 147);
            this.lbMail.Name="lbMail";
            this.lbMail.Size=new Size(105, 14);
            this.lbMail.TabIndex=6;
            this.lbMail.TabStop=true;
            this.lbMail.Text="support@vendor-site.example";
            this.lbMail.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.lbMail_LinkClicked);
            // 
            // lbVersionCaption
            // 
            this.lbVersionCaption.AutoSize=true;
            this.lbVersionCaption.Location=new Point(24, 75);
            this.lbVersionCaption.Name="label5";
            this.lbVersionCaption.Size=new Size(41, 14);
            this.lbVersionCaption.TabIndex=7;
            this.lbVersionCaption.Text="Version";
            // 
            // lbVersion
            // 
            this.lbVersion.AutoSize=true;
            this.lbVersion.ForeColor=Color.Navy;
            this.lbVersion.Location=new Point(104, 75);
            this.lbVersion.Name="lbVersion";
            this.lbVersion.Size=new Size(26, 14);
            this.lbVersion.TabIndex=8;
            this.lbVersion.Text="2.40";
            // 
            // lbDbMonitor
            // 
            this.lbDbMonitor.AutoSize=true;
            this.lbDbMonitor.Location=new Point(24, 171);
            this.lbDbMonitor.Name="lbDbMonitor";
            this.lbDbMonitor.Size=new Size(60, 14);
            this.lbDbMonitor.TabIndex=9;
            this.lbDbMonitor.Text="dbMonitor:";
            // 
            // lbDbMonitorVer
            // 
            this.lbDbMonitorVer.AutoSize=true;
            this.lbDbMonitorVer.ForeColor=Color.Navy;
            this.lbDbMonitorVer.Location=new Point(104, 171);
            this.lbDbMonitorVer.Name="lbDbMonitorVer";
            this.lbDbMonitorVer.Size=new Size(67, 14);
            this.lbDbMonitorVer.TabIndex=10;
            this.lbDbMonitorVer.Text="not available";
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor=Color.White;
            this.panelHeader.Controls.AddRange(new Control[]{this.lbEdition, this.lbTitle});
            this.panelHeader.Dock=DockStyle.Top;
            this.panelHeader.Name="panel1";
            this.panelHeader.Size=new Size(354, 63);
            this.panelHeader.TabIndex=11;
            // 
            // lbEdition
            // 
            this.lbEdition.AutoSize=true;
            this.lbEdition.Font=new Font("Tahoma", 10.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.lbEdition.ForeColor=Color.Navy;
            this.lbEdition.Location=new Point(37, 38);
            this.lbEdition.Name="lbEdition";
            this.lbEdition.Size=new Size(126, 17);
            this.lbEdition.TabIndex=4;
            this.lbEdition.Text="Professional Edition";
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize=true;
            this.lbTitle.Font=new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 204);
            this.lbTitle.ForeColor=Color.Navy;
            this.lbTitle.Location=new Point(19, 12);
            this.lbTitle.Name="label1";
            this.lbTitle.Size=new Size(314, 20);
            this.lbTitle.TabIndex=3;
            this.lbTitle.Text="dotConnect for Salesforce";
            // 
            // pbBevel
            // 
            this.pbBevel.Image=((Image)(resources.GetObject("pbBevel.Image")));
            this.pbBevel.Location=new Point(0, 220);
            this.pbBevel.Name="pbBevel";
            this.pbBevel.Size=new Size(360, 8);
            this.pbBevel.TabIndex=12;
            this.pbBevel.TabStop=false;
            // 
            // pbHeaderBevel
            // 
            this.pbHeaderBevel.Location=new Point(0, 63);
            this.pbHeaderBevel.Name="pictureBox1";
            this.pbHeaderBevel.Size=new Size(360, 8);
            this.pbHeaderBevel.TabIndex=13;
            this.pbHeaderBevel.TabStop=false;
            // 
            // lbVersionNote
            // 
            this.lbVersionNote.AutoSize=true;
            this.lbVersionNote.Location=new Point(144, 75);
            this.lbVersionNote.Name="label6";
            this.lbVersionNote.Size=new Size(0, 14);
            this.lbVersionNote.TabIndex=14;
            // 
            // AboutForm
            // 
            this.AcceptButton=this.btClose;
            this.AutoScaleBaseSize=new Size(5, 14);
            this.ClientSize=new Size(354, 263);
            this.Controls.AddRange(new Control[]{this.lbVersionNote, this.lbDbMonitorVer, this.lbDbMonitor, this.lbVersion, this.lbVersionCaption, this.lbMail, this.lbMailCaption, this.lbWebCaption, this.lbCopyright, this.lbWeb, this.btClose, this.panelHeader, this.pbHeaderBevel, this.pbBevel});
            this.Font=new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.FormBorderStyle=FormBorderStyle.FixedDialog;
            this.MaximizeBox=false;
            this.MinimizeBox=false;
            this.Name="AboutForm";
            this.ShowInTaskbar=false;
            this.StartPosition=FormStartPosition.CenterScreen;
            this.Text="About dotConnect for Salesforce";
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void lbWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(e.Link.LinkData.ToString());
        }

        private void lbMail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(e.Link.LinkData.ToString());
        }

        private const string NotAvailable = "not available";
        private const string NotSupported = "not supported";

        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.PictureBox pbBevel;
        private System.Windows.Forms.Label lbEdition;
        private System.Windows.Forms.PictureBox pbHeaderBevel;
        private System.Windows.Forms.Label lbVersionNote;
    }
}
