using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// cancel is passed by reference so a handler can set it and the caller can read it afterwards.
  /// </summary>
  public delegate void ProjectClosingEventHandler(IProject project, ref bool cancel);

  public interface IProjectFactory
  {
    IProject CreateProject(string projectPath, bool createNew);
  }


  public enum ProjectUpdateOperation
  {
    None,
    Build,
    Rebuild,
    Clean,
    Deploy,
  }

  public class ProjectUpdateStartingEventArgs : EventArgs
  {
    public ProjectUpdateStartingEventArgs(IProject project, IProjectConfiguration configuration, ProjectUpdateOperation operation, int updateSettings)
    {
      Project = project;
      Configuration = configuration;
      Operation = operation;
      UpdateSettings = updateSettings;
    }

    public IProject Project { get; private set; }
    public IProjectConfiguration Configuration { get; private set; }
    public ProjectUpdateOperation Operation { get; private set; }
    public int UpdateSettings { get; private set; }
    /// <summary>
    /// The only settable member: a handler sets it, and the code that raised the event reads it
    /// back.
    /// </summary>
    public bool Cancel { get; set; }
  }

  public class ProjectUpdateDoneEventArgs : EventArgs
  {
    public ProjectUpdateDoneEventArgs(IProject project, IProjectConfiguration configuration, ProjectUpdateOperation operation, ProjectUpdateResult result)
    {
      Project = project;
      Configuration = configuration;
      Operation = operation;
      Result = result;
    }

    public IProject Project { get; private set; }
    public IProjectConfiguration Configuration { get; private set; }
    public ProjectUpdateOperation Operation { get; private set; }
    public ProjectUpdateResult Result { get; private set; }
  }

  public interface IProjectUpdateManager
  {
  }

  public interface IGlobalsService
  {
  }

  // Gives the editors of one editor factory their IDE command context.
  public interface IEditorController
  {
    Guid GetCmdUIGuid(IDocumentWindow window);
  }

  public interface ITextMarker
  {
  }

  public interface ITextMarkerCollection
  {
  }

  public class TextMarkerEventArgs : EventArgs
  {
    public TextMarkerEventArgs(ITextMarker marker)
    {
      Marker = marker;
    }

    public ITextMarker Marker { get; private set; }
  }

  public interface IStringExport
  {
  }

  public interface IStringList : IEnumerable<string>
  {
  }

  public interface ITextExport
  {
  }

  public enum NodeCheckMode
  {
    None,
  }

  public class NodeStateChangeEventArgs : EventArgs
  {
    public NodeStateChangeEventArgs(INode node, CheckState state, object tag)
    {
      Node = node;
      State = state;
      Tag = tag;
    }

    public INode Node { get; private set; }
    public CheckState State { get; private set; }
    public object Tag { get; private set; }
  }

  public class DataObjectCreatedArgs : EventArgs
  {
  }

  public delegate void DataObjectCreatedEventHandler(object sender, DataObjectCreatedArgs args);

  public interface IHierarchyWindow
  {
  }

  /// <summary>
  /// Sequential layout keeps the fields in this order when marshalled from the native hook data, so
  /// the order lParam, wParam, message, hwnd must not change.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct CWPSTRUCT
  {
    public IntPtr lParam;
    public IntPtr wParam;
    public int message;
    public IntPtr hwnd;
  }
}

namespace Devart.Shell
{
  // A document whose text the debugger can step through.
  public interface IDebugDocument : IDocument
  {
    bool Debuggable { get; }
  }
}

namespace Devart.Shell
{
  // The text markers a host adds to the IDE's own: their ids, and the id for a marker type.
  public interface IVsTextMarkerService
  {
    int[] GetCustomMarkersIDs();
    int ConvertMarkerTypeToID(TextMarkerType type);
  }

  // A project whose object view must be rebuilt when its objects change.
  public interface IObjectViewUpdateCallback
  {
    event EventHandler UpdateObjectView;
  }
}

namespace Devart.Shell.Vs
{
  // The IDE's data package as the project factory sees it: it reports whether loading it failed.
  public interface IVsDatabasePackage
  {
    bool ShowLoadError(bool showMessage);
  }
}
