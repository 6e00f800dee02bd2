/*
 * Displays wizard progress either as labeled bars, one for overall progress and optionally a
 * second for the current operation, or as an animated loading circle with a caption. Changing
 * ProgressType hides the old form's controls and shows the new one's. ShowProgress copies a
 * progress event's messages and positions into whichever controls the current form uses.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using DevExpress.XtraEditors;

namespace Devart.Shell.Wizards
{
	public class ProgressControl : ScalableControl
	{
		private ProgressBarControl pbOperations;
		private ProgressBarControl pbCurrentOperation;
		private Label lbOperations;
		private Label lbCurrentOperation;
		private LoadingCircle loadingCircle;
		private Label lbCircleText;
		private ProgressType progressType = ProgressType.Bar;

		public ProgressType ProgressType
		{
			get
			{
				return progressType;
			}
			set
			{
				// Assigning the current value does nothing. The starting value Bar matches the
				// designer defaults, in which only the first bar and its label are visible.
				if (!(progressType == value))
				{
					if (progressType == ProgressType.Bar || progressType == ProgressType.DoubleBar)
					{
						lbCurrentOperation.Visible = false;
						pbCurrentOperation.Visible = false;
						lbOperations.Visible = false;
						pbOperations.Visible = false;
					}
					else
					{
						loadingCircle.Visible = false;
						loadingCircle.Active = false;
						lbCircleText.Visible = false;
					}
					this.progressType = value;
					// Any type other than Bar or DoubleBar falls to the circle branch, which also
					// starts the circle's animation; leaving circle mode stops it.
					if (progressType == ProgressType.Bar || progressType == ProgressType.DoubleBar)
					{
						lbOperations.Visible = true;
						pbOperations.Visible = true;
						if (progressType == ProgressType.DoubleBar)
						{
							lbCurrentOperation.Visible = true;
							pbCurrentOperation.Visible = true;
						}
					}
					else
					{
						loadingCircle.Visible = true;
						loadingCircle.Active = true;
						lbCircleText.Visible = true;
					}
				}
			}
		}

		#region Design

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressControl()
		{
			// This call is required by the Windows.Forms Designer.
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

		#endregion

		public void ShowProgress(WizardProgressEventArgs e)
		{
			if (ProgressType == ProgressType.Simple)
				lbCircleText.Text = e.MainMessage;
			else
			{
				lbOperations.Text = e.MainMessage;
				// Both bars run from 0 to 100, so the event's positions are read on that scale.
				pbOperations.Position = e.MainPosition;
				if (ProgressType == ProgressType.DoubleBar)
				{
					lbCurrentOperation.Text = e.SubMessage;
					pbCurrentOperation.Position = e.SubPosition;
				}
			}
		}

		#region Methods of Component Designer

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pbOperations = new ProgressBarControl();
			this.pbCurrentOperation = new ProgressBarControl();
			this.lbOperations = new Label();
			this.lbCurrentOperation = new Label();
			this.loadingCircle = new LoadingCircle();
			this.lbCircleText = new Label();


			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).BeginInit();
			this.SuspendLayout();

			#region progressbars
			this.pbOperations.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pbOperations.Location = new System.Drawing.Point(7, 37);
			this.pbOperations.Name = "pbOperations";
			this.pbOperations.Size = new System.Drawing.Size(385, 14);
			this.pbOperations.TabIndex = 1;
			this.pbOperations.TabStop = false;
			this.pbOperations.Properties.Maximum = 100;
			this.pbOperations.Properties.Minimum = 0;
			//
			//pbCurrentOperation
			//
			this.pbCurrentOperation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pbCurrentOperation.Location = new System.Drawing.Point(7, 77);
			this.pbCurrentOperation.Name = "pbCurrentOperation";
			this.pbCurrentOperation.Size = new System.Drawing.Size(385, 14);
			this.pbCurrentOperation.TabIndex = 0;
			this.pbCurrentOperation.TabStop = false;
			this.pbCurrentOperation.Properties.Maximum = 100;
			this.pbCurrentOperation.Properties.Minimum = 0;
			this.pbCurrentOperation.Visible = false;

			this.lbOperations.AutoSize = true;
			this.lbOperations.Location = new System.Drawing.Point(7, 21);
			this.lbOperations.Name = "lbOperations";
			this.lbOperations.Size = new System.Drawing.Size(35, 13);
			this.lbOperations.TabIndex = 2;
			this.lbOperations.Text = "";
			this.lbOperations.Visible = true;
			this.lbOperations.FlatStyle = FlatStyle.System;

			this.lbCurrentOperation.AutoSize = true;
			this.lbCurrentOperation.Location = new System.Drawing.Point(7, 61);
			this.lbCurrentOperation.Name = "lbCurrentOperation";
			this.lbCurrentOperation.Size = new System.Drawing.Size(35, 13);
			this.lbCurrentOperation.TabIndex = 3;
			this.lbCurrentOperation.Text = "";
			this.lbCurrentOperation.Visible = false;
			this.lbCurrentOperation.FlatStyle = FlatStyle.System;
			#endregion

			#region loadingcircle
			this.loadingCircle.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.loadingCircle.Size = new System.Drawing.Size(80, 80);
			this.loadingCircle.Location = new System.Drawing.Point(30, 30);
			this.loadingCircle.Active = false;
			this.loadingCircle.BackColor = System.Drawing.Color.Transparent;
			this.loadingCircle.InnerCircleRadius = 12;
			this.loadingCircle.Margin = new System.Windows.Forms.Padding(0);
			this.loadingCircle.Name = "loadingCircle";
			this.loadingCircle.NumberSpoke = 13;
			this.loadingCircle.OuterCircleRadius = 24;
			this.loadingCircle.RotationSpeed = 50;
			this.loadingCircle.SpokeThickness = 4;
			this.loadingCircle.TabIndex = 4;
			this.loadingCircle.Visible = false;

			#region lbCircleText
			this.lbCircleText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbCircleText.Name = "lbCircleText";
			this.lbCircleText.AutoSize = false;
			this.lbCircleText.Location = new System.Drawing.Point(110, 70);
			this.lbCircleText.Size = new System.Drawing.Size(280, 20);
			this.lbCircleText.TabIndex = 5;
			this.lbCircleText.AutoEllipsis = true;
			this.lbCircleText.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.lbCircleText.Visible = false;
			#endregion
			#endregion

			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.pbCurrentOperation,
				this.pbOperations,
				this.lbOperations,
				this.lbCurrentOperation,
				this.loadingCircle,
				this.lbCircleText});
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(400, 112);
			this.ResumeLayout(false);

			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).EndInit();
		}

		#endregion
	}
}
