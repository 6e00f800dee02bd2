/*
 * Stores one member of an entity class as plain fields behind accessors, and converts class
 * inheritance modifiers between enum values and their names. ClassMember enforces no rules between
 * its fields, so whatever a caller sets is returned unchanged. The extension class builds its name
 * list once from the enum's declared names and uses a name's list position as its enum value.
 * Parsing and printing therefore agree only while the enum members are numbered 0, 1, 2 in
 * declaration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
    /// <summary>
    /// Holds a class member read from the model. Plain getters and setters with no validation.
    /// Members default to New, as a navigation property is made and as the writer leaves it out.
    /// </summary>
    internal class ClassMember : AttributedModelObject
    {
        /// <summary>
        /// Null until SetOwnerClass is called.
        /// </summary>
        private EntityClass _ownerClass;

        private string _name;
        private string _typeName;
        private string _label;
        private string _defaultValue;
        private string _summary;
        private Documentation _documentation;

        private MemberAccess _getter;
        private MemberAccess _setter;
        private MemberInheritanceModifier _inheritanceModifier = MemberInheritanceModifier.New;

        private string _identifier;

        public EntityClass GetOwnerClass()
        {
            return _ownerClass;
        }

        public void SetOwnerClass(EntityClass ownerClass)
        {
            _ownerClass = ownerClass;
        }

        public override string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string GetTypeName()
        {
            return _typeName;
        }

        public void SetTypeName(string typeName)
        {
            _typeName = typeName;
        }

        public string GetLabel()
        {
            return _label;
        }

        public void SetLabel(string label)
        {
            _label = label;
        }

        public string GetDefaultValue()
        {
            return _defaultValue;
        }

        public void SetDefaultValue(string defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public string GetSummary()
        {
            return _summary;
        }

        public void SetSummary(string summary)
        {
            _summary = summary;
        }

        public Documentation GetDocumentation()
        {
            return _documentation;
        }

        public void SetDocumentation(Documentation documentation)
        {
            _documentation = documentation;
        }

        public MemberAccess Getter
        {
            get { return _getter; }
            set { _getter = value; }
        }

        public MemberAccess Setter
        {
            get { return _setter; }
            set { _setter = value; }
        }

        public MemberInheritanceModifier InheritanceModifier
        {
            get { return _inheritanceModifier; }
            set { _inheritanceModifier = value; }
        }

        public string GetIdentifier()
        {
            return _identifier;
        }

        public void SetIdentifier(string identifier)
        {
            _identifier = identifier;
        }
    }

    internal static class ClassInheritanceModifierExtensions
    {
        /// <summary>
        /// Filled once by the static initializer from Enum.GetNames, which returns names ordered by
        /// underlying value; an index is cast straight back to the enum, so position and value
        /// match only for contiguous zero-based members.
        /// </summary>
        private static List<string> _classInheritanceModifiers =
            new List<string>(Enum.GetNames(typeof(ClassInheritanceModifier)));

        /// <summary>
        /// Accepts just None, Abstract and Sealed and returns the enum's own name for them; any
        /// other value, including an undefined number cast to the enum, raises
        /// NotSupportedException.
        /// </summary>
        public static string ToModifierName(this ClassInheritanceModifier inheritanceModifier)
        {
            switch (inheritanceModifier)
            {
                case ClassInheritanceModifier.None:
                case ClassInheritanceModifier.Abstract:
                case ClassInheritanceModifier.Sealed:
                    return inheritanceModifier.ToString();
            }

            throw new NotSupportedException(string.Format("Unsupported InheritanceModifier: '{0}'", inheritanceModifier.ToString()));
        }

        /// <summary>
        /// Matching is exact and case-sensitive, because List.Contains uses ordinal string
        /// equality: "Sealed" parses, while "sealed" and null throw InvalidCastException.
        /// </summary>
        public static ClassInheritanceModifier ParseModifier(string inheritanceModifier)
        {
            if (_classInheritanceModifiers.Contains(inheritanceModifier))
                return (ClassInheritanceModifier)_classInheritanceModifiers.IndexOf(inheritanceModifier);

            throw new InvalidCastException(string.Format("'{0}' is not a valid InheritanceModifier", inheritanceModifier));
        }

        /// <summary>
        /// Non-throwing form of ParseModifier; result is None whenever false is returned, so a
        /// caller must check the return value to tell a failed parse from a real None.
        /// </summary>
        public static bool TryParseModifier(string inheritanceModifier, out ClassInheritanceModifier result)
        {
            result = ClassInheritanceModifier.None;
            if (_classInheritanceModifiers.Contains(inheritanceModifier))
            {
                result = (ClassInheritanceModifier)_classInheritanceModifiers.IndexOf(inheritanceModifier);
                return true;
            }
            return false;
        }
    }
}
