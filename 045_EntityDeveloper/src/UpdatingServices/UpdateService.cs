/*
 * Base for update jobs that report progress through two events and record whether any step failed.
 * OnInitProgress clears the error flag. Calling it at the start of Execute and then OnStepProgress
 * after each step makes HasErrors describe that run alone.
 */
using System;

namespace EntityDeveloper.UpdatingServices {
  public abstract class UpdateService {
    private InitProgressEventHandler initProgress;
    private StepProgressEventHandler stepProgress;

    private bool hasErrors = false;

    public abstract void Execute();

    public bool HasErrors {
      get { return this.hasErrors; }
    }

    #region Helpers

    protected void OnInitProgress(int stepsCount, string progressCaption) {
      this.hasErrors = false;
      if (this.initProgress != null) {
        this.initProgress(this, stepsCount, progressCaption);
      }
    }

    /// <summary>
    /// Any non-null step error sets HasErrors. With no StepProgress subscriber, cancelExecution
    /// stays false and execution is never cancelled.
    /// </summary>
    protected void OnStepProgress(int currentStep, Exception stepError, out bool cancelExecution) {
      cancelExecution = false;

      if (stepError != null) {
        this.hasErrors = true;
      }

      if (this.stepProgress != null) {
        this.stepProgress(this, currentStep, stepError, out cancelExecution);
      }
    }

    #endregion

    #region Events

    public event InitProgressEventHandler InitProgress {
      add {
        this.initProgress += value;
      }
      remove {
        this.initProgress -= value;
      }
    }

    public event StepProgressEventHandler StepProgress {
      add {
        this.stepProgress += value;
      }
      remove {
        this.stepProgress -= value;
      }
    }

    #endregion
  }
}
