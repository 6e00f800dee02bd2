/*
 * Treats a document as XML: it uses a "Code" primary view, UTF-8 as the default encoding and a
 * code editor outside Visual Studio. A new document is seeded with an XML declaration and kept
 * unmodified. Both "Text" and "Code" map to the Code view, and the XML file filter is listed
 * first.
 */
using System;
using System.Text;
using System.Collections;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	public class XmlDocument : TextDocument
	{
		public XmlDocument(string moniker, Encoding encoding, IHierarchy hierarchy, INode item, bool isNew)
			: base(moniker, encoding, hierarchy, item, "Code")
		{
			if (isNew)
			{
				((ITextEditor)views["Code"].Control).Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine;
				// The base constructor has already created the Code view's editor, and clearing
				// the modified flag afterwards keeps the seeded declaration from counting as an
				// edit.
				SetModified(false);
				IsNew = true;
			}
		}

		protected override TextEditorType EditorType
		{
			get
			{
				if (ServiceManager.Shell.IdeType != IdeType.VisualStudio)
					return TextEditorType.CodeEditor;
				else
					return base.EditorType;
			}
		}

		public override int ImageId
		{
			get { return 45; }
		}

		protected override Encoding DefaultEncoding
		{
			get { return Encoding.UTF8; }
		}

		public override string MapLogicalView(string viewName)
		{
			if (string.IsNullOrEmpty(viewName))
				return string.Empty;
			else if (viewName.Equals("Text", StringComparison.OrdinalIgnoreCase) || viewName.Equals("Code", StringComparison.OrdinalIgnoreCase))
				return "Code";
			else
				return string.Empty;
		}

		public override void GetFormatList(IList formatList, ref int currentFormatIndex)
		{
			base.GetFormatList(formatList, ref currentFormatIndex);
			// The base inserts the text filter at position 0, then the XML filter goes in front of
			// it, so index 0 selects XML.
			formatList.Insert(0, GlossaryRes.XmlFileFilter);
			currentFormatIndex = 0;
		}
	}
}
