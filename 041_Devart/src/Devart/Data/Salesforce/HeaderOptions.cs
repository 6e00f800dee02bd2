using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Devart.Common;

namespace Devart.Data.Salesforce
{
	/// <summary>
	/// Provides access to additional options for various service calls, including query, retrieve, create, update, and delete.
	/// Can also be used to set call limits that return only the requested data to query, retrieve, getUpdated, and getDeleted.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class HeaderOptions : ICloneable
	{
		/// <summary>
		/// Represents the default value of <see cref="BatchSize"/>.
		/// </summary>
		public const int DefaultBatchSize = 500;

		#region Fields
		/// <summary>
		/// Starts at the default of 500 requests per batch; no range check is made on set.
		/// </summary>
		private int batchSize = DefaultBatchSize;
		private bool updateMru = false;
		private bool triggerAutoResponseEmail = false;
		private bool triggerOtherEmail = false;
		private bool triggerUserEmail = false;
		private bool useAssignmentRules = false;

		/// <summary>
		/// Kept out of the debugger view so the delegate list doesn't clutter the property display.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SObjectPropertyChangedEventHandler propertyChanged;
		#endregion

		#region Properties

		/// <summary>
		/// Indicates the number of requests to download in one batch.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(DefaultBatchSize)]
		[ResourceKey("HeaderOptions_BatchSize")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int BatchSize
		{
			get { return batchSize; }
			set
			{
				// Listeners are told only about real changes, so setting the same value raises
				// nothing.
				if (batchSize != value)
				{
					batchSize = value;
					OnPropertyChanged(BatchSizeKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Batch Size" keyword.
		/// </summary>
		public static string BatchSizeKeyword = "Batch Size";

		/// <summary>
		/// Indicates whether the Last Modified and Last Viewed MRU (Most Recent Used List) fields are updated when items are queried.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[ResourceKey("HeaderOptions_UpdateMru")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool UpdateMru
		{
			get { return updateMru; }
			set
			{
				if (updateMru != value)
				{
					updateMru = value;
					OnPropertyChanged(UpdateMruKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Update MRU" keyword.
		/// </summary>
		public static string UpdateMruKeyword = "Update MRU";

		/// <summary>
		/// Indicates whether autoresponse email is sent when a case is created or updated.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[ResourceKey("HeaderOptions_TriggerAutoResponseEmail")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool TriggerAutoResponseEmail
		{
			get { return triggerAutoResponseEmail; }
			set
			{
				if (triggerAutoResponseEmail != value)
				{
					triggerAutoResponseEmail = value;
					OnPropertyChanged(TriggerAutoResponseEmailKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Trigger AutoResponse Email" keyword.
		/// </summary>
		public static string TriggerAutoResponseEmailKeyword = "Trigger AutoResponse Email";

		/// <summary>
		/// Indicates whether methods triggers email. At present this is supported for the following objects:
		/// Solution: gets an email alert when it is updated and its IsPublished property is false
		/// Contact, Lead: gets an email alert when each of them is created and its HasOptedOutOfEmail property is false
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[ResourceKey("HeaderOptions_TriggerOtherEmail")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool TriggerOtherEmail
		{
			get { return triggerOtherEmail; }
			set
			{
				if (triggerOtherEmail != value)
				{
					triggerOtherEmail = value;
					OnPropertyChanged(TriggerOtherEmailKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Trigger Other Email" keyword.
		/// </summary>
		public static string TriggerOtherEmailKeyword = "Trigger Other Email";

		/// <summary>
		/// Indicates whether user email is sent when a task is created.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[ResourceKey("HeaderOptions_TriggerUserEmail")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool TriggerUserEmail
		{
			get { return triggerUserEmail; }
			set
			{
				if (triggerUserEmail != value)
				{
					triggerUserEmail = value;
					OnPropertyChanged(TriggerUserEmailKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Trigger User Email" keyword.
		/// </summary>
		public static string TriggerUserEmailKeyword = "Trigger User Email";

		/// <summary>
		/// Indicates whether assignment rules are used with current call. Affects available fields of AssignmentRuleHeader.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[ResourceKey("HeaderOptions_UseAssignmentRules")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool UseAssignmentRules
		{
			get { return useAssignmentRules; }
			set
			{
				if (useAssignmentRules != value)
				{
					useAssignmentRules = value;
					OnPropertyChanged(UseAssignmentRulesKeyword, value);
				}
			}
		}
		/// <summary>
		/// Represents the "Use Assignment Rules" keyword.
		/// </summary>
		public static string UseAssignmentRulesKeyword = "Use Assignment Rules";

		#endregion

		/// <summary>
		/// Internal so that only this library can listen; each notification passes the keyword of
		/// the property and its new value.
		/// </summary>
		internal event SObjectPropertyChangedEventHandler PropertyChanged
		{
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		private void OnPropertyChanged(string name, object value)
		{
			// Only raised when there is a subscriber; with none, changes are stored silently.
			if (propertyChanged != null)
				propertyChanged(name, value);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current <see cref="HeaderOptions"/>.
		/// </summary>
		/// <returns>A new <see cref="HeaderOptions"/> that is a copy of this instance.</returns>
		public object Clone()
		{
			// Copies go through the setters, but the new instance has no subscribers, so no change
			// events are raised.
			HeaderOptions sObject = new HeaderOptions();
			sObject.BatchSize = this.BatchSize;
			sObject.UpdateMru = this.UpdateMru;
			sObject.TriggerAutoResponseEmail = this.TriggerAutoResponseEmail;
			sObject.TriggerOtherEmail = this.TriggerOtherEmail;
			sObject.TriggerUserEmail = this.TriggerUserEmail;
			sObject.UseAssignmentRules = this.UseAssignmentRules;
			return sObject;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="HeaderOptions"/>.
		/// </summary>
		/// <returns>
		/// The String that represents the current <see cref="HeaderOptions"/>.
		/// </returns>
		public override string ToString()
		{
			// Gives a fixed label rather than the option values, so an expandable property grid
			// shows a stable caption.
			return "HeaderOptions";
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="HeaderOptions"/>.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="HeaderOptions"/>.</param>
		/// <returns>
		/// true if the specified <see cref="System.Object"/> is equal to the current <see cref="HeaderOptions"/>;
		/// otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			HeaderOptions headerOptions = obj as HeaderOptions;
			if (headerOptions == null)
				return false;
			// Compares all six option fields; subscribers take no part in equality.
			return
				this.batchSize == headerOptions.batchSize &&
				this.updateMru == headerOptions.updateMru &&
				this.triggerAutoResponseEmail == headerOptions.triggerAutoResponseEmail &&
				this.triggerOtherEmail == headerOptions.triggerOtherEmail &&
				this.triggerUserEmail == headerOptions.triggerUserEmail &&
				this.useAssignmentRules == headerOptions.useAssignmentRules;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="System.Object"/>.</returns>
		public override int GetHashCode()
		{
			// Each flag is shifted one bit further left so that two different flags that are both
			// set do not cancel out in the XOR. For example, UpdateMru alone gives shift 0 and
			// TriggerAutoResponseEmail alone gives shift 1.
			int i = 0;
			return
				this.batchSize.GetHashCode() ^
				this.updateMru.GetHashCode() << i++ ^
				this.triggerAutoResponseEmail.GetHashCode() << i++ ^
				this.triggerOtherEmail.GetHashCode() << i++ ^
				this.triggerUserEmail.GetHashCode() << i++ ^
				this.useAssignmentRules.GetHashCode() << i++;
		}
	}
}
