/*
 * Compiles VB templates: the shared compile step gets a VB writer here and a VB CodeDOM provider,
 * created once per compiler instance with the version-selected provider options.
 */
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;

namespace EntityDeveloper.TemplateEngine
{
  internal class VBTemplateCompiller : TemplateCompiller
  {
    public VBTemplateCompiller()
    {
    }

    protected override TemplateWriter GetTemplateWriter()
    {
      return new VBTemplateWriter();
    }

    protected override CodeDomProvider CodeDomProvider
    {
      get
      {
        if (codeDomProvider == null)
        {
          codeDomProvider = new VBCodeProvider(ProviderOptions);
        }
        return codeDomProvider;
      }
    }

  }


}
