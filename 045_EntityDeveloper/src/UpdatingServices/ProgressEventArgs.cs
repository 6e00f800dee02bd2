/*
 * Progress events: announce the step count and caption, then report each step, its error and
 * cancellation.
 */
using System;

namespace EntityDeveloper.UpdatingServices
{
	public delegate void InitProgressEventHandler(object sender, int stepsCount, string progressCaption);
	public delegate void StepProgressEventHandler(object sender, int currentStep, Exception stepError, out bool cancelExecution);
}
