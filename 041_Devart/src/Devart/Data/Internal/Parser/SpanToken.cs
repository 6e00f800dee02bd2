/*
 * Parser token located by line numbers into a shared line list plus offsets; its text is sliced
 * from those lines on first read and then cached.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace Devart.Data.Internal.Parser
{
	internal partial class SpanToken : CommonToken
	{
		public SpanToken(LineList lines, int type, int line, int start, int stop)
			: base(null, type, 0, start, stop)
		{
			this.lines = lines;
			this.startLine = line;
			this.endLine = line;
		}

		public SpanToken(LineList lines, int type, int startLine, int endLine, int start, int stop)
			: base(null, type, 0, start, stop)
		{
			this.lines = lines;
			this.startLine = startLine;
			this.endLine = endLine;
		}

		/// <summary>
		/// Hides rather than overrides the base Text, so code holding a CommonToken reference does
		/// not reach this getter.
		/// </summary>
		public new string Text
		{
			get
			{
				if(this.cachedText != null)
				{
					return this.cachedText;
				}
				return this.BuildText();
			}
		}

		public TextSpan Span
		{
			get
			{
				return new TextSpan(this.startColumn, this.startLine, this.endColumn, this.endLine);
			}
		}

		private string BuildText()
		{
			this.cachedText = string.Empty;
			for(var i = this.startLine; i <= this.endLine; i++)
			{
				var text = this.lines.GetLine(i);
				var startOffset = i == this.startLine ? this.GetStartOffset() : 0;
				// Only the first line starts at the start offset and only the last stops at the
				// end offset; middle lines are taken whole and joined with Environment.NewLine.
				var length = i == this.endLine ? this.GetEndOffset() - startOffset : text.Length - startOffset;
				this.cachedText = this.cachedText + text.Substring(startOffset, length) + (i < this.endLine ? System.Environment.NewLine : "");
			}
			return this.cachedText;
		}
	}
}
