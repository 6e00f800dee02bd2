/*
 * Diagram controller for a note: a panel shape holding a multiline text box and, beneath it, a
 * link label shown only when the note has a hyperlink. FillShape copies the text and hyperlink
 * from the NoteVwModel into the child controllers. ModelChanged clears the cached preferred size
 * so that FitToContent measures again. The registered command handlers wire up deletion, focus,
 * double click, keys and color. Depending on the file path and the Ctrl key, the hyperlink opens
 * either in the shell's editor or through the operating system.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Devart.Diagram;

namespace EntityDeveloper
{
  class NoteController : Controller, IInlineEditableController, IKeyboardHandlerController
  {
    public static readonly Font DefaultFont = new Font("Tahoma", 10F, FontStyle.Regular);
    public static readonly Color DefaultBackgroundColor = Color.FromArgb(255, 255, 225);

    private TextBoxController textBox;
    private LinkLabelController linkLabel;
    private PanelShape linkPanel;
    /// <summary>
    /// Cached size from the last measurement; empty means FitToContent must measure again.
    /// </summary>
    private SizeD preferredSize;

    public NoteController(ControllerService controllerService, IModel model)
      : base(controllerService, model)
    {
      RegisterAdditionalActions(new Type[] { typeof(SetHyperlinkAction) });
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      ResizeCommand resizeCommand = command as ResizeCommand;
      if (resizeCommand != null)
        return new ResizeInteractionHandler(this, ControllerService, resizeCommand);
      return new MoveInteractionHandler(this, ControllerService);
    }

    /// <summary>
    /// Measures the text, and the link text when the link strip is visible, within the model's
    /// maximum width, then resizes through a ResizeCommand. Example: text 80×40 and link 120×15
    /// give width 120 and height 40+20=60; adding 10×10 padding gives 130×70. The size stays cached
    /// until the text or hyperlink changes.
    /// </summary>
    internal bool FitToContent()
    {
      if (preferredSize.IsEmpty)
      {
        FontHelper fontHelper = ControllerService.ViewService.FontHelper;
        if (!string.IsNullOrEmpty(textBox.Text))
          preferredSize = fontHelper.MeasureString(textBox.Text, textBox.Font, Model.MaxSize.Width, StringFormat.GenericDefault);
        if (linkPanel.Visible)
        {
          SizeD linkSize = fontHelper.MeasureString(linkLabel.Text, linkLabel.Font, Model.MaxSize.Width, StringFormat.GenericDefault);
          preferredSize.Width = Dimension.Max(preferredSize.Width, linkSize.Width);
          // With no text, the link height alone is used instead of adding the 20-unit gap.
          if (preferredSize.Height.IsEmpty)
            preferredSize.Height = linkSize.Height;
          else
            preferredSize.Height += new Dimension(20);
        }
        preferredSize += new SizeD(10, 10);
      }
      return Execute(new ResizeCommand(this, preferredSize));
    }

    /// <summary>
    /// Builds a 100×100 panel with a 5-unit inset. The text box fills 90×90 and is anchored on all
    /// sides. The hidden link strip sits at the bottom (y 80, height 20) and is anchored bottom,
    /// left and right so it follows resizing.
    /// </summary>
    protected override IShape CreateShape()
    {
      PanelShape panel = new PanelShape(ControllerService.ViewService, this);
      panel.Size = new SizeD(100, 100);
      panel.Pen = ControllerService.ViewService.Palette.GetInsetPenPx(Color.DarkGray, Skin.BorderWidth);
      panel.Cursor = DiagramCursors.SizeAll;

      textBox = new TextBoxController(ControllerService);
      textBox.Shape.Location = new PointD(5, 5);
      textBox.Shape.Size = new SizeD(90, 90);
      textBox.Shape.AnchorStyles = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
        System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      textBox.Shape.Cursor = DiagramCursors.SizeAll;
      textBox.Font = DefaultFont;
      textBox.ForeColor = Color.Black;
      textBox.Multiline = true;
      textBox.AcceptsReturn = true;
      textBox.EnableEllipsis = true;
      textBox.SelectOnEdit = false;
      textBox.Parent = this;
      textBox.Init();
      textBox.SetHostShape(panel);

      linkPanel = new PanelShape(ControllerService.ViewService, this);
      linkPanel.AnchorStyles = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left |
        System.Windows.Forms.AnchorStyles.Right;
      linkPanel.Location = new PointD(5, 80);
      linkPanel.Size = new SizeD(90, 20);
      linkPanel.Visible = false;
      panel.AddChild(linkPanel);

      linkLabel = new LinkLabelController(ControllerService);
      linkLabel.AutoSize = true;
      linkLabel.Shape.Location = new PointD(0, 0);
      linkLabel.Font = DefaultFont;
      linkLabel.DefaultColor = Color.Blue;
      linkLabel.Shape.Cursor = System.Windows.Forms.Cursors.Hand;
      linkLabel.Shape.Visible = false;
      linkLabel.EnableEllipsis = true;
      linkLabel.Parent = this;
      linkLabel.Init();
      linkLabel.SetHostShape(linkPanel);
      // Clicking the link opens the hyperlink the same way as the Return key.
      linkLabel.Click += LinkClick;

      return panel;
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new SelectCommandHandler(this, ControllerService) { BoundResize = true });
      CommandHandlers.Add(new ResizeCommandHandler(this, ControllerService));
      CommandHandlers.Add(new MoveCommandHandler(this, ControllerService));
      CommandHandlers.Add(new ZOrderCommandHandler(this, ControllerService));
      CommandHandlers.Add(new SetTextCommandHandler(this, ControllerService));
      CommandHandlers.Add(new InlineFocusCommandHandler(this, ControllerService));
      CommandHandlers.Add(new NoteKeyCommandHandler(this, ControllerService));
      CommandHandlers.Add(new NoteBestFitCommandHandler(this, ControllerService));
      // A DomainDeleteCommand is turned into a plain DeleteCommand on this controller.
      CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService,
        new Type[] { typeof(DomainDeleteCommand) }, null, new CommandExecuteEventHandler(OnDelete)));
      CommandHandlers.Add(new DeleteCommandHandler(this, ControllerService));

      // The text box's own focus handling is removed, so focus goes through
      // NoteFocusCommandHandler, whose FocusChanged event switches the text cursor.
      textBox.CommandHandlers.RemoveAll<FocusCommand>();
      NoteFocusCommandHandler focusHandler = new NoteFocusCommandHandler(this, ControllerService);
      focusHandler.FocusChanged += FocusChanged;
      CommandHandlers.Add(focusHandler);

      AnonymousCommandHandler doubleClickHandler = new AnonymousCommandHandler(this, ControllerService,
        new Type[] { typeof(MouseDoubleClickCommand) }, null);
      doubleClickHandler.CommandExecute += DoubleClickCommandExecute;
      CommandHandlers.Add(doubleClickHandler);

      AnonymousCommandHandler keyDownHandler = new AnonymousCommandHandler(this, ControllerService,
        new Type[] { typeof(KeyDownCommand) }, null);
      keyDownHandler.CommandExecute += KeyDownCommandExecute;
      CommandHandlers.Add(keyDownHandler);

      CommandHandlers.Add(new NoteSetColorCommandHandler(this, ControllerService));
      RegisterAdditionalActions(new Type[] { typeof(CutAction), typeof(CopyAction), typeof(EdPasteAction) });
      RegisterAdditionalActions(new Type[] { typeof(DeleteFromDiagramAction) });
    }

    protected override void FillShape(IShape shapeToFill)
    {
      base.FillShape(shapeToFill);
      // Only the note's own panel is filled here; child shapes are left to the base class.
      if (shapeToFill != Shape)
        return;

      NoteVwModel noteModel = Model as NoteVwModel;
      PanelShape panel = (PanelShape)Shape;
      panel.Color = noteModel.BackgroundColor;
      if (noteModel != null)
      {
        textBox.Text = noteModel.Text;
        bool hasHyperlink = !string.IsNullOrEmpty(noteModel.Hyperlink);
        linkPanel.Visible = hasHyperlink;
        // The text box leaves 30 units at the bottom when a hyperlink is shown (the 20-unit link
        // strip plus margins) and 10 otherwise. For example, a note 100 high gives a text box 70
        // or 90 high.
        textBox.Shape.Size = new SizeD(textBox.Shape.Size.Width,
          Shape.Size.Height - new Dimension(hasHyperlink ? 30 : 10));
        // The label shows HyperlinkText when it is set, and otherwise the raw hyperlink.
        linkLabel.Text = string.IsNullOrEmpty(noteModel.HyperlinkText) ? noteModel.Hyperlink : noteModel.HyperlinkText;
        linkLabel.Shape.HintText = string.Format("  {0}  \r\n _____________________\r\n  * {1}  ",
          noteModel.Hyperlink, "use Ctrl + Click to open the content with the default program");
        shapeToFill.HintText = "Note";
      }
    }

    private void OnDelete(object sender, CommandExecuteEventArgs e)
    {
      Execute(new DeleteCommand());
    }

    protected override void ModelChanged(object sender, ModelChangeEventArgs e)
    {
      base.ModelChanged(sender, e);
      // A change to the text or link text invalidates the cached size. A hyperlink change also
      // resets the label's pressed state.
      if (e.Changes.GetChange("Text") != null || e.Changes.GetChange("HyperlinkText") != null)
        preferredSize = SizeD.Empty;
      if (e.Changes.GetChange("Hyperlink") != null)
      {
        preferredSize = SizeD.Empty;
        linkLabel.IsPressed = false;
      }
    }

    private ShapeSkin Skin
    {
      get { return ControllerService.ViewService.GetService<ShapeSkin>(); }
    }

    private void DoubleClickCommandExecute(object sender, CommandExecuteEventArgs e)
    {
      MouseDoubleClickCommand command = e.Command as MouseDoubleClickCommand;
      if (command != null)
      {
        // Double click starts inline editing through EditAction, and that action's result becomes
        // the command result.
        e.Result = ControllerService.InteractionService.ActionService.ExecuteAction<EditAction>(this);
        command.Handled = true;
        return;
      }
      e.Result = false;
    }

    private void KeyDownCommandExecute(object sender, CommandExecuteEventArgs e)
    {
      KeyDownCommand command = e.Command as KeyDownCommand;
      // Return opens the hyperlink and marks the command handled, but falls through so the result
      // is still false. F2 starts inline editing and returns its result. Any other key gives
      // false.
      if (command != null && command.EventArgs.KeyCode == System.Windows.Forms.Keys.Return)
      {
        GoToHyperlink();
        command.Handled = true;
      }
      else if (command != null && command.EventArgs.KeyCode == System.Windows.Forms.Keys.F2)
      {
        e.Result = ControllerService.InteractionService.ActionService.ExecuteAction<EditAction>(this);
        command.Handled = true;
        return;
      }
      e.Result = false;
    }

    private void FocusChanged(object sender, EventArgs e)
    {
      if (IsFocused)
        textBox.Shape.Cursor = System.Windows.Forms.Cursors.IBeam;
      else
        textBox.Shape.Cursor = DiagramCursors.SizeAll;
    }

    /// <summary>
    /// Resolves the hyperlink through HyperlinkHelper and does nothing when it is empty. Without
    /// Ctrl held, a file path that passes the extension checks is activated if it is already open,
    /// or opened in the shell's editor when a document factory accepts it. Every other case falls
    /// through to Process.Start, which hands the link to the operating system.
    /// </summary>
    private void GoToHyperlink()
    {
      bool isFile;
      string hyperlink = HyperlinkHelper.GetHyperlink(ControllerService, Model as NoteVwModel, out isFile);
      if (string.IsNullOrEmpty(hyperlink))
        return;

      if (isFile && (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0)
      {
        // A path ending in .lqml goes to Process.Start unless StartupInfo.IsUnderVs is true. Paths
        // ending in any of the four extensions checked next always do.
        if (StartupInfo.IsUnderVs || !hyperlink.EndsWith(".lqml"))
        {
          if (!hyperlink.EndsWith(".dbml") && !hyperlink.EndsWith(".edml") &&
              !hyperlink.EndsWith(".edmx") && !hyperlink.EndsWith(".hbml"))
          {
            Devart.Shell.IDocument document = Devart.Shell.ServiceManager.Documents.FindDocument(hyperlink);
            if (document != null && document.Window != null)
            {
              document.Window.Activate();
              return;
            }
            IList<Guid> factories = Devart.Shell.ServiceManager.Documents.GetFactoryList(hyperlink, true);
            if (factories != null && factories.Count > 0)
            {
              Devart.Shell.ServiceManager.UIShell.OpenEditor(hyperlink, null, Guid.Empty, null, null, null);
              return;
            }
          }
        }
      }
      Process.Start(hyperlink);
    }

    private void LinkClick(object sender, EventArgs e)
    {
      GoToHyperlink();
    }

    public IInlineEditorController GetInlineEditorController()
    {
      return textBox;
    }

    public Type GetKeyboardHandlerType()
    {
      // While the note is not focused, keys go to VSListKeyboardHandler; once it is focused, null
      // is returned.
      if (!IsFocused)
        return typeof(VSListKeyboardHandler);
      return null;
    }
  }
}
