/*
 * A popup text editor whose dropdown holds a multi-line memo box, with OK and Cancel buttons on
 * the popup form. MemoPopupEdit installs a MemoEditPopupContainer as its popup control and builds
 * a MemoEditForm when the popup opens. Property events keep the memo and the editor value in step:
 * value changes are pushed into the memo, the result is read back from the memo, and a cancelled
 * popup restores the memo text. The box shows only the first line of the text, followed by "..."
 * when there are more lines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
namespace Devart.Shell.Controls {

	#region MemoEditForm (internal class)
	
	internal class MemoEditForm: PopupContainerForm {
		/// <summary>
		/// The cast requires the owner to be a MemoPopupEdit. Any other owner type throws here.
		/// </summary>
		public MemoEditForm(PopupContainerEdit ownerEdit) : base(ownerEdit) {
			fShowOkButton = true;
			fCloseButtonStyle = BlobCloseButtonStyle.Caption;
			OkButton.Text = GlossaryRes.OkButton;
			CloseButton.Text = GlossaryRes.CancelButtonText;
			MemoPopupEdit memoEdit = (MemoPopupEdit)ownerEdit;
			DevExpress.XtraEditors.MemoEdit edit = memoEdit.FindMemoEdit();
			edit.TextChanged += new EventHandler(memoEdit_TextChanged);
		}
		
		public override void ShowPopupForm() {
			// OK starts disabled each time the popup opens. It is enabled only after the memo text
			// changes, through memoEdit_TextChanged.
			OkButton.Enabled = false;
			base.ShowPopupForm();
		}
		
		private void memoEdit_TextChanged(object sender, EventArgs e){
			OkButton.Enabled = true;
		}
	}
	#endregion
	
	internal class MemoEditPopupContainer: PopupContainerControl {

		private DevExpress.XtraEditors.MemoEdit memoEdit;

		#region  Constructors
		
		public MemoEditPopupContainer() {
			InitializeComponent();
		}
		#endregion
		#region Public
		
		public MemoEdit MemoEdit { get { return memoEdit; } }
		#endregion

		#region Component Designer generated code

		private void InitializeComponent() {
			this.memoEdit = new DevExpress.XtraEditors.MemoEdit();
			this.memoEdit.SuspendLayout();
			this.SuspendLayout();
			// 
			// memoEdit
			// 
			this.memoEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Name = "MemoEditPopupContainer";
			this.Controls.Add(this.memoEdit);
			this.Size = new System.Drawing.Size(300, 200);
			this.memoEdit.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btOk_Click(object sender, EventArgs e) {
			OwnerEdit.ClosePopup();
		}

		private void btCancel_Click(object sender, EventArgs e) {
			OwnerEdit.CancelPopup();
		}
	
	}




	///<summary>
	///<b>MemoPopupEdit</b> class represents popup text editor with memo control.
	///It's derived from <see cref="PopupContainerEdit"/>.
	///
	///<para>If it is necessary to input the long multiple-line text, you can use special type of 
	///column editor - <b>MemoPopupEdit</b>. It consists of a popup-down button near the editor box.
	///On click on the popup box, popup box is opened, that contains memo control with multiple-line text
	///input same as <see cref="MemoEdit"/> does.</para>
	///
	///<para>You can change editor box width and popup form width and height by setting appropriate properties.
	///</para>
	///
	///</summary>
	
	public class MemoPopupEdit: PopupContainerEdit {

		private MemoEditPopupContainer memoEditPopupContainer;

		#region Constructors and destructor
		///<summary>Creates new instance of <b>MemoPopupEdit</b> class</summary>
		public MemoPopupEdit(): base() {
			InitializeComponent();
			// This matches the container's own 300x200 designer size.
			Properties.PopupFormSize = new Size(300, 200);
		}
		#endregion
		#region Public
		/// <summary>
		/// This method sets value indicated wether <b>MemoPopupEdit</b> can be edited.
		/// </summary>
		/// <param name="enabled">Can <b>MemoPopupEdit</b> be edited.</param>
		public void SetEditorEnabled(bool enabled) {
			// Disabling also sets DisableTextEditor, so the text box cannot be typed into either.
			if (enabled) {
				memoEditPopupContainer.Enabled = true;
				Properties.TextEditStyle = TextEditStyles.Standard;
			} else {
				memoEditPopupContainer.Enabled = false;
				Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			}
		}
		#endregion
		#region Protected
		protected override PopupBaseForm CreatePopupForm() {
			// FindMemoEdit casts PopupControl to MemoEditPopupContainer. A form is built only when
			// a popup control is set.
			if (Properties.PopupControl == null)
				return null;
			return new MemoEditForm(this);
		}
		#endregion
		#region  Internal
		internal DevExpress.XtraEditors.MemoEdit FindMemoEdit() {
			return ((MemoEditPopupContainer)Properties.PopupControl).MemoEdit;
		}
		#endregion

		#region  Component Designer generated code
		private void InitializeComponent() {
			this.memoEditPopupContainer = new MemoEditPopupContainer();
			this.memoEditPopupContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// Properties
			// 
			this.Properties.ShowPopupCloseButton = false;
			this.Properties.PopupControl = this.memoEditPopupContainer;
			this.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
			this.Properties.EditValueChanged += new System.EventHandler(this.Properties_EditValueChanged);
			this.Properties.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.Properties_QueryResultValue);
			this.Properties.QueryDisplayText += new DevExpress.XtraEditors.Controls.QueryDisplayTextEventHandler(this.Properties_QueryDisplayText);
			this.Properties.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.Properties_QueryPopUp);
			this.Properties.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.Properties_CloseUp);
			// 
			// MemoPopupEdit
			// 
			this.Name = "MemoPopupEdit";
			this.memoEditPopupContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void Properties_EditValueChanged(object sender, System.EventArgs e) {
			// A non-string EditValue becomes null through the as cast before it reaches the memo.
			FindMemoEdit().Text = this.EditValue as string;
		}

		private void Properties_QueryResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e) {
			e.Value = FindMemoEdit().Text;
		}

		private void Properties_QueryDisplayText(object sender, DevExpress.XtraEditors.Controls.QueryDisplayTextEventArgs e) {
			string str = e.EditValue as string;
			if (string.IsNullOrEmpty(str))
				e.DisplayText = string.Empty;
			else {
				// For example, "abc\r\ndef" has its first break at index 3 and shows "abc...".
				// "\nabc" breaks at index 0 and shows just "...".
				int index = str.IndexOfAny(new char[]{'\r', '\n'});
				if (index == -1)
					e.DisplayText = str;
				else if (index == 0) {
					e.DisplayText = "...";
				} else {
					e.DisplayText = str.Substring(0, index)+"...";
				}
			}
		}

		private void Properties_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e) {
			// The popup width is reset to the editor's current width before every opening.
			Properties.PopupFormWidth = Width;
		}

		private void Properties_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e) {
			// On cancel, the memo is reset to the event value so that discarded edits are not
			// shown the next time it opens.
			if (!e.AcceptValue)
				FindMemoEdit().Text = e.Value as string;
		}
	
	}

}
