/*
 * Edits a diagram PrintOptions object. A BindingSource ties the check boxes and the page-count
 * spinners straight to its properties, while the scale spinner and the markup-mode combo write
 * back through change handlers. Assigning Options rebinds the source and calls FillControls, which
 * refills the printer list and loads the scale and mode into their editors. Picking another
 * printer, or accepting the driver's properties dialog, changes options.PrinterSettings and raises
 * PrinterChanged or PrinterPropertiesChanged for the host.
 */
namespace EntityDeveloper.Options.Diagram {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Printing;
	using Devart.Shell.Controls;
	using Devart.Diagram;
	using Devart.Common;
	using DevExpress.XtraEditors.Mask;

	class PrintOptionsControl : ScalableControl {
		public PrintOptionsControl() {
			// Set before InitializeComponent and FillControls so that the first fill treats the
			// printer list as changeable.
			allowChangePrinter = true;
			InitializeComponent();
			InitializeStrings();
			// The mode names are loaded only at run time, and their order must match the enum
			// values, because the selected index is cast to and from PageMarkupMode.
			if (!DesignMode ) {
				pageMarkupModeComboBox.Properties.Items.AddRange(pageMarkupModeValues);
			}

			FillControls();
		}

		internal event EventHandler PrinterChanged;
		internal event EventHandler PrinterPropertiesChanged;

		internal PrintOptions Options {
			get { return options; }
			set {
				// Assigning the same object again does nothing, so the editors keep their current
				// state.
				if (options != value) {
					options = value;
					printOptionsBindingSource.DataSource = options;

					FillControls();
				}
			}
		}

		internal bool AllowChangePrinter {
			get { return allowChangePrinter; }
			set { 
				// This only shows or hides the panel, and the printer list is filled on the next
				// FillControls, so set it before Options for it to apply at once.
				allowChangePrinter = value;
				pnPrinter.Visible = value;
			}
		}

		private void FillControls() {
			gbScaling.Enabled = options != null;
			gbPrintElements.Enabled = options != null;
			// With no options, the groups are disabled and nothing is read. When printers can't be
			// changed, gbPrinter keeps whatever Enabled state it had.
			if (options == null)
				gbPrinter.Enabled = false;
						
			if (options == null)
				return;

			cbPrinters.Properties.Items.Clear();

			if (allowChangePrinter) {
				bool enabled = false;
				try {
					PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
					if (printers.Count > 0) {
						enabled = true;

						List<string> printersList = new List<string>();
						foreach (string printer in printers)
							printersList.Add(printer);

						printersList.Sort();

						cbPrinters.Properties.Items.AddRange(printersList.ToArray());

						// The stored printer name is written as the combo text, so the current
						// printer appears selected.
						cbPrinters.Text = options.PrinterSettings.PrinterName;
					}
				}
				catch (Win32Exception) {
				}

				// If listing the printers throws Win32Exception, enabled stays false and the
				// printer group is disabled.
				gbPrinter.Enabled = enabled;
			}

			// The spinner holds a percent. A scale of 1.5 shows as 150, and the int cast
			// truncates, so 1.234 shows as 123. The range 10 to 1000 maps back to 0.1 to 10.
			printScaleNumericUpDown.Value = (int)(options.PrintScale * 100);
			pageMarkupModeComboBox.SelectedIndex = (int)options.PageMarkupMode;
		}

		private void printScaleNumericUpDown_ValueChanged(object sender, EventArgs e) {
			// The guard covers the ValueChanged raised when InitializeComponent sets the start
			// value, before any options exist.
			if (options != null)
				options.PrintScale = (float)printScaleNumericUpDown.Value / 100;
		}

		private void pageMarkupModeComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			if (options != null)
				options.PageMarkupMode = (PageMarkupMode)pageMarkupModeComboBox.SelectedIndex;
		}

		private void fitToPagesCheckBox_CheckedChanged(object sender, EventArgs e) {
			// Fit-to-pages and a fixed scale exclude each other. The two page-count spinners
			// follow Checked through their Enabled bindings.
			printScaleNumericUpDown.Enabled = !fitToPagesCheckBox.Checked;
		}

		private void cbPrinters_SelectedIndexChanged(object sender, EventArgs e) {
			// New PrinterSettings drop the previous printer's data before the new name is applied.
			// PrinterChanged fires only when the name really differs.
			if (options.PrinterSettings.PrinterName != cbPrinters.Text) {
				options.PrinterSettings = new PrinterSettings();
				options.PrinterSettings.PrinterName = cbPrinters.Text;

				if (PrinterChanged != null)
					PrinterChanged(this, new EventArgs());
			}
		}

		private void btProperties_Click(object sender, EventArgs e) {
			PrinterSettings printerSettings = options.PrinterSettings;
			// GetHdevmode allocates a new global DEVMODE handle that this method owns, and the
			// finally block frees it however the dialog ends.
			IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);

			try {
				IntPtr hDevModeLocked = Devart.Common.UnsafeNativeMethods.GlobalLock(hDevMode);

				// DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER, result compared with IDOK
				bool Allow = Devart.Common.UnsafeNativeMethods.DocumentProperties(Handle, IntPtr.Zero,
					printerSettings.PrinterName, hDevModeLocked, hDevModeLocked, 14) == 1;

				// The handle is unlocked before SetHdevmode reads it.
				Devart.Common.UnsafeNativeMethods.GlobalUnlock(hDevMode);

				if (Allow) {
					printerSettings.SetHdevmode(hDevMode);
					// The edited DEVMODE is copied into both the printer settings and their
					// default page settings, so dialog choices reach both.
					printerSettings.DefaultPageSettings.SetHdevmode(hDevMode);

					if (PrinterPropertiesChanged != null)
						PrinterPropertiesChanged(this, new EventArgs());
				}
			}
			finally {
				Devart.Common.UnsafeNativeMethods.GlobalFree(hDevMode);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.printOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.pageMarkupModeLabel = new DevExpress.XtraEditors.LabelControl();
			this.pageMarkupModeComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.centerImageCheckBox = new DevExpress.XtraEditors.CheckEdit();
			this.printGridCheckBox = new DevExpress.XtraEditors.CheckEdit();
			this.pagesToFitDownLabel = new DevExpress.XtraEditors.LabelControl();
			this.pagesToFitDownNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
			this.fitToPagesCheckBox = new DevExpress.XtraEditors.CheckEdit();
			this.pagesToFitAcrossLabel = new DevExpress.XtraEditors.LabelControl();
			this.pagesToFitAcrossNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
			this.printScaleLabel = new DevExpress.XtraEditors.LabelControl();
			this.printScaleNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
			this.gbScaling = new System.Windows.Forms.GroupBox();
			this.gbPrintElements = new System.Windows.Forms.GroupBox();
			this.gbPrinter = new System.Windows.Forms.GroupBox();
			this.lbName = new DevExpress.XtraEditors.LabelControl();
			this.btProperties = new Devart.Shell.Controls.FixedButton();
			this.cbPrinters = new DevExpress.XtraEditors.ComboBoxEdit();
			this.pnPrinter = new Devart.Shell.Controls.FixedPanel();
			this.pnCommon = new Devart.Shell.Controls.FixedPanel();
			((System.ComponentModel.ISupportInitialize)(this.printOptionsBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pagesToFitDownNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pagesToFitAcrossNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.printScaleNumericUpDown)).BeginInit();
			this.gbScaling.SuspendLayout();
			this.gbPrintElements.SuspendLayout();
			this.gbPrinter.SuspendLayout();
			this.pnPrinter.SuspendLayout();
			this.pnCommon.SuspendLayout();
			this.SuspendLayout();
			// 
			// printOptionsBindingSource
			// 
			this.printOptionsBindingSource.DataSource = typeof(Devart.Diagram.PrintOptions);
			// 
			// gbScaling
			// 
			this.gbScaling.Controls.Add(this.centerImageCheckBox);
			this.gbScaling.Controls.Add(this.printScaleLabel);
			this.gbScaling.Controls.Add(this.printScaleNumericUpDown);
			this.gbScaling.Controls.Add(this.fitToPagesCheckBox);
			this.gbScaling.Controls.Add(this.pagesToFitAcrossLabel);
			this.gbScaling.Controls.Add(this.pagesToFitAcrossNumericUpDown);
			this.gbScaling.Controls.Add(this.pagesToFitDownLabel);
			this.gbScaling.Controls.Add(this.pagesToFitDownNumericUpDown);
			this.gbScaling.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbScaling.Location = new System.Drawing.Point(0, 0);
			this.gbScaling.Name = "gbScaling";
			this.gbScaling.Size = new System.Drawing.Size(392, 76);
			this.gbScaling.TabIndex = 0;
			this.gbScaling.TabStop = false;
			this.gbScaling.Text = "Scaling";
			// 
			// centerImageCheckBox
			// 
			this.centerImageCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.printOptionsBindingSource, "CenterImage", true));
			this.centerImageCheckBox.Location = new System.Drawing.Point(16, 20);
			this.centerImageCheckBox.Name = "centerImageCheckBox";
			this.centerImageCheckBox.Size = new System.Drawing.Size(104, 30);
			this.centerImageCheckBox.TabIndex = 0;
			this.centerImageCheckBox.Text = "&Center Image";
			// 
			// printScaleLabel
			// 
			this.printScaleLabel.AutoSize = true;
			this.printScaleLabel.Location = new System.Drawing.Point(72, 48);
			this.printScaleLabel.Name = "printScaleLabel";
			this.printScaleLabel.Size = new System.Drawing.Size(0, 13);
			this.printScaleLabel.TabIndex = 1;
			this.printScaleLabel.Text = "&Scale (%)";
			// 
			// printScaleNumericUpDown
			// 
			this.printScaleNumericUpDown.Location = new System.Drawing.Point(16, 46);
			this.printScaleNumericUpDown.Name = "printScaleNumericUpDown";
			this.printScaleNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.printScaleNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.printScaleNumericUpDown.Properties.IsFloatValue = false;
			this.printScaleNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
			this.printScaleNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.printScaleNumericUpDown.Properties.MaxValue = new decimal(new int[] {
				1000,
				0,
				0,
				0});
			this.printScaleNumericUpDown.Properties.MinValue = new decimal(new int[] {
				10,
				0,
				0,
				0});
			this.printScaleNumericUpDown.Size = new System.Drawing.Size(50, 21);
			this.printScaleNumericUpDown.TabIndex = 2;
			this.printScaleNumericUpDown.Value = new decimal(new int[] {
				10,
				0,
				0,
				0});
			this.printScaleNumericUpDown.ValueChanged += new System.EventHandler(this.printScaleNumericUpDown_ValueChanged);
			// 
			// fitToPagesCheckBox
			// 
			this.fitToPagesCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.printOptionsBindingSource, "FitToPages", true));
			this.fitToPagesCheckBox.Location = new System.Drawing.Point(143, 20);
			this.fitToPagesCheckBox.Name = "fitToPagesCheckBox";
			this.fitToPagesCheckBox.Size = new System.Drawing.Size(87, 30);
			this.fitToPagesCheckBox.TabIndex = 3;
			this.fitToPagesCheckBox.Text = "&Fit To Pages";
			this.fitToPagesCheckBox.CheckedChanged += new System.EventHandler(this.fitToPagesCheckBox_CheckedChanged);
			// 
			// pagesToFitAcrossLabel
			// 
			this.pagesToFitAcrossLabel.AutoEllipsis = true;
			this.pagesToFitAcrossLabel.AutoSize = true;
			this.pagesToFitAcrossLabel.Location = new System.Drawing.Point(288, 24);
			this.pagesToFitAcrossLabel.Name = "pagesToFitAcrossLabel";
			this.pagesToFitAcrossLabel.Size = new System.Drawing.Size(0, 13);
			this.pagesToFitAcrossLabel.TabIndex = 4;
			this.pagesToFitAcrossLabel.Text = "Pages &Across";
			// 
			// pagesToFitAcrossNumericUpDown
			// 
			this.pagesToFitAcrossNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.printOptionsBindingSource, "PagesToFitAcross", true));
			this.pagesToFitAcrossNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.fitToPagesCheckBox, "Checked", true));
			this.pagesToFitAcrossNumericUpDown.Location = new System.Drawing.Point(233, 20);
			this.pagesToFitAcrossNumericUpDown.Name = "pagesToFitAcrossNumericUpDown";
			this.pagesToFitAcrossNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.pagesToFitAcrossNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.pagesToFitAcrossNumericUpDown.Properties.IsFloatValue = false;
			this.pagesToFitAcrossNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
			this.pagesToFitAcrossNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.pagesToFitAcrossNumericUpDown.Properties.MaxValue = new decimal(new int[] {
				50,
				0,
				0,
				0});
			this.pagesToFitAcrossNumericUpDown.Properties.MinValue = new decimal(new int[] {
				1,
				0,
				0,
				0});
			this.pagesToFitAcrossNumericUpDown.Size = new System.Drawing.Size(50, 21);
			this.pagesToFitAcrossNumericUpDown.TabIndex = 5;
			this.pagesToFitAcrossNumericUpDown.Value = new decimal(new int[] {
				1,
				0,
				0,
				0});
			// 
			// pagesToFitDownLabel
			// 
			this.pagesToFitDownLabel.AutoSize = true;
			this.pagesToFitDownLabel.Location = new System.Drawing.Point(288, 50);
			this.pagesToFitDownLabel.Name = "pagesToFitDownLabel";
			this.pagesToFitDownLabel.Size = new System.Drawing.Size(0, 13);
			this.pagesToFitDownLabel.TabIndex = 6;
			this.pagesToFitDownLabel.Text = "Pages Do&wn";
			// 
			// pagesToFitDownNumericUpDown
			// 
			this.pagesToFitDownNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.printOptionsBindingSource, "PagesToFitDown", true));
			this.pagesToFitDownNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.fitToPagesCheckBox, "Checked", true));
			this.pagesToFitDownNumericUpDown.Location = new System.Drawing.Point(233, 46);
			this.pagesToFitDownNumericUpDown.Name = "pagesToFitDownNumericUpDown";
			this.pagesToFitDownNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.pagesToFitDownNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.pagesToFitDownNumericUpDown.Properties.IsFloatValue = false;
			this.pagesToFitDownNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
			this.pagesToFitDownNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.pagesToFitDownNumericUpDown.Properties.MaxValue = new decimal(new int[] {
				50,
				0,
				0,
				0});
			this.pagesToFitDownNumericUpDown.Properties.MinValue = new decimal(new int[] {
				1,
				0,
				0,
				0});
			this.pagesToFitDownNumericUpDown.Size = new System.Drawing.Size(50, 21);
			this.pagesToFitDownNumericUpDown.TabIndex = 7;
			this.pagesToFitDownNumericUpDown.Value = new decimal(new int[] {
				1,
				0,
				0,
				0});
			// 
			// gbPrintElements
			// 
			this.gbPrintElements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbPrintElements.Controls.Add(this.printGridCheckBox);
			this.gbPrintElements.Controls.Add(this.pageMarkupModeLabel);
			this.gbPrintElements.Controls.Add(this.pageMarkupModeComboBox);
			this.gbPrintElements.Location = new System.Drawing.Point(0, 82);
			this.gbPrintElements.Name = "gbPrintElements";
			this.gbPrintElements.Size = new System.Drawing.Size(392, 49);
			this.gbPrintElements.TabIndex = 1;
			this.gbPrintElements.TabStop = false;
			this.gbPrintElements.Text = "Print elements";
			// 
			// printGridCheckBox
			// 
			this.printGridCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.printOptionsBindingSource, "PrintGrid", true));
			this.printGridCheckBox.Location = new System.Drawing.Point(16, 20);
			this.printGridCheckBox.Name = "printGridCheckBox";
			this.printGridCheckBox.Size = new System.Drawing.Size(80, 34);
			this.printGridCheckBox.TabIndex = 0;
			this.printGridCheckBox.Text = "Print &Grid";
			// 
			// pageMarkupModeLabel
			// 
			this.pageMarkupModeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.pageMarkupModeLabel.AutoSize = true;
			this.pageMarkupModeLabel.Location = new System.Drawing.Point(125, 22);
			this.pageMarkupModeLabel.Name = "pageMarkupModeLabel";
			this.pageMarkupModeLabel.Size = new System.Drawing.Size(0, 13);
			this.pageMarkupModeLabel.TabIndex = 1;
			this.pageMarkupModeLabel.Text = "Page &Markup Mode:";
			// 
			// pageMarkupModeComboBox
			// 
			this.pageMarkupModeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pageMarkupModeComboBox.Location = new System.Drawing.Point(232, 19);
			this.pageMarkupModeComboBox.Name = "pageMarkupModeComboBox";
			this.pageMarkupModeComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.pageMarkupModeComboBox.Size = new System.Drawing.Size(150, 21);
			this.pageMarkupModeComboBox.TabIndex = 2;
			this.pageMarkupModeComboBox.SelectedIndexChanged += new System.EventHandler(this.pageMarkupModeComboBox_SelectedIndexChanged);
			// 
			// gbPrinter
			// 
			this.gbPrinter.Controls.Add(this.lbName);
			this.gbPrinter.Controls.Add(this.btProperties);
			this.gbPrinter.Controls.Add(this.cbPrinters);
			this.gbPrinter.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbPrinter.Location = new System.Drawing.Point(0, 0);
			this.gbPrinter.Name = "gbPrinter";
			this.gbPrinter.Size = new System.Drawing.Size(392, 48);
			this.gbPrinter.TabIndex = 0;
			this.gbPrinter.TabStop = false;
			this.gbPrinter.Text = "Printer";
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(12, 21);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(0, 13);
			this.lbName.TabIndex = 0;
			this.lbName.Text = "&Name:";
			// 
			// btProperties
			// 
			this.btProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btProperties.Location = new System.Drawing.Point(296, 16);
			this.btProperties.Name = "btProperties";
			this.btProperties.Size = new System.Drawing.Size(84, 23);
			this.btProperties.TabIndex = 2;
			this.btProperties.Text = "&Properties...";
			this.btProperties.Click += new System.EventHandler(this.btProperties_Click);
			// 
			// cbPrinters
			// 
			this.cbPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbPrinters.Location = new System.Drawing.Point(56, 17);
			this.cbPrinters.Name = "cbPrinters";
			this.cbPrinters.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbPrinters.Size = new System.Drawing.Size(227, 21);
			this.cbPrinters.TabIndex = 1;
			this.cbPrinters.SelectedIndexChanged += new System.EventHandler(this.cbPrinters_SelectedIndexChanged);
			// 
			// pnPrinter
			// 
			this.pnPrinter.AutoSize = true;
			this.pnPrinter.Controls.Add(this.gbPrinter);
			this.pnPrinter.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnPrinter.Location = new System.Drawing.Point(8, 8);
			this.pnPrinter.Name = "pnPrinter";
			this.pnPrinter.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
			this.pnPrinter.Size = new System.Drawing.Size(392, 54);
			this.pnPrinter.TabIndex = 3;
			// 
			// pnCommon
			// 
			this.pnCommon.AutoSize = true;
			this.pnCommon.Controls.Add(this.gbScaling);
			this.pnCommon.Controls.Add(this.gbPrintElements);
			this.pnCommon.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnCommon.Location = new System.Drawing.Point(8, 62);
			this.pnCommon.Name = "pnCommon";
			this.pnCommon.Size = new System.Drawing.Size(392, 134);
			this.pnCommon.TabIndex = 4;
			// 
			// PrintOptionsControl
			// 
			this.Controls.Add(this.pnCommon);
			this.Controls.Add(this.pnPrinter);
			this.Name = "PrintOptionsControl";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(408, 246);
			((System.ComponentModel.ISupportInitialize)(this.printOptionsBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pagesToFitDownNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pagesToFitAcrossNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.printScaleNumericUpDown)).EndInit();
			this.gbScaling.ResumeLayout(false);
			this.gbScaling.PerformLayout();
			this.gbPrintElements.ResumeLayout(false);
			this.gbPrintElements.PerformLayout();
			this.gbPrinter.ResumeLayout(false);
			this.gbPrinter.PerformLayout();
			this.pnPrinter.ResumeLayout(false);
			this.pnCommon.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// These are the same texts that InitializeComponent assigns.
		/// </summary>
		private void InitializeStrings() {
			pageMarkupModeLabel.Text = "Page &Markup Mode:";
			centerImageCheckBox.Text = "&Center Image";
			printGridCheckBox.Text = "Print &Grid";
			fitToPagesCheckBox.Text = "&Fit To Pages";
			pagesToFitDownLabel.Text = "Pages Do&wn";
			pagesToFitAcrossLabel.Text = "Pages &Across";
			printScaleLabel.Text = "&Scale (%)";
			gbScaling.Text = "Scaling";
			gbPrintElements.Text = "Print elements";
			gbPrinter.Text = "Printer";
			lbName.Text = "&Name:";
			btProperties.Text = "&Properties...";
		}

		#endregion

		PrintOptions options;
		bool allowChangePrinter;
		/// <summary>
		/// Display names, indexed by PageMarkupMode value.
		/// </summary>
		private readonly static string[] pageMarkupModeValues = new string[] {"None", "Page Margins", "Full Markup"};
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.BindingSource printOptionsBindingSource;
		private DevExpress.XtraEditors.LabelControl pageMarkupModeLabel;
		private DevExpress.XtraEditors.ComboBoxEdit pageMarkupModeComboBox;
		private DevExpress.XtraEditors.CheckEdit centerImageCheckBox;
		private DevExpress.XtraEditors.CheckEdit printGridCheckBox;
		private DevExpress.XtraEditors.LabelControl pagesToFitDownLabel;
		private DevExpress.XtraEditors.SpinEdit pagesToFitDownNumericUpDown;
		private DevExpress.XtraEditors.CheckEdit fitToPagesCheckBox;
		private DevExpress.XtraEditors.LabelControl pagesToFitAcrossLabel;
		private DevExpress.XtraEditors.SpinEdit pagesToFitAcrossNumericUpDown;
		private DevExpress.XtraEditors.LabelControl printScaleLabel;
		private DevExpress.XtraEditors.SpinEdit printScaleNumericUpDown;
		private System.Windows.Forms.GroupBox gbScaling;
		private System.Windows.Forms.GroupBox gbPrintElements;
		private System.Windows.Forms.GroupBox gbPrinter;
		private FixedButton btProperties;
		private DevExpress.XtraEditors.ComboBoxEdit cbPrinters;
		private DevExpress.XtraEditors.LabelControl lbName;
		private Devart.Shell.Controls.FixedPanel pnCommon;
		private Devart.Shell.Controls.FixedPanel pnPrinter;

	}

}
