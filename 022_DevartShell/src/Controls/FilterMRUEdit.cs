/*
 * Wraps an MRU edit box as a filter entry that delays its FilterTextChanged event until typing
 * pauses for 600 ms, using a timer restarted on each value change. Clicking the clear button or
 * opening the history popup sets a flag that makes the next change raise the event at once
 * instead. Each non-empty filter that fires the event is added once to the history list. The
 * control follows the visual style service, changing its border style when the style changes, and
 * turns red while FilterInvalid is set.
 */
namespace Devart.Shell.Controls {
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Mask;
  using DevExpress.XtraEditors.Repository;
  using DevExpress.XtraEditors.Controls;
  using System.ComponentModel;

  public sealed class FilterMRUEdit : MRUEdit {
    private Timer eventTimer;
    private EditorButton btnClearFilter;

    public FilterMRUEdit()
      : base() {
      InitializeComponent();
      InitializeStrings();

      ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyle_StyleChanged);
      SetupVisualStyles();
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        IVisualStyleService svc = ServiceManager.TryGetService<IVisualStyleService>();
        if (svc != null)
          svc.StyleChanged -= new EventHandler(VisualStyle_StyleChanged);
      }

      base.Dispose(disposing);
    }

    void VisualStyle_StyleChanged(object sender, EventArgs e) {
      SetupVisualStyles();
    }

    private void SetupVisualStyles() {
      if (ServiceManager.VisualStyle.Style == VisualStyle.ExplorerBar) {
        this.Properties.ButtonsStyle = BorderStyles.UltraFlat;
        this.BorderStyle = BorderStyles.Simple;
      } else {
        this.Properties.ButtonsStyle = BorderStyles.Default;
        this.BorderStyle = BorderStyles.Default;
      }
    }

    public string FilterText {
      // Null edit value is reported as an empty string.
      get { return this.EditValue == null ? String.Empty : (string)this.EditValue; }
    }

    private bool filterInvalid;
    public bool FilterInvalid {
      get { return filterInvalid; }
      set {
        // Recolors only on a real change of the flag.
        if (filterInvalid != value) {
          filterInvalid = value;
          ChangeBackColor(filterInvalid ?
            Color.FromArgb(255, 114, 124) : SystemColors.Window);
        }
      }
    }

    private bool forceFilterChangedEvent;
    public event System.EventHandler FilterTextChanged;
    /// <summary>
    /// Each change restarts the 600 ms wait, so rapid typing raises FilterTextChanged once, after
    /// the last change; when forced, the tick handler runs right away.
    /// </summary>
    protected override void OnEditValueChanged() {
      base.OnEditValueChanged();
      eventTimer.Stop();
      if (forceFilterChangedEvent)
        this.eventTimer_Tick(this, EventArgs.Empty);
      else
        eventTimer.Start();
    }

    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);
      // A disabled box shows the control color; re-enabling restores red or window color from
      // filterInvalid.
      if (this.Enabled)
        ChangeBackColor(filterInvalid ?
          Color.FromArgb(255, 114, 124) : SystemColors.Window);
      else
        ChangeBackColor(SystemColors.Control);
    }

    private void InitializeComponent() {
      eventTimer = new Timer();
      eventTimer.Interval = 600;
      eventTimer.Enabled = false;
      eventTimer.Tick += new EventHandler(eventTimer_Tick);

      btnClearFilter = new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete);
      btnClearFilter.Enabled = false;
      btnClearFilter.ToolTip = "Clear Filter";

      this.Properties.ValidateOnEnterKey = true;
      this.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
      this.Properties.Mask.AutoComplete = AutoCompleteType.None;

      this.Properties.Buttons.Clear();
      this.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        btnClearFilter,
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)
      });
      this.Properties.Buttons[0].Appearance.BackColor = this.BackColor;
      this.Properties.Buttons[1].Appearance.BackColor = this.BackColor;
      this.Properties.ActionButtonIndex = 1;
      this.Properties.ImmediatePopup = false;
      this.Properties.MaxItemCount = 20;
      this.Properties.ButtonClick += new ButtonPressedEventHandler(Properties_ButtonClick);

      this.Properties.QueryPopUp += new CancelEventHandler(Properties_QueryPopUp);
      this.Properties.KeyDown += new KeyEventHandler(Properties_KeyDown);
    }

    private void InitializeStrings() {
      btnClearFilter.ToolTip = ControlsRes.FilterMRUEdit_btnClearFilter_ToolTip;
    }

    #region Help methods
    private void ChangeBackColor(Color color) {
      this.BackColor = color;
      this.Properties.Buttons[0].Appearance.BackColor = color;
      this.Properties.Buttons[1].Appearance.BackColor = color;
    }
    private void OnFilterTextChanged() {
      if (FilterTextChanged != null)
        FilterTextChanged(this, EventArgs.Empty);
    }
    #endregion

    #region Event Handlers
    private void Properties_ButtonClick(object sender, ButtonPressedEventArgs e) {
      if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {
        // The flag makes the clearing below raise FilterTextChanged immediately instead of after
        // the delay.
        forceFilterChangedEvent = true;
        this.EditValue = null;
      }
    }
    private void eventTimer_Tick(object sender, EventArgs e) {
      eventTimer.Stop();
      forceFilterChangedEvent = false;
      // Adds the text to the history only if absent, so no duplicates, then enables the clear
      // button only when there is text.
      String val = (string)EditValue;
      if (!string.IsNullOrEmpty(val))
        if (!Properties.Items.Contains(val))
          Properties.Items.Add(val);
      Properties.Buttons[0].Enabled = !string.IsNullOrEmpty(val);
      OnFilterTextChanged();
    }

    private void Properties_QueryPopUp(object sender, CancelEventArgs e) {
      // Choosing an entry from the popup then applies without delay.
      forceFilterChangedEvent = true;
    }

    private void Properties_KeyDown(object sender, KeyEventArgs e) {
      // Typing resets the flag so keystrokes go through the timer.
      forceFilterChangedEvent = false;
    }

    #endregion
  }
}
