using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.TemplateEngine;
using Xunit;

namespace Backend.Tests.Core
{
    // A model without ORM objects: the templates here only receive it as their "model" variable.
    public class TemplateTestModel : ContextModel
    {
        public override Class CreateNewClass() { throw new NotSupportedException(); }
        public override Property CreateNewProperty() { throw new NotSupportedException(); }
        public override Association CreateNewAssociation() { throw new NotSupportedException(); }
        public override Inheritance CreateNewInheritance() { throw new NotSupportedException(); }
        public override Method CreateNewMethod() { throw new NotSupportedException(); }
        public override MethodParameter CreateNewMethodParameter() { throw new NotSupportedException(); }
        public override ComplexType CreateNewComplexType() { throw new NotSupportedException(); }
        public override EnumType CreateNewEnumType() { throw new NotSupportedException(); }
        public override ModelSettings CreateModelSettings() { throw new NotSupportedException(); }
    }

    [Collection("Program")]
    public class TemplatesTests
    {
        private static List<OutputFile> Translate(string text)
        {
            ContextModel model = new TemplateTestModel();
            ModelTemplate template = new ModelTemplate(model) { Name = "Test", TemplateText = text };
            // The compiled template needs a reference to the assembly that defines OutputFile and
            // the output object.
            List<TemplateReference> references = new List<TemplateReference> { new TemplateReference("EntityDeveloper.TemplateEngine", typeof(OutputFile).Assembly.Location) };
            return ModelActionProvider.TranslateTemplates(model, references, new[] { template });
        }

        [Fact]
        public void TemplateWritesTwoFiles()
        {
            List<OutputFile> files = Translate(
                "<#@ template language=\"C#\" #>\r\n<#@ assembly name=\"System.Core\" #>\r\n<#@ import namespace=\"System.Linq\" #>\r\n" +
                "<# output.Extension = \".txt\"; output.PushOutputRedirection(\"First\"); #>Hello <#= Greeting() #>!<# output.PopOutputRedirection(); #>" +
                "<# output.PushOutputRedirection(\"Second\"); foreach (int i in Enumerable.Range(1, 3)) { #><#= i #>;<# } output.PopOutputRedirection(); #>" +
                "<#+ string Greeting() { return model.Classes.Count == 0 ? \"world\" : \"?\"; } #>");
            // The entry with the empty name comes first. Each Push/Pop pair adds a file named
            // after the pushed name plus the ".txt" extension.
            Assert.Equal(new[] { "", "First.txt", "Second.txt" }, files.Select(f => f.FileName).ToArray());
            Assert.Equal("Hello world!", files[1].Source.ToString());
            Assert.Equal("1;2;3;", files[2].Source.ToString());
        }

        [Fact]
        public void StatementEndingInACommentKeepsTheTextAfterIt()
        {
            // The "// greeting" line comment must not swallow the code generated after the block,
            // or "Hello" would be lost.
            List<OutputFile> files = Translate("<#@ template language=\"C#\" #>\r\n<# output.Extension = \".txt\"; output.PushOutputRedirection(\"Out\"); // greeting #>Hello<# output.PopOutputRedirection(); #>");
            Assert.Equal("Hello", files[1].Source.ToString());
        }

        [Fact]
        public void OutdentKeepsTheRemainingIndent()
        {
            List<OutputFile> files = Translate("<#@ template language=\"C#\" #>\r\n<# output.Extension = \".txt\"; output.PushOutputRedirection(\"Out\"); output.Indent = 1; #>a\r\n<# output.Indent = 2; #>b\r\n<# output.Indent = 1; #>c<# output.PopOutputRedirection(); #>");
            // One indent level is four spaces: 1 gives 4, 2 gives 8, and going back to 1 gives 4
            // again.
            Assert.Equal("    a\r\n        b\r\n    c", files[1].Source.ToString());
        }

        [Fact]
        public void CompileErrorIsReported()
        {
            // Assigning a string to an int fails to compile, which must surface as an
            // EDApplicationException carrying the compiler errors.
            EDApplicationException e = Assert.Throws<EDApplicationException>(() => Translate("<#@ template language=\"C#\" #>\r\n<# int count = \"none\"; #>"));
            Assert.Contains("An error occurred during an attempt to compile the template.", e.Message);
            Assert.Contains("error : ", e.Message);
        }

        [Fact]
        public void UnclosedBlockMakesTemplateInvalid()
        {
            // The expression block "<#= 1 " is never closed.
            EDApplicationException e = Assert.Throws<EDApplicationException>(() => Translate("<#@ template language=\"C#\" #>\r\nText <#= 1 "));
            Assert.Equal("The template 'Test' is not valid.", e.Message);
        }
    }
}
