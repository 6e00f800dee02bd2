/*
 * Holds the outcome of comparing two object lists, split into added, dropped, changed and
 * unchanged. Subclasses can join a dropped and an added object into one renamed change, or split
 * such a change back apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.UpdatingServices
{
    /// <summary>
    /// The lists start empty and are filled by Difference&lt;T&gt;.GetListDifferencies and the
    /// rename methods; the getters return the live lists.
    /// </summary>
    public class DifferenceTree<T, T2> : DifferenceBase, IDifferenceTree 
        where T : DbObject
        where T2 : DifferenceBase
    {
        private ComparisonOptions comparisionOptions;
        private List<T> addedObjects = new List<T>();
        private List<T> droppedObjects = new List<T>();
        private List<T2> changedObjects = new List<T2>();
        private List<T2> unchangedObjects = new List<T2>();

        /// <summary>
        /// The options are required because ResolveRename passes them to the comparer.
        /// </summary>
        public DifferenceTree(ComparisonOptions comparisionOptions)
        {
            if (comparisionOptions == null)
            {
                throw new ArgumentNullException("comparisionOptions");
            }
            this.comparisionOptions = comparisionOptions;
        }

        public List<T> AddedObjects { get { return this.addedObjects; } }
        public List<T> DroppedObjects { get { return this.droppedObjects; } }
        public List<T2> ChangedObjects { get { return this.changedObjects; } }
        public List<T2> UnchangedObjects { get { return this.unchangedObjects; } }
        public ComparisonOptions ComparisionOptions { get { return this.comparisionOptions; } }

        /// <summary>
        /// Unchanged pairs do not count, so a tree holding only unchanged objects is empty.
        /// </summary>
        public override bool Empty { get { return this.addedObjects.Count == 0 && this.droppedObjects.Count == 0 && changedObjects.Count == 0; } }        

        /// <summary>
        /// Trees without rename support inherit this throw; rename-capable trees override it and
        /// call the protected overload.
        /// </summary>
        public virtual T2 ResolveRename(T oldObject, T newObject)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Undoes a rename by splitting the pair back into a drop of the target and an add of the
        /// source. Only differences marked Renamed and still listed as changed are touched;
        /// anything else returns false and leaves the lists unchanged.
        /// </summary>
        public virtual bool CancelRenaming(T2 difference, T target, T source)
        {
            if (difference.Renamed && this.ChangedObjects.Contains(difference))
            {
                this.droppedObjects.Add(target);
                this.addedObjects.Add(source);
                this.ChangedObjects.Remove(difference);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs oldObject in DroppedObjects and newObject in AddedObjects. It then removes both
        /// and compares newObject as source against oldObject as target, the same new-versus-old
        /// order used elsewhere.
        /// </summary>
        protected T2 ResolveRename(T oldObject, T newObject, DbObjectGetDifferenceDelegate<T, T2> dbObjectCompare)
        {
            if (this.droppedObjects.Contains(oldObject) && this.addedObjects.Contains(newObject))
            {
                this.droppedObjects.Remove(oldObject);
                this.addedObjects.Remove(newObject);
                var objectDifference = dbObjectCompare(newObject, oldObject, this.comparisionOptions);
                // Added to ChangedObjects even if the comparer reports Empty;
                // CancelRenaming(difference, oldObject, newObject) reverses it.
                this.ChangedObjects.Add(objectDifference);
                return objectDifference;
            }
            return null;
        }

        /// <summary>
        /// The non-generic views return the same list instances.
        /// </summary>
        System.Collections.IList IDifferenceTree.AddedObjects { get { return this.AddedObjects; } }
        System.Collections.IList IDifferenceTree.DroppedObjects { get { return this.DroppedObjects; } }
        System.Collections.IList IDifferenceTree.ChangedObjects { get { return this.ChangedObjects; } }
        System.Collections.IList IDifferenceTree.UnchangedObjects { get { return this.UnchangedObjects; } }
    }

    /// <summary>
    /// Column tree whose renames go through DbColumnDifference.GetDifference, which flags the pair
    /// as renamed when the names differ.
    /// </summary>
    public class DbColumnDifferenceTree : DifferenceTree<DbColumn, DbColumnDifference>
    {
        public DbColumnDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        {
        }

        public override DbColumnDifference ResolveRename(DbColumn oldObject, DbColumn newObject)
        {
            return ResolveRename(oldObject, newObject, DbColumnDifference.GetDifference);
        }

        public override bool CancelRenaming(DbColumnDifference difference, DbColumn target, DbColumn source)
        {
            return base.CancelRenaming(difference, target, source);
        }
    }
}
