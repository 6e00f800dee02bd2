/*
 * Reads one field of a record by its position in the record's Any array: the field's text, and
 * whether it has a nil marker.
 */
using Devart.Data.Internal.PartnerService;
using System;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce
{
	internal class ElementReader
	{
		protected readonly int elementIndex;

		internal ElementReader(int elementIndex)
		{
			this.elementIndex = elementIndex;
		}

		internal virtual object GetText(sObject record)
		{
			return record.Any[elementIndex].InnerText;
		}

		internal virtual bool IsNil(sObject record)
		{
			XmlElement xmlElement = record.Any[elementIndex];
			// The sf-prefixed attribute is checked before the xsi one; with neither, the field is
			// not nil.
			XmlAttribute xmlAttribute = xmlElement.Attributes["sf:nil"] ?? xmlElement.Attributes["xsi:nil"];
			if (xmlAttribute != null)
			{
				return Convert.ToBoolean(xmlAttribute.Value);
			}
			return false;
		}
	}
}
