using System;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Studio;
using DevExpress.XtraBars;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class MainWindowTests
    {
        private static readonly Guid PropertiesId = new Guid("EEFA5220-E298-11D0-8F78-00A0C9110057");
        private static readonly Guid OutputId = new Guid("34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3");
        private static readonly Guid ErrorListId = new Guid("D78612C7-9962-4B83-95D9-268046DAD23A");

        private static ToolStripItem FindItem(Control root, string text)
        {
            foreach (Control child in root.Controls)
            {
                ToolStripItem item = child is ToolStrip
                    ? ((ToolStrip)child).Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text.Replace("&", "") == text)
                    : FindItem(child, text);
                if (item != null)
                    return item;
            }
            return null;
        }

        // Hands the key to the program as its message loop does with a key pressed in the window.
        private static void PressKey(IMainForm mainForm, Keys key)
        {
            Message message = Message.Create(((Form)mainForm).Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            Application.FilterMessage(ref message);
        }

        private static IToolWindow Window(Guid id)
        {
            return ServiceManager.Windows.FindToolWindow(id);
        }

        [Fact]
        public void Start_ShowsMenusAndToolbar_ViewMenuDocksToolWindow()
        {
            ShellRunner.Run(mainForm =>
            {
                Bar mainMenu = ((BarManager)mainForm.BarManager).MainMenu;
                Assert.True(mainMenu.Visible);
                Assert.Equal(new[] { "File", "Edit", "View", "Model", "Tools", "Window", "Help" },
                    mainMenu.ItemLinks.Cast<BarItemLink>().Select(l => l.Item.Caption.Replace("&", "")));
                Assert.True(ServiceManager.CommandBars["ToolbarStandard"].Visible);
                Assert.NotNull(FindItem((Control)mainForm, "Save"));

                Window(PropertiesId).Visible = false;
                ToolStripMenuItem view = (ToolStripMenuItem)FindItem((Control)mainForm, "View");
                view.ShowDropDown();
                view.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Properties Window").PerformClick();
                Assert.True(Window(PropertiesId).Visible);
                Assert.False(Window(PropertiesId).IsFloating);
            });
        }

        // The designer's module places New Model, Start Page, Properties Window and Find Results:
        // each shows once, where the module puts it.
        [Fact]
        public void MenusAndToolbar_ShowEachEntryOnce()
        {
            ShellRunner.Run(mainForm =>
            {
                foreach (string bar in new[] { "CRFileMenu", "CRViewMenu", "ToolbarStandard" })
                {
                    string[] texts = ServiceManager.CommandBars[bar].Controls.Cast<ICommandBarControl>().Where(c => c.Command != null).Select(c => c.Command.Text.Replace("&", "")).ToArray();
                    Assert.Equal(texts.Distinct(), texts);
                }
                Assert.Equal(2008, ServiceManager.CommandBars["CRViewMenu"].Controls.Cast<ICommandBarControl>().Single(c => c.Command != null && c.Command.Text == "&Properties Window").Position);
            });
        }

        [Fact]
        public void ShortcutKey_RunsCommand_SchemeDecidesTheKey()
        {
            ShellRunner.Run(mainForm =>
            {
                IShortcutManager shortcuts = ServiceManager.Shortcuts;
                IShortcutScheme defaultScheme = shortcuts.ActiveScheme;
                IToolWindow properties = Window(PropertiesId);
                properties.Visible = false;
                PressKey(mainForm, Keys.F4);
                Assert.True(properties.Visible);

                shortcuts.ActiveScheme = shortcuts.Schemes.Cast<IShortcutScheme>().Single(s => s.DisplayName == "Classic");
                try
                {
                    properties.Visible = false;
                    PressKey(mainForm, Keys.F4);
                    Assert.False(properties.Visible);
                    PressKey(mainForm, Keys.F11);
                    Assert.True(properties.Visible);
                }
                finally
                {
                    shortcuts.ActiveScheme = defaultScheme;
                }
            });
        }

        // A toolbar the user shows that no active context lists is marked visible by the user; one
        // the active Diagram context lists is marked shown by that context.
        [Fact]
        public void ToolbarShownByUser_MarkedVisible_UnlessAnActiveContextListsIt()
        {
            ShellRunner.Run(mainForm =>
            {
                BarCollection bars = ((BarManager)mainForm.BarManager).Bars;
                ServiceManager.UIContexts.SetUIContextActive("Diagram", true);
                foreach (string name in new[] { "ToolbarStandard", "EdDiagramToolbar" })
                {
                    bars[name].Visible = false;
                    bars[name].Visible = true;
                }
                Assert.Equal(Visibility.Visible, ServiceManager.CommandBars["ToolbarStandard"].Visibility);
                Assert.Equal(Visibility.VisibleByUIContext, ServiceManager.CommandBars["EdDiagramToolbar"].Visibility);
                ServiceManager.UIContexts.SetUIContextActive("Diagram", false);
            });
        }

        // Pressed on a button in the window, dragged off and released outside: no click, but the
        // button's MouseUp subscribers hear the release.
        [Fact]
        public void CustomButton_DraggedOffAndReleased_RaisesMouseUpButNoClick()
        {
            ShellRunner.Run(mainForm =>
            {
                Devart.Shell.Controls.CustomButton button = new Devart.Shell.Controls.CustomButton();
                ((Form)mainForm).Controls.Add(button);
                int clicks = 0, ups = 0;
                button.Click += delegate { clicks++; };
                button.MouseUp += delegate { ups++; };
                foreach (int[] m in new[] { new[] { 0x201, 1, 5, 5 }, new[] { 0x200, 1, 300, 300 }, new[] { 0x202, 0, 300, 300 } })
                    typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(button, new object[] { Message.Create(button.Handle, m[0], (IntPtr)m[1], (IntPtr)(m[3] << 16 | m[2])) });
                Assert.Equal(0, clicks);
                Assert.Equal(1, ups);
            });
        }

        [Fact]
        public void Layout_SavedOnExit_RestoredOnNextStart()
        {
            ShellRunner.Run(mainForm =>
            {
                Window(PropertiesId).Activate();
                Window(OutputId).Visible = true;
                Window(ErrorListId).Visible = false;
            });
            ShellRunner.Run(mainForm =>
            {
                Assert.True(Window(PropertiesId).Visible);
                Assert.True(Window(OutputId).Visible);
                Assert.False(Window(ErrorListId).Visible);
                Window(OutputId).Visible = false;
            });
            ShellRunner.Run(mainForm => Assert.False(Window(OutputId).Visible));
        }
    }
}
