namespace EntityDeveloper.DataAccess.Dialogs
{
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using EntityDeveloper.EditorDialogs;
	using EntityDeveloper.Mapping;

	/// <summary>
	/// Enum frame for the data-access designer. It only relabels the access label to
	/// "&amp;Modifier:". All loading and saving is left to EnumFrame.
	/// </summary>
	public class DataAccessEnumTypeFrame : EntityDeveloper.EditorDialogs.EnumFrame
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DataAccessEnumTypeFrame()
		{
			InitializeComponent();
		}

		#region Overriden method / inherited. Working with properties in frame dialogs

		/// <summary>
		/// Defers to the base frame. No data-access specific fields are loaded here.
		/// </summary>
		protected override void InitControlsValues()
		{
			base.InitControlsValues();
		}

		/// <summary>
		/// Defers to the base frame. No data-access specific fields are saved here.
		/// </summary>
		public override void AcceptChanges()
		{
			base.AcceptChanges();
		}

		#endregion // Overriden method / inherited. Working with properties in frame dialogs
    
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// lbAccess
			// 
			this.lbAccess.Text = "&Modifier:";
			// 
			// DataAccessEnumTypeFrame
			// 
			this.Name = "DataAccessEnumTypeFrame";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
