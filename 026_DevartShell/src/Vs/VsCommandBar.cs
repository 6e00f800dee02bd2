/*
 * Holds a command bar's identity (type, name, display name, parent name and Guid), which is fixed
 * at construction and exposed through read-only properties. Showing the popup only raises the
 * Popup event, and Delete removes the bar from the shared ServiceManager.CommandBars collection.
 */
using System;
using System.Drawing;

namespace Devart.Shell.Vs
{
	#region ICommandBar
	
	internal class VsCommandBar : ICommandBar
	{
		/// <summary>
		/// Each value is stored as given, with no null checks, and the Guid is later returned as
		/// Id.
		/// </summary>
		public VsCommandBar(CommandBarType type, string name, string displayName, string parentName, Guid id) {
			this.type = type;
			this.name = name;
			this.displayName = displayName;
			this.parentName = parentName;
			this.menuGuid = id;
		}

		public string DisplayName {
			get {
				return displayName;
			}
		}

		public string Name {
			get {
				return name;
			}
		}

		public Guid Id {
			get {
				return menuGuid;
			}
		}

		public string ParentName {
			get {
				return parentName;
			}
		}

		public CommandBarType Type {
			get {
				return type;
			}
		}

		public bool Visible {
			get {
				return true;
			}
			set {
			}
		}

		public Visibility Visibility {
			get {
				return Visibility.Normal;
			}
			set {
			}
		}

		public ICommandBarControlCollection Controls {
			get {
				throw new NotImplementedException();
			}
		}
		
		public ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position) {
			return null;
		}
		
		public void RemoveControl(ICommandBarControl control) {
		}
		
		/// <summary>
		/// The position and prior target are not used, so only Popup subscribers react; with none
		/// attached, nothing happens.
		/// </summary>
		public void ShowPopup(Point position, ICommandTarget priorCommandTarget) {
			if( Popup != null )
				Popup(this, EventArgs.Empty);
		}

		/// <summary>
		/// The bar's own fields stay unchanged; only the shared collection loses this instance.
		/// </summary>
		public void Delete() {
			ServiceManager.CommandBars.Remove(this);
		}
		
		public event EventHandler Popup;

		private string name;
		private string displayName;
		private string parentName;
		private Guid menuGuid;
		private CommandBarType type;
	}
	#endregion // ICommandBar
}
