/*
 * Interfaces for XML trees used by the converters. IXmlNode exposes node type, local name,
 * children, attributes and parent, and can append a child. The attribute, declaration and
 * container interfaces add members specific to those node kinds. IXmlBuilder is itself a node; it
 * creates each node kind and opens elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Newtonsoft.Json.Converters
{
	internal interface IXmlAttributeNode : IXmlNode
	{
		string NamespaceUri
		{
			get;
		}

		string Prefix
		{
			get;
		}

		string Namespace
		{
			get;
		}

		string Value
		{
			get;
		}
	}

	internal interface IXmlNode
	{
		XmlNodeType NodeType
		{
			get;
		}

		string LocalName
		{
			get;
		}

		IList<IXmlNode> ChildNodes
		{
			get;
		}

		IList<IXmlNode> Attributes
		{
			get;
		}

		IXmlNode ParentNode
		{
			get;
		}

		IXmlNode AppendChild(IXmlNode newChild);
	}

	internal interface IXmlDeclarationNode : IXmlNode
	{
		string Version
		{
			get;
		}

		/// <summary>
		/// Version is read-only, but encoding and standalone can only be set.
		/// </summary>
		void SetEncoding(string value);

		void SetStandalone(string value);
	}

	internal interface IXmlContainerNode : IXmlNode
	{
		void AddChild(IXmlNode child);

		string ResolvePrefix(string namespaceUri);

		bool IsEmpty
		{
			get;
		}
	}

	internal interface IXmlBuilder : IXmlNode
	{
		IXmlNode CreateElement(string name);

		IXmlNode CreateAttribute(string name);

		IXmlNode CreateTextNode(string text);

		IXmlNode CreateCommentNode(string text);

		IXmlNode CreateCDataSection(string data);

		IXmlNode CreateDeclaration(string version, string encoding, string standalone, string extra);

		IXmlNode CreateProcessingInstruction(string target, string data);

		/// <summary>
		/// The Begin methods return a container, while the Create methods return plain nodes;
		/// CurrentContainer exposes the container being filled.
		/// </summary>
		IXmlContainerNode BeginElement(string name);

		IXmlContainerNode BeginElementNs(string qualifiedName, string namespaceUri);

		IXmlNode CreateDocumentType(string name, string value);

		IXmlContainerNode CurrentContainer
		{
			get;
		}
	}
}
