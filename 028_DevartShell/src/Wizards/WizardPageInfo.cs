using System;

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Describes a page of a wizard.
	/// </summary>
	public struct WizardPageInfo
	{
		/// <summary>
		/// Caption of the page.
		/// </summary>
		public string Caption;

		/// <summary>
		/// Description of the page.
		/// </summary>
		public string Description;

		/// <summary>
		/// Help keyword of the page.
		/// </summary>
		public string HelpKeyword;

		/// <summary>
		/// Type of the page.
		/// </summary>
		public Type PageType;

		/// <summary>
		/// Identifier of the page.
		/// </summary>
		public string Id;

		/// <summary>
		/// Step of the page.
		/// </summary>
		public int Step;

		/// <summary>
		/// Whether navigation to the page is allowed.
		/// </summary>
		public bool AllowNavigation;

		/// <summary>
		/// Creates a description of a wizard page.
		/// <param name="caption">Caption of the page.</param>
		/// <param name="description">Description of the page.</param>
		/// <param name="helpKeyword">Help keyword of the page.</param>
		/// <param name="pageType">Type of the page.</param>
		/// <param name="id">Identifier of the page.</param>
		/// <param name="step">Step of the page.</param>
		/// </summary>
		public WizardPageInfo(string caption, string description, string helpKeyword, Type pageType, string id, int step)
		{
			// This is a struct, so assignments copy it. Changing a copy does not change the stored
			// description.
			this.Caption = caption;
			this.Description = description;
			this.HelpKeyword = helpKeyword;
			this.PageType = pageType;
			this.Id = id;
			this.Step = step;
			// The constructor always leaves navigation disallowed. Set the field afterwards to
			// allow it.
			this.AllowNavigation = false;
		}

		/// <summary>
		/// Returns the caption of the page.
		/// <returns>
		/// Caption of the page.
		/// </returns>
		/// </summary>
		public override string ToString()
		{
			// Lets list controls display the caption, which is null if no caption was given.
			return Caption;
		}
	}
}
