/*
 * Base controls for wizard pages. WizardPage stores the owning wizard and the navigation state
 * (back, next, cancel, finish and the next caption). Each state setter asks the wizard to refresh
 * its buttons, but only when the value really changes. The wizard calls the internal On*Internal
 * methods, which forward to virtual hooks that pages override and that succeed by default.
 * WizardPageBase adds a white header with a title, a subtitle and a bottom border above a page
 * panel, and TransformWizardPageBase gives its pages typed access to TransformWizard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper
{
    /// <summary>
    /// Page base that keeps navigation flags and reports their changes to the owning wizard.
    /// </summary>
    [ToolboxItem(false)]
    public class WizardPage : UserControlWithHelp
    {
        /// <summary>
        /// Read by every flag setter, so a page needs a wizard before any flag changes.
        /// </summary>
        protected readonly Wizard wizard;

        bool canPrev;
        bool canNext;
        bool canCancel;
        bool isFinish;

        /// <summary>
        /// When null or empty, NextCaption uses the default text instead.
        /// </summary>
        string nextCaption;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-only constructor. It sets no wizard and leaves all flags false.
        /// </summary>
        private WizardPage()
        {
            //
            // Windows Form Designer support
            //

            InitializeComponent();
        }

        public WizardPage(Wizard wizard)
        {
            //
            // Windows Form Designer support
            //

            InitializeComponent();

            //
            // consts
            //

            this.wizard = wizard;
            // Back, next and cancel start enabled. Finish starts off, so the next button reads
            // "Next >".
            canPrev = true;
            canNext = true;
            canCancel = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.SuspendLayout();
            // 
            // WizardPage
            // 
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.Name = "WizardPage";
            this.Size = new System.Drawing.Size(492, 352);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Entry points for the wizard. They keep the hooks protected while still letting the
        /// wizard call them with the navigation direction.
        /// </summary>
        internal bool OnActivateInternal(bool forward)
        {
            return OnActivate(forward);
        }

        internal bool OnAfterShowInternal(bool forward)
        {
            return OnAfterShow(forward);
        }

        internal bool OnDeactivateInternal(bool forward)
        {
            return OnDeactivate(forward);
        }

        /// <summary>
        /// Defaults return true so that pages not overriding them never block navigation.
        /// </summary>
        protected virtual bool OnActivate(bool forward)
        {
            return true;
        }
        protected virtual bool OnAfterShow(bool forward)
        {
            return true;
        }
        protected virtual bool OnDeactivate(bool forward)
        {
            return true;
        }

        /// <summary>
        /// This setter and the three below call InternalUpdate only on a real change, so setting
        /// the same value again does no refresh.
        /// </summary>
        protected internal bool CanPrev
        {
            get { return canPrev; }
            set
            {
                if (canPrev != value)
                {
                    canPrev = value;
                    wizard.InternalUpdate();
                }
            }
        }
        protected internal bool CanNext
        {
            get { return canNext; }
            set
            {
                if (canNext != value)
                {
                    canNext = value;
                    wizard.InternalUpdate();
                }
            }
        }
        protected internal bool CanCancel
        {
            get { return canCancel; }
            set
            {
                if (canCancel != value)
                {
                    canCancel = value;
                    wizard.InternalUpdate();
                }
            }
        }
        protected internal bool IsFinish
        {
            get { return isFinish; }
            set
            {
                if (isFinish != value)
                {
                    isFinish = value;
                    wizard.InternalUpdate();
                }
            }
        }
        /// <summary>
        /// Without a custom caption, returns "Finish" on a finish page and "Next &gt;" otherwise.
        /// </summary>
        protected internal string NextCaption
        {
            get
            {
                if (string.IsNullOrEmpty(nextCaption))
                {
                    if (!isFinish)
                        return "Next >";
                    else
                        return "Finish";
                }
                return nextCaption;
            }
            set { nextCaption = value; }
        }
    }

    /// <summary>
    /// Adds a fixed header (bold title, subtitle, 3D bottom border) to the plain page.
    /// </summary>
    [ToolboxItem(false)]
    public class WizardPageBase : WizardPage
    {
        protected Label lbHeaderTitle;
        protected Label lbHeaderSubtitle;
        protected FixedPanel pnHeader;
        /// <summary>
        /// Starts at y 59, right below the 59-pixel header, and is anchored on all sides so it
        /// resizes with the page.
        /// </summary>
        protected FixedPanel pnPage;
        Label lbHeaderBorder;
        protected ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-only constructor. It passes a null wizard.
        /// </summary>
        private WizardPageBase() : this(null)
        {
        }

        public WizardPageBase(Wizard wizard)
            : base(wizard)
        {
            //
            // Windows Form Designer support
            //

            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnHeader = new EntityDeveloper.FixedPanel();
            this.lbHeaderSubtitle = new System.Windows.Forms.Label();
            this.lbHeaderTitle = new System.Windows.Forms.Label();
            this.lbHeaderBorder = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnPage = new EntityDeveloper.FixedPanel();
            this.pnHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnHeader
            // 
            this.pnHeader.BackColor = System.Drawing.Color.White;
            this.pnHeader.Controls.Add(this.lbHeaderSubtitle);
            this.pnHeader.Controls.Add(this.lbHeaderTitle);
            this.pnHeader.Controls.Add(this.lbHeaderBorder);
            this.pnHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnHeader.Location = new System.Drawing.Point(0, 0);
            this.pnHeader.Name = "pnHeader";
            this.pnHeader.Size = new System.Drawing.Size(492, 59);
            this.pnHeader.TabIndex = 4;
            // 
            // lbHeaderSubtitle
            // 
            this.lbHeaderSubtitle.Location = new System.Drawing.Point(40, 24);
            this.lbHeaderSubtitle.Name = "lbHeaderSubtitle";
            this.lbHeaderSubtitle.Size = new System.Drawing.Size(440, 32);
            this.lbHeaderSubtitle.TabIndex = 2;
            this.lbHeaderSubtitle.Text = "lbHeaderSubtitle";
            // 
            // lbHeaderTitle
            // 
            this.lbHeaderTitle.AutoSize = true;
            this.lbHeaderTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lbHeaderTitle.Location = new System.Drawing.Point(16, 8);
            this.lbHeaderTitle.Name = "lbHeaderTitle";
            this.lbHeaderTitle.Size = new System.Drawing.Size(83, 13);
            this.lbHeaderTitle.TabIndex = 1;
            this.lbHeaderTitle.Text = "lbHeaderTitle";
            // 
            // lbHeaderBorder
            // 
            this.lbHeaderBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbHeaderBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lbHeaderBorder.Location = new System.Drawing.Point(0, 57);
            this.lbHeaderBorder.Name = "lbHeaderBorder";
            this.lbHeaderBorder.Size = new System.Drawing.Size(492, 2);
            this.lbHeaderBorder.TabIndex = 0;
            // 
            // pnPage
            // 
            this.pnPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnPage.Location = new System.Drawing.Point(0, 59);
            this.pnPage.Name = "pnPage";
            this.pnPage.Size = new System.Drawing.Size(492, 292);
            this.pnPage.TabIndex = 5;
            // 
            // WizardPageBase
            // 
            this.Controls.Add(this.pnPage);
            this.Controls.Add(this.pnHeader);
            this.Name = "WizardPageBase";
            this.pnHeader.ResumeLayout(false);
            this.pnHeader.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Base for the transform wizard pages, giving them the wizard as TransformWizard.
    /// </summary>
    internal class TransformWizardPageBase : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;

        private TransformWizardPageBase() : this(null)
        {
        }

        public TransformWizardPageBase(TransformWizard wizard) : base(wizard)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException if the page was built for a different wizard type.
        /// </summary>
        protected TransformWizard Wizard
        {
            get { return (TransformWizard)wizard; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // UpdateWizardPageBase
            // 
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.Name = "UpdateWizardPageBase";
            this.ResumeLayout(false);
        }
        #endregion

    }
}
