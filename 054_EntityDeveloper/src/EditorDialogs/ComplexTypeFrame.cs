using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs
{
	/// <summary>
	/// Type editor frame built on the class frame layout.
	/// </summary>
	public class ComplexTypeFrame : BaseClassFrame
	{
		private System.ComponentModel.IContainer components;

		public ComplexTypeFrame()
			: base("Type Editor")
		{
			this.InitializeComponent();
			// Without large fonts the top panel is 20 px shorter. With large fonts the designer
			// height is kept.
			if (!StartupInfo.IsLargeFonts())
			{
				this.pnTop.Size = new Size(this.pnTop.Size.Width, this.pnTop.Size.Height - 20);
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designner support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// ComplexTypeFrame
			// 
			this.Name = "ComplexTypeFrame";
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
