/*
 * Helpers for building LINQ expression trees and resolving types by name. GetDefaultValue returns
 * a boxed zero of the exact primitive type for each listed TypeCode; other types get a value-type
 * default or null. ConvertExpression avoids stacking casts by reusing the operand of an existing
 * Convert node. GetFakeType returns a FakeType reporting the requested name when Type.GetType
 * fails. IsSubclassOf compares full names up the base-type chain, so it also matches the starting
 * type itself.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace EntityDeveloper {
	public static class TypeHelpers {
		public static Object GetDefaultValue(Type type) {
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean:
					return false;
				case TypeCode.Byte:
					return (Byte)0;
				case TypeCode.Char:
					return '\0';
				case TypeCode.DateTime:
					return DateTime.MinValue;
				case TypeCode.Decimal:
					return (decimal)0;
				case TypeCode.Double:
					return (Double)0;
				case TypeCode.Int16:
					return (Int16)0;
				case TypeCode.Int32:
					return (Int32)0;
				case TypeCode.Int64:
					return (Int64)0;
				case TypeCode.SByte:
					return (SByte)0;
				case TypeCode.Single:
					return (Single)0;
				case TypeCode.UInt16:
					return (UInt16)0;
				case TypeCode.UInt32:
					return (UInt32)0;
				case TypeCode.UInt64:
					return (UInt64)0;
				default:
					// Enums never reach this line, because GetTypeCode reports their underlying
					// type: an int-based enum yields a boxed Int32 0, not an enum value.
					// Nullable<T> gives null here, and string (TypeCode.String) is not a value
					// type, so it also gives null.
					return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		public static Expression NotNullConstant(object value) {
			if (value == null) return null;
			return Expression.Constant(value);
		}

		public static Expression ConvertExpression(Expression expression, Type type) {
			Type expType = expression.Type;
			// Both checks must hold, so a struct expression targeted at object still gets an
			// explicit Convert (boxing) node.
			if (type.IsAssignableFrom(expType) && (type.IsValueType == expType.IsValueType))
				return expression;

			if (expression.NodeType == ExpressionType.Convert)
				return ConvertExpression(((UnaryExpression)expression).Operand, type);

			return Expression.Convert(expression, type);
		}

		public static Type MakeNullable(Type type) {
			if (type.IsValueType && Nullable.GetUnderlyingType(type) == null) return typeof(Nullable<>).MakeGenericType(type);
			else return type;
		}

		public static Type GetFakeType(string typeName) {
			var type = Type.GetType(typeName);
			if (type == null)
				type = new FakeType(typeName);

			return type;
		}
	}

	internal sealed class FakeType : TypeDelegator {
		private string typeName;
		public FakeType(string typeName)
			: base(typeof(object)) {
			this.typeName = typeName;
		}

		public override Type DeclaringType {
			get {
				return null;

			}
		}

		public override string Name {
			get {
				return typeName;
			}
		}

		public override string FullName {
			get {
				return typeName;

			}
		}
	}

	public static class ReflectionExtensions {
		public static bool IsSubclassOf(this Type currentType, string targetTypeName) {
			while (currentType != null) {
				if (currentType.FullName == targetTypeName)
					return true;

				currentType = currentType.BaseType;
			}
			return false;
		}
	}
}
