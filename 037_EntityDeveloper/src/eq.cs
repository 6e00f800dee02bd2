/*
 * Overrides gp to return one fixed GUID and two fixed strings; the static constructor keeps the
 * only instance in em.
 */
using System;

namespace EntityDeveloper
{
    internal class eq : gp
    {
        /// <summary>
        /// Private, so only the static constructor below can create an instance.
        /// </summary>
        private eq()
        {
        }
        public override Guid a()
        {
            return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
        }
        public override string c()
        {
            return "LinqConnect";
        }
        public override string b()
        {
            return "LCProviderID";
        }
        static eq()
        {
            em = new eq();
        }
    }
}
