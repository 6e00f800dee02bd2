using System;
using System.IO;
using System.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using Devart.Shell.ErrorReport;
using EntityDeveloper;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // Top level: the model's type is named in the code compiled from a template.
    public class CheckedModel : StoreModel
    {
        /// <summary>
        /// This validator reports the class names "Order" and "order", which differ only in case.
        /// </summary>
        protected override Validator CreateValidator() { return new StoreModelValidator(this); }
    }

    public class CheckedDescriptor : StoreDescriptor
    {
        private class CheckedActions : ModelActionProvider { }
        protected override ContextModel CreateContextModelInstance() { return new CheckedModel(); }
        protected override ModelActionProvider CreateActionProvider() { return new CheckedActions(); }
    }

    // Model > Validate and Model > Generate Code in the running program, on the active model.
    [Collection("Program")]
    public class ValidateGenerateTests
    {
        [Fact]
        public void Validate_ListsErrors_Generate_WritesTemplateOutput()
        {
            string file = Path.Combine(Path.GetTempPath(), "vg_" + Guid.NewGuid().ToString("N") + ".stm");
            string output = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(file) + ".txt");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new CheckedDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    // The template below names its output after this file, in the same temp
                    // folder. For example, vg_<guid>.stm gives vg_<guid>.txt.
                    model.FullFileName = file;
                    foreach (string name in new[] { "Order", "order" })
                    {
                        Class c = model.CreateNewClass();
                        model.AddClass(c);
                        c.Name = name;
                    }
                    // Sets the output extension to .txt, sends the text to the file named after
                    // the model, and writes the class count, "2 classes".
                    model.Settings.Templates.Add(new ModelTemplate(model)
                    {
                        Name = "Names", IsUsed = true,
                        TemplateText = "<#@ template language=\"C#\" #>\r\n<# output.Extension = \".txt\"; output.PushOutputRedirection(\"" +
                            Path.GetFileNameWithoutExtension(file) + "\"); #><#= model.Classes.Count #> classes<# output.PopOutputRedirection(); #>"
                    });
                    // Validate and Generate act on the active model, so the project and diagram
                    // must exist first.
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                    IErrorListService errors = ServiceManager.ErrorList;
                    // The error list is read by index, from 0 to Count - 1.
                    Assert.Contains(Enumerable.Range(0, errors.Count).Select(i => errors[i]), e => e.Category == ErrorCategory.Error && e.Description.StartsWith("The EntityType 'Shop.order' differs only in case"));

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    Assert.Equal("2 classes", File.ReadAllText(output));
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                });
            }
            finally
            {
                File.Delete(output);
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }

        // A generation error is shown and the program goes on: here a template writes text with no
        // output file name.
        [Fact]
        public void Generate_Error_IsShown_TheProgramGoesOn()
        {
            string file = Path.Combine(Path.GetTempPath(), "ge_" + Guid.NewGuid().ToString("N") + ".stm");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new CheckedDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    model.FullFileName = file;
                    // Writes "text" with no output redirection, so generation has no file name for
                    // it.
                    model.Settings.Templates.Add(new ModelTemplate(model) { Name = "NoName", IsUsed = true, TemplateText = "<#@ template language=\"C#\" #>\r\ntext" });
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Exception shown = null;
                    // Captures the reported exception instead of showing a dialog. Only reports
                    // that would show a message count.
                    UnhandledExceptionHelper.ReportDelegate = delegate(object sender, Exception ex, bool terminating, bool fatal, bool showMessage) { if (showMessage) shown = ex; };
                    WindowMessage.Run(mainForm, () => ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    Assert.Contains("the filename for generation result output is not defined", shown.Message);
                    // The project is still active after the error, so the program carried on.
                    Assert.NotNull(ModelProjectManager.Current.ActiveProject);
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                });
            }
            finally
            {
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }
    }
}
