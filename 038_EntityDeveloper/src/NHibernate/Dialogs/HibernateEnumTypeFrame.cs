/*
 * Supplies the NHibernate editor frame for enum types. It only relabels the inherited access label
 * as "Modifier:" and sets the frame's name, leaving all loading and saving to EnumFrame.
 */
using System.Windows.Forms;
using Devart.Common;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Dialogs.Utils;

namespace EntityDeveloper.NHibernate.Dialogs
{
	public class HibernateEnumTypeFrame : EnumFrame
	{
		private global::System.ComponentModel.IContainer components = null;

		#region Constructors

		public HibernateEnumTypeFrame()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Adds nothing to the base frame's loading of control values.
		/// </summary>
		protected override void InitControlsValues()
		{
			base.InitControlsValues();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Saving is done entirely by the base frame.
		/// </summary>
		public override void AcceptChanges()
		{
			base.AcceptChanges();
		}

		#endregion

		#region Protected methods

		protected override void Dispose(bool disposing) { if (disposing && (components != null)) { components.Dispose(); } base.Dispose(disposing); }

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // lbAccess
            // 
            this.lbAccess.Text = "&Modifier:";
            // 
            // HibernateEnumTypeFrame
            // 
            this.Name = "HibernateEnumTypeFrame";
            this.ResumeLayout(false);

        }

		#endregion
    }
}
