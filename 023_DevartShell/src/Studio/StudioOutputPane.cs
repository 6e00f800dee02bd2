/*
 * Holds one output pane's accumulated text, line count, errors keyed by zero-based line, saved
 * caret position and auto-scroll flag, all read and written by OutputControl.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Devart.Shell.Utils;

namespace Devart.Shell.Studio {
  internal sealed class StudioOutputPane : OutputPane {

    private int linesCount;
    /// <summary>
    /// Starts true, so new output moves the caret to its line until a click in a group pane clears
    /// it.
    /// </summary>
    private bool toScroll = true;
    private Point carriagePosition;
    private StringBuilder text;
    private Dictionary<int, IError> errors;

    public StudioOutputPane(OutputService service, string name, string caption, int iconIndex,
      int position, bool showTime, bool canContainErrors)
      : base(service, name, caption, iconIndex, position, showTime, canContainErrors) {
      text = new StringBuilder();
      errors = new Dictionary<int, IError>();
    }

    public StringBuilder Text {
      get { return text; }
    }

    public int LinesCount {
      get { return linesCount; }
      set { linesCount = value; }
    }

    public bool ToScroll {
      get { return toScroll; }
      set { toScroll = value; }
    }

    public Point CarriagePosition {
      get { return carriagePosition; }
      set { carriagePosition = value; }
    }

    public Dictionary<int, IError> Errors {
      get { return errors; }
    }

    public void Clear() {
      // Empties the text, line count and errors, but leaves the caret position and ToScroll
      // unchanged.
      Text.Length = 0;
      LinesCount = 0;
      Errors.Clear();
    }

  }
}
