using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.ErrorReport;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class DocumentsTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "docs_" + Guid.NewGuid().ToString("N"));

        private string TempFile(string name, string text)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static IDocumentWindow Open(string path)
        {
            return ServiceManager.UIShell.OpenEditor(path, null, Guid.Empty, null, null, null);
        }

        private static string EditorText(IDocument document)
        {
            return ((ITextEditor)document.Window.ActiveView.Control).Text;
        }

        // Answers the next save prompt as a user would and collects the items it lists, each only if its row
        // shows drawn text (a pixel unlike the row's background in the row's upper half).
        private static List<string> AnswerSavePrompt(DialogResult answer)
        {
            List<string> listed = new List<string>();
            EventHandler idle = null;
            idle = delegate
            {
                SavePromptForm form = Application.OpenForms.OfType<SavePromptForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                Application.Idle -= idle;
                DevExpress.XtraEditors.ListBoxControl list = form.Controls.OfType<DevExpress.XtraEditors.ListBoxControl>().Single();
                using (Bitmap shot = new Bitmap(list.Width, list.Height))
                {
                    list.DrawToBitmap(shot, new Rectangle(Point.Empty, list.Size));
                    foreach (SaveItem item in form.GetSelectedItems())
                    {
                        Rectangle row = list.GetItemRectangle(list.Items.IndexOf(item));
                        if (Enumerable.Range(row.Left, row.Width).Any(x => Enumerable.Range(row.Top, row.Height / 2).Any(y => shot.GetPixel(x, y) != shot.GetPixel(row.Right - 1, row.Top))))
                            listed.Add(item.ToString());
                    }
                }
                form.DialogResult = answer;
            };
            Application.Idle += idle;
            return listed;
        }

        [Fact]
        public void TextFile_OpensEditsSavesAndReopens()
        {
            string path = TempFile("note.txt", "hello");
            ShellRunner.Run(mainForm =>
            {
                IDocument document = Open(path).Document;
                Assert.IsType<TextDocument>(document);
                Assert.Equal("hello", EditorText(document));
                ((ITextEditor)document.Window.ActiveView.Control).AppendText(" world");
                Assert.True(document.Modified);
                Assert.Equal("note.txt*", document.Window.Caption);

                ServiceManager.Commands.InvokeCommand("Save", "Standard", null);
                Assert.Equal("note.txt", document.Window.Caption);
                Assert.Equal("hello world", File.ReadAllText(path));

                ServiceManager.Commands.InvokeCommand("Close", "Standard", null);
                Assert.Empty(ServiceManager.Documents);
                IRecentFileProvider recent = (IRecentFileProvider)ServiceManager.Documents;
                recent.OpenRecentFile(path, null);
                Assert.Equal("hello world", EditorText(ServiceManager.Documents.ActiveDocument));
            });
        }

        [Fact]
        public void SaveAs_WritesTheNewFileAndTheDocumentTakesItsName()
        {
            string path = TempFile("old.txt", "text");
            string newPath = Path.Combine(dir, "new.txt");
            ShellRunner.Run(mainForm =>
            {
                IDocument document = Open(path).Document;
                Assert.True(ServiceManager.Documents.SaveDocument(document, SaveOptions.ForceSave, newPath));
                Assert.Equal("text", File.ReadAllText(newPath));
                Assert.Equal(newPath, document.Moniker);
                Assert.Equal("new.txt", document.Name);
                Assert.Contains("new.txt", document.Window.Caption);
                Assert.Same(document, ServiceManager.Documents.FindDocument(newPath));
            });
        }

        // Answers the next file dialog (Mono's) with the given file name, as a user would.
        private static void AnswerSaveDialog(string fileName)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (form == null)
                    return;
                timer.Dispose();
                IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => All(x).Prepend(x));
                List<Control> controls = All(form).ToList();
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void SaveAs_ThroughTheDialog_TheEditorKeepsTheKeyboard()
        {
            string path = TempFile("focus.txt", "text");
            string newPath = Path.Combine(dir, "renamed.txt");
            ShellRunner.Run(mainForm =>
            {
                IDocument document = Open(path).Document;
                Control editor = (Control)document.Window.ActiveView.Control;
                editor.Focus();
                AnswerSaveDialog(newPath);
                ServiceManager.Commands.InvokeCommand("SaveAs", "Standard", null);
                Assert.Equal("text", File.ReadAllText(newPath));
                Assert.True(editor.ContainsFocus);
            });
        }

        // An error of the program's own work is shown, and the program goes on with the edit kept.
        [Fact]
        public void SaveAs_ToAPathThatCannotBeWritten_ShowsTheError_TheEditIsKept()
        {
            string path = TempFile("kept.txt", "text");
            ShellRunner.Run(mainForm =>
            {
                IDocument document = Open(path).Document;
                ((ITextEditor)document.Window.ActiveView.Control).AppendText(" more");
                Exception shown = null;
                UnhandledExceptionHelper.ReportDelegate = delegate(object sender, Exception ex, bool terminating, bool fatal, bool showMessage) { if (showMessage) shown = ex; };
                AnswerSaveDialog("/proc/none/kept.txt");
                WindowMessage.Run(mainForm, () => ServiceManager.Commands.InvokeCommand("SaveAs", "Standard", null));
                Assert.IsAssignableFrom<IOException>(shown);
                Assert.True(document.Modified);
                Assert.Equal("text more", EditorText(document));
            });
        }

        [Fact]
        public void XmlFile_OpensInTheXmlDocumentsCodeEditor()
        {
            string path = TempFile("data.xml", "<a/>");
            ShellRunner.Run(mainForm =>
            {
                IDocumentWindow window = Open(path);
                Assert.IsType<XmlDocument>(window.Document);
                Assert.Equal("Code", window.ActiveView.Name);
                Assert.IsAssignableFrom<ICodeEditor>(window.ActiveView.Control);
                Assert.Equal("<a/>", EditorText(window.Document));
            });
        }

        [Fact]
        public void RecentFiles_KeepTheOpenedFileAcrossStarts()
        {
            string path = TempFile("recent.txt", "r");
            ShellRunner.Run(mainForm => Open(path));
            ShellRunner.Run(mainForm =>
                Assert.Equal(path, ((IRecentFileProvider)ServiceManager.Documents).RecentFiles[0]));
        }

        [Fact]
        public void Close_AsksToSaveTheModifiedDocumentsOnly()
        {
            string a = TempFile("a.txt", "a");
            string b = TempFile("b.txt", "b");
            string c = TempFile("c.txt", "c");
            ShellRunner.Run(mainForm =>
            {
                IDocument docA = Open(a).Document;
                IDocument docB = Open(b).Document;
                IDocument docC = Open(c).Document;
                ((ITextEditor)docA.Window.ActiveView.Control).AppendText("1");

                List<string> listed = AnswerSavePrompt(DialogResult.Cancel);
                ServiceManager.Commands.InvokeCommand("CloseAllWindows", "Standard", null);
                Assert.Equal(new[] { "a.txt" }, listed);
                Assert.Equal(3, ServiceManager.Documents.Count);

                docA.Window.Activate();
                listed = AnswerSavePrompt(DialogResult.No);
                ServiceManager.Commands.InvokeCommand("Close", "Standard", null);
                Assert.Equal(new[] { "a.txt" }, listed);
                Assert.Null(ServiceManager.Documents.FindDocument(a));
                Assert.Equal("a", File.ReadAllText(a));

                ((ITextEditor)docB.Window.ActiveView.Control).AppendText("2");
                ((ITextEditor)docC.Window.ActiveView.Control).AppendText("3");
                listed = AnswerSavePrompt(DialogResult.Yes);
                ServiceManager.Commands.InvokeCommand("CloseAllWindows", "Standard", null);
                Assert.Equal(new[] { "b.txt", "c.txt" }, listed);
                Assert.Empty(ServiceManager.Documents);
                Assert.Equal("b2c3", File.ReadAllText(b) + File.ReadAllText(c));
            });
        }

        [Fact]
        public void TextCodeAndHexEditors_OpenFromTheTextEditorService()
        {
            ShellRunner.Run(mainForm =>
            {
                ITextEditorService editors = ServiceManager.TextEditors;
                foreach (TextEditorType type in new[] { TextEditorType.Plain, TextEditorType.CodeEditor })
                {
                    ITextEditor editor = editors.CreateEditor(type);
                    editor.Text = "select 1";
                    Assert.Equal("select 1", editor.Text);
                }

                ITextEditor hex = editors.CreateEditor(TextEditorType.Hex);
                int changes = 0;
                ((Control)hex).Controls.OfType<IHexEditor>().Single().TextChanged += delegate { changes++; };
                ((IHexEditor)hex).Data = new byte[] { 0x41, 0x42 };
                for (int i = 0; i < 200 && hex.IsEmpty; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                Assert.Contains("41 42", hex.Text);
                Assert.EndsWith("AB", hex.Text.TrimEnd());
                Assert.True(changes > 0);
            });
        }

        [Fact]
        public void HexEditor_EndOnShortLastRow_GoesToLastByte()
        {
            ShellRunner.Run(mainForm =>
            {
                ITextEditor hex = ServiceManager.TextEditors.CreateEditor(TextEditorType.Hex);
                ((IHexEditor)hex).Data = new byte[20];
                for (int i = 0; i < 200 && hex.IsEmpty; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                ((IHexEditor)hex).Offset = 17;
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(((Control)hex).Controls.OfType<IHexEditor>().Single(), new object[] { new KeyEventArgs(Keys.End) });
                Assert.Equal(19, ((IHexEditor)hex).Offset);
            });
        }
    }
}
