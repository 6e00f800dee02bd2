/*
 * Template is an in-memory model of a parsed template, holding assembly references, imports,
 * includes, declared and extended properties, body nodes and function nodes, together with the
 * target language. WriteUnit drives a TemplateWriter through a fixed sequence. It writes the
 * imports, then the header, then the body nodes wrapped in the main method header and footer, then
 * the function nodes, and last the footer. TextNode is the simplest node and hands its literal
 * text to the writer.
 */
using System.Collections.Generic;
using System.Collections;
using EntityDeveloper.TypeResovler;


namespace EntityDeveloper.TemplateEngine
{
	public class Template
	{
        public IList<string> References
        {
            // ConvertAll builds a new list of each reference's FullPath, so adding to or removing
            // from the returned list leaves the template's references unchanged.
            get { return assemblyRefs.ConvertAll<string>(delegate(TempaleAssemblyReference a) { return a.FullPath; }); }
        }

        internal IList<TempaleAssemblyReference> AssemblyReferences
        {
            get { return assemblyRefs; }
        }

        public IList<string> Namespaces
        {
            // Like References, this returns a fresh list of import names rather than the stored
            // import nodes.
            get { return imports.ConvertAll<string>(delegate(ImportNoded i) { return i.Name; }); }
        }

        internal IList<ImportNoded> Imports
        {
            get { return imports; }
        }

        internal IList<IncludeNode> Includes
        {
            get { return includes; }
        }

        public IList<PropertyNode> Properties
        {
            get { return properties; }
        }

        public IList<PropertyNode> ExtendedProperties
        {
            get { return modelProperties; }
        }

        internal IList<TemplateNode> BodyNodes
        {
            get { return bodyNodes; }
        }

        internal IList<TemplateNode> FunctionNodes
        {
            get { return functionNodes; }
        }

        public ModelLanguage Language
        {
            get { return language; }
            set { language = value; }
        }

        List<TemplateNode> bodyNodes = new List<TemplateNode>();
        List<TemplateNode> functionNodes = new List<TemplateNode>();
        ModelLanguage language = ModelLanguage.Unknown;
        List<TempaleAssemblyReference> assemblyRefs = new List<TempaleAssemblyReference>();
        List<ImportNoded> imports = new List<ImportNoded>();
        List<IncludeNode> includes = new List<IncludeNode>();
        List<PropertyNode> properties = new List<PropertyNode>();
        List<PropertyNode> modelProperties = new List<PropertyNode>();
       
		/// <summary>
		/// The writer calls must stay in this order, because imports precede the header and the
		/// body is emitted inside the main method header and footer.
		/// </summary>
		internal void WriteUnit(TemplateWriter writer)
		{
			foreach (TemplateNode node in imports)
			{
				node.Write(writer);
			}

			writer.WriteHeader();

			writer.WriteMainMethodHeader();

			for(int i = 0;i<BodyNodes.Count;i++)
			{
				BodyNodes[i].Write(writer);
			}

			writer.WriteMainMethodFooter();

			// This finds the last index to write, stepping back past trailing nodes that are not
			// FunctionNode, and the loop stops at index 0. For [Function, Text, Text] the index
			// goes 2, then 1, then 0, so only the first node is written. An empty list gives -1,
			// so nothing is written.
			int FunctionNodesIndexLast = FunctionNodes.Count - 1;
			while (FunctionNodesIndexLast > 0 && FunctionNodesIndexLast >= 0 && !(FunctionNodes[FunctionNodesIndexLast] is FunctionNode))
			{
				--FunctionNodesIndexLast;
			}

			for (int i = 0; i <= FunctionNodesIndexLast; i++)
			{
				FunctionNodes[i].Write(writer);
			}

			writer.WriteFooter();
		}
	}

	internal class TextNode : TemplateNode
	{

		string text;

		public TextNode(string str)
		{
			text = str;
		}
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public override void Write(TemplateWriter writer)
		{
			writer.WriteText(Text);
		}
	}
}
