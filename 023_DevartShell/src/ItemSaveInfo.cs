/*
 * Tracks one document or project through a save-and-close pass: its save options, its target file
 * name, flags for each step already run, and whether the save succeeded. ItemSaveInfoComparer
 * orders these by item name, ignoring case.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell {
	#region ItemSaveInfo

	internal sealed class ItemSaveInfo {

		public object Item;
		public SaveOptions SaveOptions;
		public string NewFileName;
		public bool OnClosingCalled;
		public bool PreSaveCalled;
		public bool SavePrompted;
		public bool SaveCalled;
		public bool CloseCalled;
		public bool SaveSucceeded;

		public ItemSaveInfo(object item, SaveOptions saveOptions, string newFileName) {
			Item = item;
			SaveOptions = saveOptions;
			NewFileName = newFileName;
		}
		public override string ToString() {
			if (Item is IDocument)
				return ((IDocument)Item).Name;
			// Any item that is not an IDocument is cast to IProject, so other item types throw
			// InvalidCastException here.
			return ((IProject)Item).Name;
		}
	}

	internal sealed class ItemSaveInfoComparer : IComparer {

		#region IComparer Members

		public int Compare(object x, object y) {
			// Compares the ToString results, which are the item names, with ignoreCase set to
			// true.
			return string.Compare(x.ToString(), y.ToString(), true);
		}

		#endregion

	}

	#endregion
}
