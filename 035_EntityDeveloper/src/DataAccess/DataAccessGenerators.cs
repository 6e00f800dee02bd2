/*
 * Maps generator names to IdGenerator subclasses and builds an instance from a name. The static
 * constructor fills the Generators table once. CreateGenerator looks the name up there and creates
 * the matching type through its parameterless constructor. When the name is not a key, it returns
 * a CustomGenerator whose Class holds the given name. Each built-in subclass only sets the
 * inherited name field, to the same string it is registered under.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Orm;

namespace EntityDeveloper.DataAccess
{
    #region IdGenerator classes

    /// <summary>DataAccessGenerators provides fast access to DataAccess IdGenerator classes.</summary>
    public static class DataAccessGenerators
    {
        public readonly static Dictionary<string, Type> Generators;

        static DataAccessGenerators()
        {
            Generators = new Dictionary<string, Type>();
            Generators["Default Generator"] = typeof(DefaultGenerator);
            Generators["Autoinc"] = typeof(AutoIncrementGenerator);
            Generators["Guid"] = typeof(GuidGenerator);
            Generators["IncrementalGuid"] = typeof(IncrementalGuidGenerator);
            Generators["HighLow"] = typeof(HighLowGenerator);
            Generators["Verify"] = typeof(VerifyGenerator);
        }

        /// <summary>
        /// The lookup uses the dictionary's default comparer, so it is exact and case-sensitive:
        /// "guid" falls through to a CustomGenerator with Class "guid". A null name makes
        /// TryGetValue throw.
        /// </summary>
        public static IdGenerator CreateGenerator(string generatorClass)
        {
            Type type;
            if (Generators.TryGetValue(generatorClass, out type))
                return (IdGenerator)Activator.CreateInstance(type);
            else
                return new CustomGenerator() { Class = generatorClass };
        }
    }

    public class DefaultGenerator : IdGenerator
    {
        public DefaultGenerator()
        {
            name = "Default Generator";
        }
    }

    public class AutoIncrementGenerator : IdGenerator
    {
        public AutoIncrementGenerator()
        {
            name = "Autoinc";
        }
    }

    public class GuidGenerator : IdGenerator
    {
        public GuidGenerator()
        {
            name = "Guid";
        }
    }

    public class IncrementalGuidGenerator : IdGenerator
    {
        public IncrementalGuidGenerator()
        {
            name = "IncrementalGuid";
        }
    }

    public class HighLowGenerator : IdGenerator
    {
        public HighLowGenerator()
        {
            name = "HighLow";
        }
    }

    public class VerifyGenerator : IdGenerator
    {
        public VerifyGenerator()
        {
            name = "Verify";
        }
    }

    #endregion
}
