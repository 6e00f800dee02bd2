/*
 * Gets a Type for the HierarchyId name through TypeHelpers.GetFakeType on first read and keeps it,
 * trying again on each read while the result is null.
 */
using System;

namespace EntityDeveloper
{
    public static class SqlServerTypes
    {
        public const string HierarchyIdName = "Microsoft.EntityFrameworkCore.HierarchyId";
        
        private static Type _HierarchyId;
        public static Type HierarchyId
        {
            get
            {
                if (_HierarchyId == null)
                    _HierarchyId = TypeHelpers.GetFakeType(HierarchyIdName);

                return _HierarchyId;
            }
        }
    }
}
