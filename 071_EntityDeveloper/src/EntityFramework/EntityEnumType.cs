/*
 * An Entity Framework enum type that validates through StreamValidationCache, applies the same
 * extra naming rules as complex types, and maps its CLR underlying type onto an EntityDataType.
 * GetEquivalentOrmType returns that mapped value, and TypeName supplies the name used for code
 * generation.
 */
using System;
using EntityDeveloper.EntityFramework.Generator;
using System.ComponentModel;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFramework
{
	[DataContract(IsReference = true)]
	public class EntityEnumType : EnumType
	{
		#region Base class implementation

		protected override Validator CreateValidator()
		{
			return new StreamValidationCache(this);
		}

		public override void ValidateName(string name)
		{
			base.ValidateName(name);

			// Names starting with an underscore, or exactly equal to an EntityDataType member name
			// such as "Int64", are refused after the base checks have passed.
			if (name.StartsWith("_") || Array.IndexOf(Enum.GetNames(typeof(EntityDataType)), name) != -1)
			{
				throw new EDApplicationException(string.Format(
					"The value for the property '{0}' is not valid.", "Name"));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns the underlying type.
		/// </summary>
		[Browsable(false)]
		public EntityDataType EntityUnderlyingDataType
		{
			// Computed on every read from UnderlyingType, so any underlying type outside the
			// supported list makes this getter throw.
			get { return GetEntityDataType(UnderlyingType); }
		}

		/// <summary>
		/// Used at the code generation process.
		/// </summary>
		[Browsable(false)]
		public string TypeName
		{
			get
			{
				// Qualifies the name only when the enum's namespace differs from the model's
				// default. A detached enum with no Model always yields the bare Name.
				if (Model != null && NamespaceUsed != Model.GetDefaultNamespace())
					return BaseClass.GetFullName(Name, NamespaceUsed, "");

				return Name;
			}
		}
		#endregion

		#region Base class implementation

		public override object GetEquivalentOrmType()
		{
			// The ORM equivalent is the EntityDataType itself, so this throws for the same
			// unsupported underlying types.
			return EntityUnderlyingDataType;
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// Only the five signed and unsigned integral types listed below are supported. For
		/// example, UInt32 or any other type reaches the NotSupportedException.
		/// </summary>
		private EntityDataType GetEntityDataType(Type underlyingType)
		{
			if (underlyingType == typeof(SByte))
				return EntityDataType.SByte;

			if (underlyingType == typeof(byte))
				return EntityDataType.Byte;

			if (underlyingType == typeof(Int16))
				return EntityDataType.Int16;

			if (underlyingType == typeof(Int32))
				return EntityDataType.Int32;

			if (underlyingType == typeof(Int64))
				return EntityDataType.Int64;

			throw new NotSupportedException("underlyingType");
		}
		#endregion
	}
}
