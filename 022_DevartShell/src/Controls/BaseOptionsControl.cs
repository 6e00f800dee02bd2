/*
 * Base class for option pages, supplying empty virtual defaults for loading, applying, discarding
 * and validating, which derived pages override. It also provides a shared default page size,
 * chosen by IDE type and cached. A helper focuses a nested child control given a
 * backslash-separated path of control names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Summary description for BaseOptionsControl.
	/// </summary>
	public class BaseOptionsControl : ScalableControl, IOptionPage
	{
        private static Size defaultSize;
        /// <summary>
        /// Computed on first read and cached in a static field, with Size.Empty meaning not yet
        /// computed. The SqlDmAdmin IDE gets 345x289 and every other IDE type gets 408x292.
        /// </summary>
        public static Size DefaultPageSize
        {
            get
            {
                if (defaultSize != Size.Empty)
                    return defaultSize;            

                if (ServiceManager.Shell.IdeType == IdeType.SqlDmAdmin)
                    return defaultSize = new Size(345, 289);
                else
                    return defaultSize = new Size(408, 292);
            }
        }

		protected bool loading = false;

		#region Constructor

		public BaseOptionsControl()
		{
            this.Font = WinUtils.FontTahoma;
		}

		#endregion

		#region Properties

        public virtual string HelpKeyword { get { return string.Empty; } }
        public virtual bool IsPageAvailable { get { return true; } }
        public virtual bool CanResetPageDefaults { get { return false; } }
        public virtual string OptionGroupId { get { return null; } }
        public virtual System.Collections.Generic.IEnumerable<string> PageOptions { get { return null; } }

		#endregion

		#region Methods

        public virtual void UpdateFromGroup(IOptionGroup group) { }

        public virtual void LoadToControls() { }

        /// <summary>
        /// Walks the path one segment at a time, matching only direct children of the current
        /// control, ignoring case under the current culture and skipping unnamed controls. For
        /// example, "group1\edName" finds group1 among the page's children, then edName among
        /// group1's children. If any segment has no match, nothing is focused. An empty path yields
        /// one empty segment, which no named control matches.
        /// </summary>
        public virtual void NavigateToItem(string itemPath)
        {
            string[] itemPathParts = itemPath.Split('\\');

            Control ctrl = this;

            foreach (string itemName in itemPathParts)
            {
                bool found = false;

                foreach (Control c in ctrl.Controls)
                    if (!String.IsNullOrEmpty(c.Name) &&
                        c.Name.Equals(itemName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ctrl = c;
                        found = true;
                        break;
                    }

                if (!found)
                {
                    ctrl = null;
                    break;
                }
            }

            if (ctrl != null)
            {
                ctrl.Select();
                ctrl.Focus();
            }
        }

        public virtual void ApplyChanges() { }

        public virtual void DiscardChanges() { }

		public virtual void ValidateControls()
		{
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // BaseOptionsControl
            // 
            this.Name = "BaseOptionsControl";
            this.Size = DefaultPageSize;
            this.ResumeLayout(false);
		}

		#endregion
	}
}
