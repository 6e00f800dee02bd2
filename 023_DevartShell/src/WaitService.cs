/*
 * Keeps a stack of wait cursors. Start records the previous cursor and shows the new one. Stop
 * restores the previous cursor. The outermost Stop keeps the wait cursor and arms a one-shot 100
 * ms timer. The timer posts a reset to the default cursor through SyncInvoke, and any later Start
 * cancels it.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using Devart.Shell.Utils;

namespace Devart.Shell {
	/// <summary>
	/// Предоставляет сервис управления курсором для работы масштабных задач.
	/// </summary>
	internal class WaitService : IWaitService, IService {

		#region private fields
		private System.Threading.Timer timer;
		private EventHandler setCurrentCursor;
		private Stack cursors = new Stack();
		private Cursor lastWaitCursor;
		#endregion

		public WaitService() {
			setCurrentCursor += new EventHandler(this.timer_SetCurrentCursor);
			// Created disarmed: a due time of -1 never fires, and a period of 0 means no repeat.
			timer = new System.Threading.Timer(new TimerCallback(timerCallback), null, -1, 0);
		}

		public Cursor DefaultWaitCursor {
			get {
				return Cursors.WaitCursor;
			}
		}

		public void Unload() {
			timer.Dispose();
		}

		public void Start() {
			this.Start(DefaultWaitCursor);
		}

		public void Start(Cursor waitCursor) {
			// Cancels a pending reset so it can't override this Start's cursor.
			timer.Change(-1, 0);
			if (cursors.Count > 0)
				cursors.Push(lastWaitCursor);
			else cursors.Push(Cursors.Default);
			if (Cursor.Current != waitCursor)
				Cursor.Current = waitCursor;
			lastWaitCursor = waitCursor;
		}

		public void Stop() {
			// Nested Stop returns to the cursor that was current before the matching Start. A Stop
			// without a matching Start pops an empty stack and throws.
			if (cursors.Count > 1) {
				Cursor prev = (Cursor)cursors.Pop();
				if (Cursor.Current != prev) Cursor.Current = prev;
			}
			else {
				cursors.Pop();
				Cursor.Current = Cursors.WaitCursor;
				timer.Change(100, 0);
			}
		}

		void timer_SetCurrentCursor(object sender, EventArgs e) {
			Cursor.Current = Cursors.Default;
		}

		void timerCallback(object state) {
			// The timer runs on a thread-pool thread, so the cursor change is posted back through
			// SyncInvoke.
			ServiceManager.SyncInvoke.BeginInvoke(setCurrentCursor, new object[] { this, EventArgs.Empty });
		}

	}

}
