/*
 * Base for named model objects. Its Name raises changing and changed events only when the value
 * differs, and the IModelObject members report the display text and the runtime type name.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace EntityDeveloper
{
	public interface IModelObject
	{
		string ObjectName { get; }

		string ObjectType { get; }
	}

	public partial class ModelObjectBase : INotifyPropertyChanging, INotifyPropertyChanged, IModelObject
	{
		/// <summary>
		/// Message templates for string.Format, where {0} receives the property or item name.
		/// </summary>
		public const string InvalidPropertyValueException = "The value for the property '{0}' is not valid.";
		public const string ItemExistsException = "An item named '{0}' already exists. Please choose a different name.";
		public const string EmptyPropertyValueException = "The value of the property '{0}' cannot be empty.";

		public ModelObjectBase()
		{
			this.name = string.Empty;
		}

		private string name;

		[Browsable(true)]
		[MergableProperty(false)]
		[Category("Code Generation")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Name")]
		public virtual string Name
		{
			get { return this.name; }
			set
			{
				if (this.name != value)
				{
					this.SendPropertyChanging("Name");
					this.name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Uses the same field as Name but skips both notifications, so listeners never see changes
		/// made this way.
		/// </summary>
		internal string InternalSetName
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public override string ToString()
		{
			return this.Name;
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging(string propertyName)
		{
			if (this.PropertyChanging != null)
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		[Browsable(false)]
		public string ObjectName
		{
			// Goes through the virtual ToString, so a subclass override of ToString also changes
			// this value; by default it equals Name.
			get { return this.ToString(); }
		}

		[Browsable(false)]
		public string ObjectType
		{
			// GetType returns the runtime type, so a derived instance reports its subclass name.
			get { return this.GetType().Name; }
		}
	}

}
