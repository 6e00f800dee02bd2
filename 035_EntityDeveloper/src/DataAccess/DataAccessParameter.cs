/*
 * A method parameter for the data access model; the constructors chain so that one built without
 * arguments has an empty name, Varchar type and Input direction.
 */
using System;
using System.Data;
using EntityDeveloper.DataAccess.Schema;

namespace EntityDeveloper.DataAccess
{
    public class DataAccessParameter : MethodParameter
    {
        private int? size;

        public DataAccessParameter()
            : this("")
        {
        }

        public DataAccessParameter(string name)
            : this(name, DataAccessType.Varchar, ParameterDirection.Input)
        {
        }

        public DataAccessParameter(string name, DataAccessType type, ParameterDirection direction)
            : base(name)
        {
            this.Type = type;
            this.direction = direction;
        }
    }
}
