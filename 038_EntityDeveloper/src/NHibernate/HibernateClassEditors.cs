/*
 * Property-grid support for class settings: a converter that gives a nullable bool a third
 * "Default" choice, and an editor that opens the join-tables dialog for classes that permit joins.
 * Both read the edited object from the descriptor context's Instance.
 */
using System;

using Devart.ObjectModel;
using EntityDeveloper.Common;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.Common.UI;
using EntityDeveloper.Common.Utils;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Offers null, false and true as the standard values, where null means falling back to the
    /// model-level default.
    /// </summary>
    internal class NullableBoolConverter : BooleanConverter
    {
        public NullableBoolConverter()
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Any text starting with "Default" maps to null, so the displayed form "Default
            // (True)" also parses back to null.
            if (value is string && ((string)value).StartsWith("Default"))
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value == null)
            {
                // The suffix shows the model's DefaultLazy, e.g. "Default (False)". With no
                // context or no model found, the text is just "Default".
                string defaultStringValue = "Default";

                if (context != null)
                {
                    HibernateContextModel model = DefaultableEnumConverter.FindContextModel(context.Instance);
                    if (model != null)
                        defaultStringValue += string.Format(" ({0})", model.DefaultLazy);
                }
                return defaultStringValue;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new bool?[] { null, false, true });
        }
    }

    internal class JoinTablesEditor : UITypeEditor
    {
        public JoinTablesEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                HibernateClass hibernateClass = context.Instance as HibernateClass;
                // Classes that do not allow a join get no editor button, so EditValue is reached
                // only for classes that do.
                if (hibernateClass != null && hibernateClass.AllowsJoin())
                    return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            HibernateClass hibernateClass = (HibernateClass)context.Instance;
            HibernateJoinTablesFrame frame = new HibernateJoinTablesFrame();
            frame.Class = hibernateClass;
            Services.GetDialogProvider(hibernateClass.Model).ShowDialog(frame, "Join Tables edit", true);
            // Returns the class's JoinTables after the modal dialog closes, so the grid sees the
            // collection the frame worked on.
            return hibernateClass.JoinTables;
        }
    }
}
