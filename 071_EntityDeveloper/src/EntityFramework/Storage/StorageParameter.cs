/*
 * Describes one parameter of a StorageFunction: its name, type text, size facets and a Value that
 * raises no notifications. Function is the back-reference set by the owning function's Add and
 * Insert methods, and ValidateName uses it to reject duplicate names within that function.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework.Storage {
	public class StorageParameter : StorageParameterBase {
		#region CTor

		/// <summary>
		/// -1 marks max length, precision and scale as unset, matching their DefaultValue
		/// attributes.
		/// </summary>
		public StorageParameter() {
			type = string.Empty;
			maxLength = -1;
			precision = -1;
			scale = -1;
			value = null;
		}

		public StorageParameter(string name)
			: this() {
			Name = name;
		}

		#endregion

		#region Properties

		[DisplayName("Name")]
		[Description("The name of the stored procedure parameter.")]
		[Category("General")]
		public override string Name {
			// On an actual change, OriginalName is overwritten with the new name too, so it tracks
			// every rename made through this property.
			set {
				if (Name != value) {
					base.Name = value;
					OriginalName = value;
				}
			}
			get {
				return base.Name;
			}
		}

		public override void ValidateName(string name) {
			if (string.IsNullOrEmpty(name))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));

			// The duplicate check needs an owning function; before AddParameter or InsertParameter
			// runs, only emptiness is checked.
			if (Function != null && StorageNames.ParameterNameExists(Function, name))
				throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", name));
		}

		string type;
		[Category("General")]
		[Editor(typeof(ParameterTypeSelectorEditor), typeof(UITypeEditor))]
		[DisplayName("Type")]
		[Description("The type of the parameter.")]
		[MergableProperty(false)]
		[TypeConverter(typeof(NoConversionConverter))]
		public string Type {
			set {
				if (type != value) {
					SendPropertyChanging("Type");
					type = value;
					SendPropertyChanged("Type");
				}
			}
			get {
				return type;
			}
		}

		/// <summary>
		/// Reads as null when the base owner is not a StorageFunction.
		/// </summary>
		[Browsable(false)]
		public new StorageFunction Function {
			set {
				base.Function = value;
			}
			get {
				return base.Function as StorageFunction;
			}
		}


		int maxLength;
		[Category("Specific")]
		[DisplayName("Max Length")]
		[Description("The maximum length of the parameter value.")]
		[DefaultValue(-1)]
		public int MaxLength {
			set {
				if (maxLength != value) {
					SendPropertyChanging("MaxLength");
					maxLength = value;
					SendPropertyChanged("MaxLength");
				}
			}
			get {
				return maxLength;
			}
		}


		int precision;
		[Category("Specific")]
		[DisplayName("Precision")]
		[Description("The precision of the parameter value.")]
		[DefaultValue(-1)]
		public int Precision {
			set {
				if (precision != value) {
					SendPropertyChanging("Precision");
					precision = value;
					SendPropertyChanged("Precision");
				}
			}
			get {
				return precision;
			}
		}


		int scale;
		[Category("Specific")]
		[DisplayName("Scale")]
		[Description("The scale of the parameter value.")]
		[DefaultValue(-1)]
		public int Scale {
			set {
				if (scale != value) {
					SendPropertyChanging("Scale");
					scale = value;
					SendPropertyChanged("Scale");
				}
			}
			get {
				return scale;
			}
		}


		string value;
		[Browsable(false)]
		public string Value {
			// Unlike the other properties, assignment skips the equality check and raises no
			// change notifications.
			set {
				this.value = value;
			}
			get {
				return this.value;
			}
		}


		/// <summary>
		/// Plain field storage with no notifications; nothing here computes it from Type.
		/// </summary>
		StoragePrimitiveType storagePrimitiveType;
		[Browsable(false)]
		internal StoragePrimitiveType StoragePrimitiveType {
			set {
				storagePrimitiveType = value;
			}
			get {
				return storagePrimitiveType;
			}
		}

		string originalName;
		[Browsable(false)]
		internal string OriginalName {
			set {
				originalName = value;
			}
			get {
				return originalName;
			}
		}

		#endregion
	}

}
