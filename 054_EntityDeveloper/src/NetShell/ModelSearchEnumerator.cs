/*
 * Wraps another enumerator and yields only the model objects that the criterion accepts, filtering
 * lazily on each MoveNext. It counts every element it inspects, whether or not it matches, and
 * exposes that count as TotalSearched.
 */
using System.Collections;
using System.Collections.Generic;

namespace EntityDeveloper.NetShell
{
    public class ModelSearchEnumerator : IEnumerator<ModelObjectBase>
    {
        private IEnumerator<ModelObjectBase> searchTargets;
        private IModelCriterion comparer;
        private ModelObjectBase current;
        /// <summary>
        /// Counts inspected elements, not matches.
        /// </summary>
        private int totalSearched;

        public ModelSearchEnumerator(IEnumerator<ModelObjectBase> searchTargets, IModelCriterion comparer)
        {
            this.searchTargets = searchTargets;
            this.comparer = comparer;
        }

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            // Skips non-matches; for targets A, B, C where only C matches, the first call returns
            // true with C and TotalSearched becomes 3.
            while (searchTargets.MoveNext())
            {
                totalSearched++;

                ModelObjectBase model = searchTargets.Current;
                if (comparer.IsMatch(model))
                {
                    current = model;
                    return true;
                }                
            }

            // Once the source is exhausted, Current becomes null and later calls keep returning
            // false.
            current = null;
            return false;
        }

        /// <summary>
        /// Rewinds the wrapped enumerator and clears both the current item and the count.
        /// </summary>
        public void Reset()
        {
            searchTargets.Reset();
            current = null;
            totalSearched = 0;
        }

        #endregion

        #region IEnumerator<ModelObjectBase> Members

        public ModelObjectBase Current
        {
            get { return current; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the wrapped enumerator, so this enumerator owns it.
        /// </summary>
        public void Dispose()
        {
            searchTargets.Dispose();
            current = null;
        }

        #endregion

        #region Public Properties

        public int TotalSearched
        {
            get { return totalSearched; }
        }

        #endregion
    }
}
