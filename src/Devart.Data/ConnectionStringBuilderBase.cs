using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;

namespace Devart.Common
{
    // The base of the providers' connection-string builders: the typed properties of a builder write their
    // keyword into the string through WriteKeyword(); the initialization and run-once commands live here.
    public abstract class ConnectionStringBuilderBase : DbConnectionStringBuilder
    {
        /// <summary>
        /// Neither field is ever null; every setter replaces null with "".
        /// </summary>
        internal string initializationCommand = "";
        internal string runOnceCommand = "";
        private Hashtable propertyDescriptors;

        public virtual bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool loginOnly)
        {
            return base.EquivalentTo(connectionStringBuilder);
        }

        // A bool or int keyword; the value is written as text.
        internal void WriteKeyword(string keyword, bool value)
        {
            // bool.ToString writes "True" or "False", which ToBooleanValue reads back
            // case-insensitively.
            base[keyword] = value.ToString();
        }

        internal void WriteKeyword(string keyword, int value)
        {
            // The invariant culture keeps the text parseable by ToInt32Value under any current
            // culture.
            base[keyword] = value.ToString(CultureInfo.InvariantCulture);
        }

        internal void WriteKeyword(string keyword, string value)
        {
            // Null becomes "", which keeps the keyword in the string; DbConnectionStringBuilder
            // removes a keyword set to null.
            base[keyword] = value ?? "";
        }

        // A keyword's value written into the string as text.
        protected void SetValue(string keyword, object value)
        {
            // Bools are written as "True" or "False", the same as WriteKeyword. Other values take
            // their invariant text, and null is written as "".
            base[keyword] = value is bool ? value.ToString() : ValueConverter.ToStringValue(value);
        }

        protected static string ConvertToString(object value) { return ValueConverter.ToStringValue(value); }
        protected static bool ConvertToBoolean(object value) { return ValueConverter.ToBooleanValue(value); }
        protected static int ConvertToInt32(object value) { return ValueConverter.ToInt32Value(value); }

        // The property descriptors are built again on the next request.
        internal void ResetPropertyDescriptors()
        {
            propertyDescriptors = null;
        }

        internal void SetInitializationCommand(string value)
        {
            // The keyword is written before the field, so a throwing write leaves the field
            // unchanged.
            WriteKeyword("Initialization Command", value);
            initializationCommand = value ?? "";
        }

        internal void SetRunOnceCommand(string value)
        {
            WriteKeyword("Run Once Command", value);
            runOnceCommand = value ?? "";
        }

        internal string GetInitializationCommand()
        {
            return initializationCommand;
        }

        // The two commands under the names the builders give them.
        public string InitializationCommand
        {
            get { return initializationCommand; }
            set { SetInitializationCommand(value); }
        }

        public string RunOnceCommand
        {
            get { return runOnceCommand; }
            set { SetRunOnceCommand(value); }
        }

        /// <summary>
        /// These setters change only the field, not the string, so the keyword and the field can
        /// differ after they run.
        /// </summary>
        internal string initializationCommandInternal
        {
            get { return initializationCommand; }
            set { initializationCommand = value ?? ""; }
        }

        internal string runOnceCommandInternal
        {
            get { return runOnceCommand; }
            set { runOnceCommand = value ?? ""; }
        }

        internal string GetRunOnceCommand()
        {
            return runOnceCommand;
        }

        protected override void GetProperties(Hashtable propertyDescriptors)
        {
            base.GetProperties(propertyDescriptors);
        }

        // Typed reads of a keyword for builders that keep their values in the string itself.
        protected string GetString(string keyword, string defaultValue)
        {
            object value;
            // A missing keyword gives the default. A value that is present must convert, or the
            // conversion throws; "maybe" for a bool is one such case.
            return base.TryGetValue(keyword, out value) ? ValueConverter.ToStringValue(value) : defaultValue;
        }

        protected int GetInt(string keyword, int defaultValue)
        {
            object value;
            return base.TryGetValue(keyword, out value) ? ValueConverter.ToInt32Value(value) : defaultValue;
        }

        protected bool GetBool(string keyword, bool defaultValue)
        {
            object value;
            return base.TryGetValue(keyword, out value) ? ValueConverter.ToBooleanValue(value) : defaultValue;
        }
    }

    // A builder property that the designer shows under its keyword.
    internal class ConnectionStringPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type componentType;
        private readonly Type propertyType;
        private readonly bool isReadOnly;
        private readonly string propertyName;
        private bool isRedirected;

        public ConnectionStringPropertyDescriptor(string propertyName, Type componentType, Type propertyType, bool isReadOnly, Attribute[] attributes)
            : base(propertyName, attributes)
        {
            this.propertyName = propertyName;
            this.componentType = componentType;
            this.propertyType = propertyType;
            this.isReadOnly = isReadOnly;
        }

        internal void SetIsRedirected(bool redirected)
        {
            isRedirected = redirected;
        }

        private bool browsable = true;

        internal void SetIsBrowsable(bool value)
        {
            browsable = value;
        }

        /// <summary>
        /// The property shows only when both this flag and its attributes allow it.
        /// </summary>
        public override bool IsBrowsable { get { return browsable && base.IsBrowsable; } }

        public override Type ComponentType { get { return componentType; } }
        public override bool IsReadOnly { get { return isReadOnly; } }
        public override Type PropertyType { get { return propertyType; } }

        public override bool CanResetValue(object component)
        {
            // The keyword is the DisplayName, and the value can be reset only while that keyword
            // is in the string.
            return ((DbConnectionStringBuilder)component).ShouldSerialize(DisplayName);
        }

        public override object GetValue(object component)
        {
            // Passing true bypasses the builder's ICustomTypeDescriptor, which supplies
            // descriptors like this one. The call reaches the reflected property instead of coming
            // back here.
            return TypeDescriptor.GetProperties(component, true)[propertyName].GetValue(component);
        }

        public override void ResetValue(object component)
        {
            ((DbConnectionStringBuilder)component).Remove(DisplayName);
        }

        public override void SetValue(object component, object value)
        {
            TypeDescriptor.GetProperties(component, true)[propertyName].SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return ((DbConnectionStringBuilder)component).ShouldSerialize(DisplayName);
        }
    }
}
