using System;
using System.Collections.Generic;
using Devart.Ole.UndoManager;

namespace EntityDeveloper.Project
{
    // The undo and redo stacks of one model project, with the OLE undo manager's rules: units added
    // while a parent unit is open go into it; units added while undoing go to the redo stack, while
    // redoing to the undo stack; a new edit clears the redo stack.
    internal sealed class ModelUndoManager : IOleUndoManager, IOleUndoHistory
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        /// <summary>
        /// The HRESULT for an unspecified failure.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        private enum State { Normal, Undoing, Redoing }

        private readonly List<IOleUndoUnit> undoStack = new List<IOleUndoUnit>();
        private readonly List<IOleUndoUnit> redoStack = new List<IOleUndoUnit>();
        private IOleParentUndoUnit openParent;
        private State state = State.Normal;

        // Raised after an undo or a redo has changed the model.
        public event EventHandler UndoneOrRedone;

        public int Open(IOleParentUndoUnit parentUnit)
        {
            // Only the outermost parent is held here. A nested Open is passed on, so that unit
            // nests inside the open one.
            if (openParent != null)
                return openParent.Open(parentUnit);
            openParent = parentUnit;
            return S_OK;
        }

        public int Close(IOleParentUndoUnit parentUnit, bool commit)
        {
            if (openParent == null)
                return S_FALSE;
            // Closing a unit other than the outermost one is passed down, so the nested unit is
            // closed inside it.
            if (openParent != parentUnit)
                return openParent.Close(parentUnit, commit);
            openParent = null;
            // Without commit the outermost unit is dropped and no stack changes.
            if (commit)
                Push(parentUnit);
            return S_OK;
        }

        public void Add(IOleUndoUnit unit)
        {
            if (openParent != null)
                openParent.Add(unit);
            else
                Push(unit);
        }

        private void Push(IOleUndoUnit unit)
        {
            if (state == State.Undoing)
                redoStack.Add(unit);
            else
            {
                undoStack.Add(unit);
                // Units added while redoing go to the undo stack but leave the redo stack alone.
                // Only a new edit clears it.
                if (state == State.Normal)
                    redoStack.Clear();
            }
        }

        public int GetLastUndoDescription(out string description)
        {
            return GetLastDescription(undoStack, out description);
        }

        public int GetLastRedoDescription(out string description)
        {
            return GetLastDescription(redoStack, out description);
        }

        private static int GetLastDescription(List<IOleUndoUnit> stack, out string description)
        {
            description = null;
            if (stack.Count == 0)
                return E_FAIL;
            description = stack[stack.Count - 1].Name;
            return S_OK;
        }

        // Undoes the units from the most recent one down to unit (null: the most recent one only).
        public int UndoTo(IOleUndoUnit unit)
        {
            return DoTo(undoStack, unit, State.Undoing);
        }

        public int RedoTo(IOleUndoUnit unit)
        {
            return DoTo(redoStack, unit, State.Redoing);
        }

        private int DoTo(List<IOleUndoUnit> stack, IOleUndoUnit unit, State doState)
        {
            // When the stack is empty or unit isn't on it, nothing is undone or redone.
            if (stack.Count == 0 || (unit != null && !stack.Contains(unit)))
                return E_FAIL;
            int hr = S_OK;
            state = doState;
            try
            {
                while (stack.Count > 0)
                {
                    IOleUndoUnit top = stack[stack.Count - 1];
                    // Removed before Do, so the reverse unit that Do adds lands on the other stack
                    // and not on this one.
                    stack.RemoveAt(stack.Count - 1);
                    hr = top.Do(this);
                    // Stops at the first failure. The failed unit is already off the stack.
                    if (hr != S_OK || unit == null || top == unit)
                        break;
                }
            }
            finally
            {
                // Reset even if a unit throws; the event is then not raised.
                state = State.Normal;
            }
            // Raised after a failure too, since earlier units may already have changed the model.
            EventHandler handler = UndoneOrRedone;
            if (handler != null)
                handler(this, EventArgs.Empty);
            return hr;
        }

        public int EnumUndoable(out IEnumOleUndoUnits units)
        {
            // A snapshot; later changes to the stack don't show in it.
            units = new UnitEnumerator(undoStack);
            return S_OK;
        }

        public int EnumRedoable(out IEnumOleUndoUnits units)
        {
            units = new UnitEnumerator(redoStack);
            return S_OK;
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
            // An open parent is dropped without being closed.
            openParent = null;
        }

        // Walks a stack from its most recent unit down.
        private sealed class UnitEnumerator : IEnumOleUndoUnits
        {
            private readonly IOleUndoUnit[] units;
            private int position;

            public UnitEnumerator(List<IOleUndoUnit> stack)
            {
                units = stack.ToArray();
                // Reversed, so position 0 is the most recent unit.
                Array.Reverse(units);
            }

            public int Next(int count, IOleUndoUnit[] result, out int fetched)
            {
                fetched = 0;
                while (fetched < count && position < units.Length)
                    result[fetched++] = units[position++];
                // S_FALSE when fewer than count units were left, e.g. 2 remaining for count 3
                // gives fetched 2.
                return fetched == count ? S_OK : S_FALSE;
            }
        }
    }
}
