/*
 * Compiles a template into an in-memory assembly. Compile picks the C# or VB subclass from the
 * template language. CompileInternal gives that subclass's writer the parameters and extra
 * references, lets the template write its source through the writer, gathers the reference
 * assemblies and compiles the text with the subclass's CodeDOM provider. Compile errors are
 * gathered into one message and thrown; warnings are left out.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EntityDeveloper.TemplateEngine
{
  internal abstract class TemplateCompiller
  {
    /// <summary>
    /// Left null here; the C# and VB overrides of CodeDomProvider create and cache it on first use.
    /// </summary>
    protected CodeDomProvider codeDomProvider;

    protected TemplateCompiller()
    {
    }

    public static Assembly Compile(Template template, TemplateParameter[] parameters, TemplateReference[] references)
    {
      TemplateCompiller compiller;

      switch (template.Language)
      {
        case ModelLanguage.CS:
          compiller = new CSharpTemplateCompiller();
          break;
        case ModelLanguage.VB:
          compiller = new VBTemplateCompiller();
          break;
        default:
          throw new NotSupportedException("Language is not supported.");
      }
      // A new compiler object is made on each call, so the cached provider lasts for one
      // compilation.
      return compiller.CompileInternal(template, parameters, references);
    }

    protected virtual CodeDomProvider CodeDomProvider
    {
      get
      {
        return codeDomProvider;
      }
    }

    protected Dictionary<string, string> ProviderOptions
    {
      get
      {
        Dictionary<string, string> options = new Dictionary<string, string>();
        // Runs on CLR 4 or later request the v4.0 compiler and older runtimes request v3.5; a new
        // dictionary is built on each read.
        if (Environment.Version.Major >= 4)
        {
          options.Add("CompilerVersion", "v4.0"); 
        }
        else
        {
          options.Add("CompilerVersion", "v3.5"); 
        }
        return options;
      }
    }

    protected abstract TemplateWriter GetTemplateWriter();

    protected Assembly CompileInternal(Template template, TemplateParameter[] parameters, TemplateReference[] additionalReferences)
    {
      StringBuilder source = new StringBuilder();
      TemplateWriter writer = GetTemplateWriter();
      if (parameters != null)
      { 
        // The writer lists must be filled before WriteUnit, because the writer's header reads them
        // while it writes.
        writer.Parameters.AddRange(parameters);
      }
      if (additionalReferences != null)
      {
        writer.AdditionalReferences.AddRange(additionalReferences);
      }
      template.WriteUnit(writer);
      List<string> assemblies = new List<string>();
      // The locations of the assemblies that hold Object, Uri and IDbConnection are always
      // referenced.
      assemblies.Add(typeof (Object).Assembly.Location);
      assemblies.Add(typeof (Uri).Assembly.Location);
      assemblies.Add(typeof(IDbConnection).Assembly.Location);
      

      string path;

      foreach (TempaleAssemblyReference reference in template.AssemblyReferences)
      {
        path = reference.FullPath;
        // A reference such as MyLib gets .dll appended, so it matches MyLib.dll if that is already
        // in the list. The duplicate check compares exact strings.
        if (!path.EndsWith(".dll"))
        {
          path += ".dll";
        }
        if (!assemblies.Contains(path))
        {
          assemblies.Add(path);
        }
      }

      if (parameters != null)
      {
        foreach (TemplateParameter parameter in parameters)
        {
          // Each parameter's type assembly is referenced so that the field declared with its
          // TypeName can compile.
          if (!assemblies.Contains(parameter.TypeAssembly))
          {
            assemblies.Add(parameter.TypeAssembly);
          }
        }
      }

      if (additionalReferences != null)
      {
        foreach (TemplateReference reference in additionalReferences)
        {
          if (!string.IsNullOrEmpty(reference.AssemblyFile) && !assemblies.Contains(reference.AssemblyFile))
          {
            assemblies.Add(reference.AssemblyFile);
          }
        }
      }

      {
        CompilerResults compiledResult;
        CompilerParameters cp = new CompilerParameters(assemblies.ToArray(), null, true);
        cp.TreatWarningsAsErrors = false;
        cp.GenerateExecutable = false;
        cp.IncludeDebugInformation = false;
        cp.GenerateInMemory = true;
      
        string t = writer.ToString();

        if (cp.IncludeDebugInformation)
        {
          cp.CompilerOptions = "/debug:pdbonly";
          string tempFile = Path.GetTempFileName();
          File.WriteAllText(tempFile, t);
          compiledResult = CodeDomProvider.CompileAssemblyFromFile(cp, tempFile);
        }
        else
        {
          compiledResult = CodeDomProvider.CompileAssemblyFromSource(cp, t);
        }

        if (compiledResult.Errors.HasErrors)
        {
          StringBuilder builder = new StringBuilder("Error List:\r\n");
          foreach (CompilerError error in compiledResult.Errors)
          {
            // Each error adds one line of the form error : text; warnings are skipped.
            if (!error.IsWarning)
            {
              builder.AppendLine("error : " + error.ErrorText);
            }
          }
          throw new EDApplicationException(string.Format("An error occurred during an attempt to compile the template.\r\n{0}", builder.ToString()));
        }
        else
        {
          return compiledResult.CompiledAssembly;
        }
      }

    }
  }
}
