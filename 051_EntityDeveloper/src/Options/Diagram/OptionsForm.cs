/*
 * Edits a diagram's view, page, print and entity-diagram options in a modal dialog that is created
 * once and reused on every call. EditOptions clones the diagram's option objects into local
 * fields, binds the clones to the tab controls, shows the dialog, and on OK copies the clones
 * back. Change events on the clones set a dirty flag that decides whether view, page and print
 * options are written back. The Default buttons replace parts of the clones with copies from a
 * default group supplied by the caller. CleanUp detaches handlers and drops references after each
 * showing.
 */
namespace EntityDeveloper.Options.Diagram
{
    #region Sys
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion
    #region Diag
    using Devart.Diagram;
    using Devart.Shell.Controls;
    using static Devart.Shell.ServiceManager;
    using Devart.Shell.Utils;
    #endregion

    internal class OptionsForm : SizeableDialog
    {
        /// <summary>
        /// Single shared instance, so selected tab and window state carry over from one EditOptions
        /// call to the next.
        /// </summary>
        private static OptionsForm optionsForm;

        private EdDiagramOptions localEdDiagramOptions;
        private PrintOptions localPrintOptions;
        private PageOptions localPageOptions;
        private ViewOptions localViewOptions;
        /// <summary>
        /// Source of the values the Default buttons restore; set on each EditOptions call and
        /// cleared in CleanUp.
        /// </summary>
        private EdDiagramOptionsGroup defaultOptionsGroup;
        /// <summary>
        /// Guards SubscribeToOptions and UnsubscribeFromOptions so handlers are attached at most
        /// once and detached only when attached.
        /// </summary>
        private bool optionsSubscribed;
        /// <summary>
        /// Dirty flag read by SaveToDiagram; reset on each load and set by the first change
        /// notification or Default reset.
        /// </summary>
        private bool optionsChanged;

        private System.ComponentModel.IContainer components;
        private Devart.Shell.Controls.FixedPanel pnlBottom;
        private Devart.Shell.Controls.FixedPanel pnlHost;
        private FixedButton btOk;
        private FixedButton btCancel;
        private FixedButton btHelp;
        private NotationOptionsControl notationOptionsControl;
        private PrintOptionsControl printOptionsControl;
        private PageOptionsControl pageOptionsControl;
        private DiagramOptionsControl diagramOptionsControl;
        private FixedButton btDefaultDiagramOptions;
        private DevExpress.XtraTab.XtraTabControl tabControl;
        private ScalableControl scNotation;
        private ScalableControl scPage;
        private ScalableControl scPrint;
        private ScalableControl scGeneral;
        private DevExpress.XtraTab.XtraTabPage tpNotation;
        private DevExpress.XtraTab.XtraTabPage tpPage;
        private DevExpress.XtraTab.XtraTabPage tpPrint;
        private DevExpress.XtraTab.XtraTabPage tpGeneral;
        private FixedButton btDefaultPageOptions;
        private FixedButton btDefaultPrintOptions;
        private FixedButton btDefaultGeneral;

        public static void EditOptions(Diagram diagram,
          EdDiagramOptionsGroup defaultOptionsGroup)
        {
            EditOptions(diagram, defaultOptionsGroup, null);
        }

        public static void EditOptions(Diagram diagram,
          EdDiagramOptionsGroup defaultOptionsGroup, DiagramOptionsGroup? optionsGroup)
        {
            if (diagram == null)
                throw new ArgumentNullException("diagram");
            if (defaultOptionsGroup == null)
                throw new ArgumentNullException("defaultOptionsGroup");

            // The General tab is selected only when the form is first created; later calls keep
            // whatever tab was last shown unless optionsGroup says otherwise.
            if (optionsForm == null)
            {
                optionsForm = new OptionsForm();
                optionsForm.tabControl.SelectedTabPage = optionsForm.tpGeneral;
            }
            // Assigned on every call because the form is reused and CleanUp clears it.
            optionsForm.DefaultOptionsGroup = defaultOptionsGroup;    
            
            // A null optionsGroup matches no case, so the current tab stays selected.
            switch (optionsGroup)
            {
                case DiagramOptionsGroup.Notation:
                    optionsForm.tabControl.SelectedTabPage = optionsForm.tpNotation;
                    break;
                case DiagramOptionsGroup.General:
                    optionsForm.tabControl.SelectedTabPage = optionsForm.tpGeneral;
                    break;
                case DiagramOptionsGroup.Page:
                    optionsForm.tabControl.SelectedTabPage = optionsForm.tpPage;
                    break;
                case DiagramOptionsGroup.Print:
                    optionsForm.tabControl.SelectedTabPage = optionsForm.tpPrint;
                    break;
            }

            // The finally block runs CleanUp even when loading or showing throws, so handlers and
            // option references do not outlive the call.
            try
            {
                optionsForm.LoadFromDiagram(diagram);
                if (optionsForm.ShowDialog() == DialogResult.OK)
                    optionsForm.SaveToDiagram(diagram);
            }
            finally
            {
                optionsForm.CleanUp();
            }
        }


        public OptionsForm()
        {
            InitializeComponent();
            InitializeStrings();

            HelpButton = true;

            // Scale changes with the mouse wheel are turned off for the General tab's control.
            diagramOptionsControl.AllowChangeWheelScale = false;

            // Attached once for the life of the form, unlike the option handlers, which are
            // attached and detached on each showing.
            printOptionsControl.PrinterChanged +=
              new EventHandler(PrinterChanged);
            printOptionsControl.PrinterPropertiesChanged +=
              new EventHandler(PrinterPropertiesChanged);
        }

        #region Properties
        private EdDiagramOptionsGroup DefaultOptionsGroup
        {
            get { return defaultOptionsGroup; }
            set { defaultOptionsGroup = value; }
        }
        #endregion

        #region Saving Options

        /// <summary>
        /// Works on clones, so Cancel leaves the diagram's own option objects untouched.
        /// </summary>
        private void LoadFromDiagram(Diagram diagram)
        {
            localEdDiagramOptions = (EdDiagramOptions)diagram.GetService<EdDiagramOptions>().Clone();
            localViewOptions = (ViewOptions)diagram.Options.ViewOptions.Clone();
            localPageOptions = (PageOptions)diagram.Options.PageOptions.Clone();
            localPrintOptions = (PrintOptions)diagram.Options.PrintOptions.Clone();

            this.diagramOptionsControl.SetOptions(localViewOptions, localEdDiagramOptions);
            this.notationOptionsControl.SetOptions(localEdDiagramOptions, localViewOptions);
            this.pageOptionsControl.SetOptions(localPageOptions, localPrintOptions.PrinterSettings);
            this.printOptionsControl.Options = localPrintOptions;

            // Reset before subscribing; subscription comes after the controls are bound, so only
            // later edits can set the flag.
            optionsChanged = false;

            SubscribeToOptions();
        }

        /// <summary>
        /// EdDiagramOptions are always copied into the diagram's existing service object with
        /// AssignFrom, whether or not anything changed. View, page and print options are replaced
        /// by reference with the clones only when the flag is set. For example, editing just a
        /// notation setting raises PropertyChanged, sets the flag, and so all three clones are also
        /// assigned.
        /// </summary>
        private void SaveToDiagram(Diagram diagram)
        {
            diagram.GetService<EdDiagramOptions>().AssignFrom(localEdDiagramOptions);
            if (optionsChanged)
            {
                diagram.Options.PageOptions = localPageOptions;
                diagram.Options.PrintOptions = localPrintOptions;
                diagram.Options.ViewOptions = localViewOptions;
            }
        }

        /// <summary>
        /// Unsubscribing must come before the local options are nulled, since
        /// UnsubscribeFromOptions dereferences them.
        /// </summary>
        private void CleanUp()
        {
            UnsubscribeFromOptions();

            this.DefaultOptionsGroup = null;

            localViewOptions = null;
            localPageOptions = null;
            localPrintOptions = null;

            this.pageOptionsControl.SetOptions((PageOptions)null, (System.Drawing.Printing.PrinterSettings)null);
            this.diagramOptionsControl.SetOptions(null, null);
            this.printOptionsControl.Options = null;
        }
        #endregion
        #region Options Change Notification
        /// <summary>
        /// The flag only needs one notification, so after the first change all handlers are
        /// detached and later edits raise nothing here.
        /// </summary>
        private void OnChange()
        {
            this.optionsChanged = true;
            UnsubscribeFromOptions();
        }

        private void OptionsChanged(object sender, OptionsChangeEventArgs eventArgs)
        {
            OnChange();
        }

        private void DbDiagramOptionsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnChange();
        }

        /// <summary>
        /// Handlers go on the current local instances; if a field is later replaced, the new
        /// instance is not subscribed.
        /// </summary>
        private void SubscribeToOptions()
        {
            if (!this.optionsSubscribed)
            {
                localViewOptions.Changed += new OptionsChangeEventHandler(OptionsChanged);
                localPageOptions.Changed += new OptionsChangeEventHandler(OptionsChanged);
                localPrintOptions.Changed += new OptionsChangeEventHandler(OptionsChanged);

                this.localEdDiagramOptions.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DbDiagramOptionsChanged);
                
                this.optionsSubscribed = true;
            }
        }

        private void UnsubscribeFromOptions()
        {
            if (this.optionsSubscribed)
            {
                localViewOptions.Changed -= new OptionsChangeEventHandler(OptionsChanged);
                localPageOptions.Changed -= new OptionsChangeEventHandler(OptionsChanged);
                localPrintOptions.Changed -= new OptionsChangeEventHandler(OptionsChanged);
                this.localEdDiagramOptions.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DbDiagramOptionsChanged);

                this.optionsSubscribed = false;
            }
        }

        /// <summary>
        /// Both printer handlers refresh the page control from the current print options' printer
        /// settings; a printer switch passes true and a properties change passes false.
        /// </summary>
        private void PrinterChanged(object sender, EventArgs e)
        {
            this.pageOptionsControl.SetOptions(localPrintOptions.PrinterSettings, true);
        }

        private void PrinterPropertiesChanged(object sender, EventArgs e)
        {
            this.pageOptionsControl.SetOptions(localPrintOptions.PrinterSettings, false);
        }
        #endregion


        /// <summary>
        /// Wired to the Default button on the Notation tab. OnChange runs before the reset so that
        /// unsubscribing detaches from the instances the handlers were attached to. Notation values
        /// are assigned into the existing localEdDiagramOptions in place, then the notation control
        /// is rebound.
        /// </summary>
        private void btDefaultNotationOptions_Click(object sender, EventArgs e)
        {
            if (Messages.AskQuestion(Windows.DialogOwner, OptionsPageBase.AskQuestion, "Entity Developer"))
            {
                OnChange();

                localEdDiagramOptions.AssignNotationOptions(defaultOptionsGroup.DocumentOptions);
                this.notationOptionsControl.SetOptions(localEdDiagramOptions, localViewOptions);
            }
        }

        /// <summary>
        /// Replaces localPageOptions with a fresh clone of the defaults; OnChange runs first, while
        /// the field still holds the subscribed instance, so its handler is removed before the
        /// reference is lost.
        /// </summary>
        private void btDefaultPageOptions_Click(object sender, EventArgs e)
        {
            if (Messages.AskQuestion(Windows.DialogOwner, OptionsPageBase.AskQuestion, "Entity Developer"))
            {
                OnChange();

                // Cloned so that edits on the dialog never change the default group's own object.
                localPageOptions = (PageOptions)defaultOptionsGroup.PageOptions.Clone();
                this.pageOptionsControl.SetOptions(localPageOptions, localPrintOptions.PrinterSettings);
            }
        }

        /// <summary>
        /// Replaces the whole print options object with a clone of the defaults, after OnChange has
        /// detached handlers from the old one.
        /// </summary>
        private void btDefaultPrintOptions_Click(object sender, EventArgs e)
        {
            if (Messages.AskQuestion(Windows.DialogOwner, OptionsPageBase.AskQuestion, "Entity Developer"))
            {
                OnChange();

                localPrintOptions = (PrintOptions)defaultOptionsGroup.PrintOptions.Clone();
                this.printOptionsControl.Options = localPrintOptions;
            }
        }

        /// <summary>
        /// Wired to the Default button on the General tab. Diagram values are assigned in place
        /// into localEdDiagramOptions, while view options are replaced by a clone. Both the general
        /// and notation controls are rebound because each takes the view and entity-diagram
        /// options.
        /// </summary>
        private void btDefaultDiagramOptions_Click(object sender, EventArgs e)
        {
            if (Messages.AskQuestion(Windows.DialogOwner, OptionsPageBase.AskQuestion, "Entity Developer"))
            {
                OnChange();

                localEdDiagramOptions.AssignDiagramOptions(defaultOptionsGroup.DocumentOptions);

                localViewOptions = (ViewOptions)defaultOptionsGroup.ViewOptions.Clone();
                this.diagramOptionsControl.SetOptions(localViewOptions, localEdDiagramOptions);
                this.notationOptionsControl.SetOptions(localEdDiagramOptions, localViewOptions);
            }
        }

        #region Help

        /// <summary>
        /// Maps the selected tab index to a help keyword; any index outside 0 to 3 yields the
        /// topic-not-found keyword. The setter ignores assigned values.
        /// </summary>
        protected override string HelpKeyword
        {
            get
            {
                switch (optionsForm.tabControl.SelectedTabPageIndex)
                {
                    case 0: return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramNotation);
                    case 1: return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramGeneral);
                    case 2: return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramPage);
                    case 3: return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramPrint);
                    default: return Devart.Shell.CommonHelpKeywords.TopicNotFound;
                }
            }

            set
            {
            }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }
        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are disposed when called from Dispose; the base class
            // handles the rest in both paths.
            if( disposing )
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new Devart.Shell.Controls.FixedPanel();
            this.btOk = new Devart.Shell.Controls.FixedButton();
            this.btCancel = new Devart.Shell.Controls.FixedButton();
            this.btHelp = new Devart.Shell.Controls.FixedButton();
            this.btDefaultDiagramOptions = new Devart.Shell.Controls.FixedButton();
            this.pnlHost = new Devart.Shell.Controls.FixedPanel();
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tpNotation = new DevExpress.XtraTab.XtraTabPage();
            this.notationOptionsControl = new NotationOptionsControl();
            this.tpGeneral = new DevExpress.XtraTab.XtraTabPage();
            this.btDefaultGeneral = new Devart.Shell.Controls.FixedButton();
            this.diagramOptionsControl = new DiagramOptionsControl();
            this.tpPrint = new DevExpress.XtraTab.XtraTabPage();
            this.btDefaultPrintOptions = new Devart.Shell.Controls.FixedButton();
            this.printOptionsControl = new PrintOptionsControl();
            this.tpPage = new DevExpress.XtraTab.XtraTabPage();
            this.btDefaultPageOptions = new Devart.Shell.Controls.FixedButton();
            this.pageOptionsControl = new PageOptionsControl();
            this.pnlBottom.SuspendLayout();
            this.pnlHost.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpNotation.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpPrint.SuspendLayout();
            this.tpPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btOk);
            this.pnlBottom.Controls.Add(this.btCancel);
            this.pnlBottom.Controls.Add(this.btHelp);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 315);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(444, 40);
            this.pnlBottom.TabIndex = 40;
            // 
            // btOk
            // 
            this.btOk.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(192, 9);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 22);
            this.btOk.TabIndex = 0;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(273, 9);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 22);
            this.btCancel.TabIndex = 1;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btHelp.Location = new System.Drawing.Point(354, 9);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 22);
            this.btHelp.TabIndex = 2;
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            // 
            // btDefaultDiagramOptions
            // 
            this.btDefaultDiagramOptions.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btDefaultDiagramOptions.Location = new System.Drawing.Point(328, 253);
            this.btDefaultDiagramOptions.Name = "btDefaultDiagramOptions";
            this.btDefaultDiagramOptions.Size = new System.Drawing.Size(85, 23);
            this.btDefaultDiagramOptions.ToolTip = "The Default button restores the options to the ones specified on the" +
                " Diagram Notation section of the Options window.";
            this.btDefaultDiagramOptions.TabIndex = 2;
            this.btDefaultDiagramOptions.Click += new System.EventHandler(this.btDefaultNotationOptions_Click);
            // 
            // pnlHost
            // 
            this.pnlHost.AutoSize = true;
            this.pnlHost.Controls.Add(this.tabControl);
            this.pnlHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHost.Location = new System.Drawing.Point(0, 0);
            this.pnlHost.Name = "pnlHost";
            this.pnlHost.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.pnlHost.Size = new System.Drawing.Size(444, 315);
            this.pnlHost.TabIndex = 1;
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.Size = new System.Drawing.Size(428, 307);
            this.tabControl.TabIndex = 1;
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpGeneral,
            this.tpNotation,
            this.tpPage,
            this.tpPrint});
            // 
            // tpNotation
            // 
            this.tpNotation.Size = new System.Drawing.Size(421, 278);
            // 
            // scNotation
            // 
            this.scNotation = new Devart.Shell.Controls.ScalableControl();
            this.scNotation.ClientSize = tpNotation.ClientSize;
            this.scNotation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scNotation.Controls.Add(this.btDefaultDiagramOptions);
            this.scNotation.Controls.Add(this.notationOptionsControl);
            this.tpNotation.Controls.Add(scNotation);
            this.tpNotation.Name = "tpNotation";
            this.tpNotation.Padding = new System.Windows.Forms.Padding(3);
            this.tpNotation.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Size = new System.Drawing.Size(421, 278);
            // 
            // scGeneral
            //
            this.scGeneral = new Devart.Shell.Controls.ScalableControl();
            this.scGeneral.ClientSize = tpGeneral.ClientSize;
            this.scGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scGeneral.Controls.Add(this.btDefaultGeneral);
            this.scGeneral.Controls.Add(this.diagramOptionsControl);
            this.tpGeneral.Controls.Add(scGeneral);
            this.tpGeneral.Name = "tpDiagram";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.TabIndex = 3;
            // 
            // btDefaultGeneral
            // 
            this.btDefaultGeneral.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btDefaultGeneral.Location = new System.Drawing.Point(328, 253);
            this.btDefaultGeneral.Name = "btDefaultGeneral";
            this.btDefaultGeneral.Size = new System.Drawing.Size(85, 23);
            this.btDefaultGeneral.ToolTip = "The Default button restores the options to the ones specified on the" +
                " Diagram General section of the Options window.";
            this.btDefaultGeneral.TabIndex = 3;
            this.btDefaultGeneral.Click += new System.EventHandler(this.btDefaultDiagramOptions_Click);
            // 
            // tpPage
            // 
            this.tpPage.Size = new System.Drawing.Size(421, 278);
            // 
            // scPage
            //
            this.scPage = new Devart.Shell.Controls.ScalableControl();
            this.scPage.ClientSize = tpPage.ClientSize;
            this.scPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scPage.Controls.Add(this.btDefaultPageOptions);
            this.scPage.Controls.Add(this.pageOptionsControl);
            this.tpPage.Controls.Add(scPage);
            this.tpPage.Name = "tpPage";
            this.tpPage.Padding = new System.Windows.Forms.Padding(3);
            this.tpPage.TabIndex = 1;
            // 
            // btDefaultPageOptions
            // 
            this.btDefaultPageOptions.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btDefaultPageOptions.Location = new System.Drawing.Point(328, 253);
            this.btDefaultPageOptions.Name = "btDefaultPageOptions";
            this.btDefaultPageOptions.Size = new System.Drawing.Size(85, 23);
            this.btDefaultPageOptions.ToolTip = "The Default button restores the options to the ones specified on the" +
                " Diagram Page section of the Options window.";
            this.btDefaultPageOptions.TabIndex = 3;
            this.btDefaultPageOptions.Click += new System.EventHandler(this.btDefaultPageOptions_Click);
            // 
            // tpPrint
            // 
            this.tpPrint.Size = new System.Drawing.Size(421, 278);
            // 
            // scPrint
            //
            this.scPrint = new Devart.Shell.Controls.ScalableControl();
            this.scPrint.ClientSize = tpPrint.ClientSize;
            this.scPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scPrint.Controls.Add(this.btDefaultPrintOptions);
            this.scPrint.Controls.Add(this.printOptionsControl);
            this.tpPrint.Controls.Add(scPrint);
            this.tpPrint.Name = "tpPrint";
            this.tpPrint.Padding = new System.Windows.Forms.Padding(3);
            this.tpPrint.TabIndex = 2;
            // 
            // btDefaultPrintOptions
            // 
            this.btDefaultPrintOptions.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btDefaultPrintOptions.Location = new System.Drawing.Point(328, 253);
            this.btDefaultPrintOptions.Name = "btDefaultPrintOptions";
            this.btDefaultPrintOptions.Size = new System.Drawing.Size(85, 23);
            this.btDefaultPrintOptions.ToolTip = "The Default button restores the options to the ones specified on the" +
                " Diagram Print section of the Options window.";
            this.btDefaultPrintOptions.TabIndex = 3;
            this.btDefaultPrintOptions.Click += new System.EventHandler(this.btDefaultPrintOptions_Click);
            // 
            // notationOptionsControl
            // 
            this.notationOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.notationOptionsControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.notationOptionsControl.Size = new System.Drawing.Size(420, 320);
            this.notationOptionsControl.Name = "diagramOptionsControl";
            this.notationOptionsControl.ScaleControls = true;
            this.notationOptionsControl.TabIndex = 0;
            // 
            // diagramOptionsControl
            // 
            this.diagramOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.diagramOptionsControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.diagramOptionsControl.Name = "generalOptionControl";
            this.diagramOptionsControl.Size = new System.Drawing.Size(420, 276);
            this.diagramOptionsControl.ScaleControls = true;
            this.diagramOptionsControl.TabIndex = 0;
            // 
            // pageOptionsControl
            // 
            this.pageOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.pageOptionsControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.pageOptionsControl.Name = "pageOptionsControl";
            this.pageOptionsControl.Size = new System.Drawing.Size(420, 320);
            this.pageOptionsControl.ScaleControls = true;
            this.pageOptionsControl.TabIndex = 0;
            // 
            // printOptionsControl
            // 
            this.printOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.printOptionsControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.printOptionsControl.Name = "printOptionsControl";
            this.printOptionsControl.Size = new System.Drawing.Size(420, 320);
            this.printOptionsControl.ScaleControls = true;
            this.printOptionsControl.TabIndex = 0;
            // 
            // texts
            // 
            this.tpNotation.Tooltip = "Notation";
            this.tpGeneral.Tooltip = "General";
            this.tpPrint.Tooltip = "Print Setup";
            this.tpPage.Tooltip = "Page Setup";
            this.tpGeneral.Text = "General";
            this.tpNotation.Text = "Notation";
            this.tpPage.Text = "Page";
            this.tpPrint.Text = "Print";
            this.btDefaultPrintOptions.Text = "&Default";
            this.btDefaultPageOptions.Text = "&Default";
            this.btDefaultGeneral.Text = "&Default";
            this.btDefaultDiagramOptions.Text = "&Default";
            this.btOk.Text = "OK";
            this.btCancel.Text = "Cancel";
            this.btHelp.Text = "Help";
            this.Text = "Options";
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btOk;
            this.AutoSize = true;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(444, 355);
            this.Controls.Add(this.pnlHost);
            this.Controls.Add(this.pnlBottom);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(500, 280);
            this.MaximizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.pnlBottom.ResumeLayout(false);
            this.pnlHost.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpNotation.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpPrint.ResumeLayout(false);
            this.tpPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion        

        /// <summary>
        /// Sets the tab tooltips and captions and the button captions after InitializeComponent;
        /// the values match those the designer code already assigns.
        /// </summary>
        private void InitializeStrings()
        {
            tpNotation.Tooltip   = "Notation";
            tpGeneral.Tooltip    = "General";
            tpPrint.Tooltip      = "Print Setup";
            tpPage.Tooltip       = "Page Setup";
            tpGeneral.Text       = "General";
            tpNotation.Text      = "Notation";
            tpPage.Text          = "Page";
            tpPrint.Text         = "Print";
            btDefaultPrintOptions.Text = "&Default";
            btDefaultPageOptions.Text  = "&Default";
            btDefaultGeneral.Text = "&Default";
            btDefaultDiagramOptions.Text = "&Default";
            btOk.Text       = "OK";
            btCancel.Text   = "Cancel";
            btHelp.Text     = "Help";
            this.Text = "Options";
        }
    }
}
