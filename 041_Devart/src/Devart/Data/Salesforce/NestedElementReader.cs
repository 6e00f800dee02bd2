/*
 * Reads a child element nested inside a record's field, picked first by element index and then by
 * child index. An empty parent counts as a nil value.
 */
using Devart.Data.Internal.PartnerService;
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Devart.Data.Salesforce
{
	internal sealed class NestedElementReader : ElementReader
	{
		private int childIndex;

		internal NestedElementReader(int elementIndex, int childIndex)
			: base(elementIndex)
		{
			this.childIndex = childIndex;
		}

		internal sealed override bool IsNil(sObject record)
		{
			XmlElement xmlElement = record.Any[elementIndex];
			if (!xmlElement.IsEmpty)
			{
				// The child index counts every child node, so it must point at an element.
				xmlElement = (XmlElement)xmlElement.ChildNodes[childIndex];
				XmlAttribute xmlAttribute = xmlElement.Attributes["sf:nil"] ?? xmlElement.Attributes["xsi:nil"];
				if (xmlAttribute != null)
				{
					return Convert.ToBoolean(xmlAttribute.Value);
				}
				return false;
			}
			// An empty parent has no children to index, so the nested value is reported nil, which
			// matches GetText returning null.
			return true;
		}

		internal sealed override object GetText(sObject record)
		{
			XmlElement xmlElement = record.Any[elementIndex];
			if (!xmlElement.IsEmpty)
			{
				xmlElement = (XmlElement)xmlElement.ChildNodes[childIndex];
				return xmlElement.InnerText;
			}
			return null;
		}
	}
}
