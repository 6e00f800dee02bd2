/*
 * A package whose added procedures and functions are the lazy kinds. They are appended to the base
 * lists directly rather than through the getters.
 */
namespace EntityDeveloper
{
    public class LazyDbPackage : DbPackage
    {
        public LazyDbPackage(DbSchema schema) : base(schema) { }

        public override DbProcedure AddNewProcedure()
        {
            DbProcedure proc = new LazyDbProcedure(this);
            base.Procedures.Add(proc);
            return proc;
        }

        public override DbFunction AddNewFunction()
        {
            DbFunction func = new LazyDbFunction(this);
            base.Functions.Add(func);
            return func;
        }
    }
}
