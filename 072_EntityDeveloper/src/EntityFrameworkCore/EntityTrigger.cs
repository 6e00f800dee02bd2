using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.Common.Mapping;
using EntityDeveloper.Common.Modeling;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// This class provides the information about entity class trigger.
	/// </summary>
	[DataContract(IsReference = true)]
	public class EntityTrigger : NotifiedPropertyObjectBase
	{
		/// <summary>
		/// The name starts out empty even though the Name setter rejects empty names, so a new
		/// trigger needs a name assigned before it is valid.
		/// </summary>
		public EntityTrigger()
			: base()
		{
			this._name = "";
		}

		/// <summary>
		/// Gets or sets the name of the trigger.
		/// </summary>
		/// <value>
		/// The name value. The default is an empty string("").
		/// </value>
		/// <exception cref="System.ArgumentNullException">The value setting is null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="System.ArgumentException">The value setting is an empty string.</exception>
		[DisplayName("Name")]
		[Description("Name of the trigger.")]
		[Browsable(true)]
		[Category("General")]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				// The equality check comes first, so assigning the current value raises no events,
				// and null or whitespace is only rejected when it would be a change.
				if (value != this.Name)
				{
					if (value == null)
					{
						throw new ArgumentNullException("Name");
					}
					if (value.Trim().Length == 0)
					{
						throw new ArgumentException("Name cannot be an empty string or contain only whitespaces.");
					}
					this.SendPropertyChanging("Name");
					this._name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}


		[DataMember]
		private string _name;
	}
}
