/*
 * Gets Type objects for the DateOnly and TimeOnly names through TypeHelpers.GetFakeType on first
 * read and keeps them. A null result is looked up again on the next read.
 */
using System;

namespace EntityDeveloper
{
    public static class NetCoreTypes
    {
        public const string DateOnlyTypeName = "System.DateOnly";
        private static Type _DateOnly;
        public static Type DateOnly
        {
            get
            {
                if (_DateOnly == null)
                    _DateOnly = TypeHelpers.GetFakeType(DateOnlyTypeName);

                return _DateOnly;
            }
        }

        public const string TimeOnlyTypeName = "System.TimeOnly";
        private static Type _TimeOnly;
        public static Type TimeOnly
        {
            get
            {
                if (_TimeOnly == null)
                    _TimeOnly = TypeHelpers.GetFakeType(TimeOnlyTypeName);

                return _TimeOnly;
            }
        }
    }
}
