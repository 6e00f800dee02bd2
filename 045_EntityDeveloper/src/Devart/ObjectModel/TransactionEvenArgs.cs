using System;

namespace Devart.ObjectModel
{
  /// <summary>
  /// Event arguments used after transaction ended notification.
  /// </summary>
  public class TranscationEndedEventArgs : EventArgs
  {
    /// <summary>
    /// Also false when a commit was requested but the transaction had no units, since it is then
    /// closed without committing.
    /// </summary>
    private bool commit;
    
    /// <summary>
    /// Constructs an instance of the TranscationEndedEventArgs class
    /// </summary>
    /// <param name="commit">Value indicating whether model was commited</param>
    public TranscationEndedEventArgs(bool commit)
    {
      this.commit = commit;
    }

    /// <summary>
    /// Value indicating whether model was commited
    /// </summary>
    public bool Commit
    {
      get { return commit; }
    }
  }

  /// <summary>
  /// Event arguments used before transaction ended notification.
  /// </summary>
  public class TranscationEndingEventArgs : EventArgs
  {
    /// <summary>
    /// The requested outcome, set before the empty-transaction check, so it can differ from
    /// TranscationEndedEventArgs.Commit.
    /// </summary>
    private bool commit;
    
    /// <summary>
    /// Constructs an instance of the <see cref="TranscationEndingEventArgs"/> class
    /// </summary>
    /// <param name="commit">Value indicating whether model was commited</param>
    public TranscationEndingEventArgs(bool commit)
    {
      this.commit = commit;
    }

    /// <summary>
    /// Value indicating whether model was commited
    /// </summary>
    public bool Commit
    {
      get { return commit; }
    }
  }

}
