/*
 * Filters the members a property grid shows when a DataAccessProperty is expanded. It takes the
 * base converter's descriptors and drops each one whose PropertyKindAttribute shares no flag with
 * the property's Kind. It also drops JoinTable unless the parent class allows joins, and drops
 * Column in every case. The remaining descriptors keep their original order.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Diagnostics;
using EntityDeveloper.Orm;
using EntityDeveloper.Common.Design;

namespace EntityDeveloper.DataAccess
{
    public class DataAccessPropertyConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // value is cast directly, so any object other than a DataAccessProperty throws
            // InvalidCastException.
            DataAccessProperty property = (DataAccessProperty)value;
            DataAccessPropertyKind propertyKind = property.Kind;
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
            List<PropertyDescriptor> propertyList = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor propertyDescriptor in properties)
            {
                bool skipped = false;
                foreach (object attr in propertyDescriptor.Attributes)
                {
                    PropertyKindAttribute kindAttribute = attr as PropertyKindAttribute;
                    if (kindAttribute != null)
                    {
                        // Kinds act as bit flags and a descriptor stays if any bit matches; for
                        // example, an attribute kind of 0b0110 against a property kind of 0b0010
                        // gives 0b0010, so it is kept. A descriptor without the attribute is not
                        // skipped by this test.
                        if ((kindAttribute.Kind & propertyKind) == 0)
                        {
                            skipped = true;
                            break;
                        }
                    }
                }

                if (!skipped && propertyDescriptor.Name == "JoinTable")
                {
                    DataAccessClass parentClass = property.ParentClass as DataAccessClass;
                    // JoinTable is hidden when the parent is not a DataAccessClass, because the
                    // as-cast then yields null, or when AllowsJoin returns false.
                    if (parentClass == null || !parentClass.AllowsJoin())
                    {
                        skipped = true;
                    }
                }

                // Column is hidden regardless of kind or parent.
                if (!skipped && propertyDescriptor.Name == "Column")
                {
                    skipped = true;
                }

                if (!skipped)
                {
                    propertyList.Add(propertyDescriptor);
                }
            }

            return new PropertyDescriptorCollection(propertyList.ToArray());
        }
    }
}
