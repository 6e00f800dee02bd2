using VelneNo.Syntax.LanguageSchema;

namespace VelneNo.Syntax.Parsers;

internal class RecursiveNodeParser : SyntaxParserBase
{
    public RecursiveNodeParser(bool caseSensitive, QTokenCategory tokenCategory)
        :base(caseSensitive, tokenCategory)
    {
            
    }

    protected override bool ShouldSkip(QToken token)
    {
        return base.ShouldSkip(token) || (token.Category == null);
    }

    protected override QToken ResolveReplacement(QTokenCategory tokenCategory, QToken parentToken)
    {
        if (ReferenceEquals(parentToken, this.GetLanguage().TextCategory))
            return tokenCategory.TextToken();

        return base.ResolveReplacement(tokenCategory, parentToken);
    }

    protected override void VisitNode(QBaseToken baseToken, QToken token, string textCurrent, TokenPosition position)
    {
        base.VisitNode(baseToken, token, textCurrent, position);

        if ((token.Attributes & QTokenAttributeDefined.Template) != 0)
            this.ParseTemplateToken(baseToken, token, textCurrent, position);

        if (token.Type == QTokenType.List && token.IsLeaf)
        {
            foreach (QToken t2 in token.Tokens)
                this.VisitNode(baseToken, t2, textCurrent, position);
        }
    }
}
